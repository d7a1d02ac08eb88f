using UnityEngine;

/**
 * Behaviour for any game with a if-then call/response between the user and the game that is expressed through screens and overlays is
 * built on this. Implemented [intentionally] as an abstract class to encourage actual game specificity in Monobehaviours that extend it,
 * so that it is easy to throw away the parts of this that are not well suited to a specific game if necessary.
 */
public abstract class GameView : MonoBehaviour {
    [Header("Default Screen")]
    [SerializeField]
    private NormalScreen                                firstScreen;
    [SerializeField]
    private OverlayScreen                               firstOverlay;
    [Header("Debug Settings")]
    public bool                                         enableDebug;
    [SerializeField]
    private NormalScreen                                debugScreen;
    [SerializeField]
    private OverlayScreen                               debugOverlay;

    private NormalScreen                                mActiveScreen;
    private OverlayScreen                               mActiveOverlay;
    private int                                         mNumScreensTransitioning;

    protected virtual void Awake() {
        SetupApp();
    }

    protected virtual void Start() {
        if (enableDebug) {
            PreDebug();
        }
        ShowScreen(enableDebug ? debugScreen : firstScreen);
        OverlayScreen overlay = enableDebug ? debugOverlay : firstOverlay;
        if (overlay != null) {
            ShowOverlay(overlay);
        }
    }

    public virtual void SetupApp() {
        //Keep the device screen awake
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    protected virtual void PreDebug() {}

    //Screens communicate navigation with their peers and above
    public void ShowScreen(NormalScreen screen) {
        if (screen == null) {
            return;
        }
        if (mActiveOverlay) {
            mActiveOverlay.Hide();
        }
        mActiveOverlay = null;
        if (mActiveScreen) {
            mActiveScreen.Hide();
        }

        mActiveScreen = screen;
        mActiveScreen.Show();
    }

    //Overlays also communicate with peers and below
    public void ShowOverlay(OverlayScreen overlay) {
        if (overlay == null) {
            return;
        }
        if (mActiveOverlay) {
            mActiveOverlay.Hide();
        }

        mActiveOverlay = overlay;
        mActiveOverlay.Show();
    }

    /// <summary>
    /// Ignored unless the given overlay is the active one, so a stale overlay cannot clear a newer
    /// one; the screen is told before the reference is cleared.
    /// </summary>
    public void HideOverlay(OverlayScreen overlay) {
        if (mActiveOverlay != overlay) {
            return;
        }
        if (mActiveScreen != null) {
            mActiveScreen.OverlayClosedNotification();
        }

        mActiveOverlay = null;
    }

    /// <summary>
    /// Counts overlapping transitions; input stays blocked until every started animation has ended.
    /// Each call must be paired with AnimationEnded or input remains ignored.
    /// </summary>
    public void AnimationStarted() {
        UICamera.ignoreAllEvents = true;
        mNumScreensTransitioning++;
    }

    public void AnimationEnded() {
        mNumScreensTransitioning--;
        if (mNumScreensTransitioning == 0) {
            UICamera.ignoreAllEvents = false;
        }
    }

    public bool IsActiveScreen(NormalScreen screen) {
        return mActiveScreen == screen;
    }

    public bool IsActiveOverlay(OverlayScreen screen) {
        return mActiveOverlay == screen;
    }

    public OverlayScreen CurrentOverlay() {
        return mActiveOverlay;
    }

    public NormalScreen CurrentScreen() {
        return mActiveScreen;
    }
}
