using System.Collections;
using UnityEngine;

//Screens can be advanced [shown] or hidden, and implement event handling behaviour.
//The common overlay behind all of them is abstracted away.
public abstract class NormalScreen : MonoBehaviour {
    private static float                                TRANSITION_SPEED = 0.2f;
                        [HideInInspector]
                        public ZombieSlamGameView       View;
                        [LocalizationInspector]
                        public string Loc_Hand_Button;
                        [LocalizationInspector]
                        public string Loc_Screen_Name;
                        protected NormalScreen          mBackScreen;

    public bool showBackButton = true;
    public bool showForwardButton = true;
    public bool showHandButton = true;
    public bool showMenuButton = true;
    public bool showTitle = true;

    private bool                                        mIsHiding;
    private bool                                        mIsShowing;
    private bool                                        mInitialized;
    private UIPanel                                     mPanel;

    public ZombieSlamGame Game {
        get { return View.Game; }
    }

    public virtual void Awake() {
        Initialize();
    }

    //Public so screens can be initialized outside of Awake and share this logic
    public void Initialize() {
        // Guarded so Awake and explicit calls run the setup only once; the object starts inactive
        // until shown.
        if (mInitialized) {
            return;
        }
        mInitialized = true;
        NGUITools.SetActive(gameObject, false);

        View = (ZombieSlamGameView) NGUITools.FindInParents<GameView>(gameObject);

        mPanel = GetComponent<UIPanel>();
    }

    //Sets active and fades in when triggered from the View
    public virtual void Show() {
        Initialize();
        // A second Show during the fade-in is ignored.
        if (mIsShowing) {
            return;
        }
        if (mIsHiding) {
            Debug.LogError(gameObject.name + ": Trying to show screen while hiding.");
        }

        mIsShowing = true;

        // The common overlay is configured before the screen becomes visible.
        View.common.Display(this);
        NGUITools.SetActive(gameObject, true);
        StartCoroutine(ShowAnimation());
    }

    private IEnumerator ShowAnimation() {
        View.AnimationStarted();

        // Alpha is forced to 0 so the fade always starts from transparent; mIsShowing is cleared
        // only after the fade duration.
        mPanel.alpha = 0;
        TweenAlpha.Begin(gameObject, TRANSITION_SPEED, 1, 0);
        yield return new WaitForSeconds(TRANSITION_SPEED);

        mIsShowing = false;
        View.AnimationEnded();
    }

    //Fades out and sets inactive when triggered from the View
    public virtual void Hide() {
        if (mIsHiding) {
            return;
        }
        if (mIsShowing) {
            Debug.LogError(gameObject.name + ": Trying to hide screen while showing.");
        }
        mIsHiding = true;
        // Paired with AnimationEnded in HideComplete, which runs when the fade-out tween finishes.
        View.AnimationStarted();
        TweenAlpha tweener = TweenAlpha.Begin(gameObject, TRANSITION_SPEED, 0, 0);
        // Called by name through the delegate, so renaming HideComplete breaks the hide.
        tweener.AddOnFinished(new EventDelegate(this, "HideComplete"));
    }

    //Sets inactive after the fadeout tween has completed.
    private void HideComplete() {
        NGUITools.SetActive(gameObject, false);
        mIsHiding = false;
        View.AnimationEnded();
    }

    //Used to clean up, eg: sending a message to the active screen when an overlay closes
    public virtual void OverlayClosedNotification() {}

    //Default event handling behaviour, overrides implement actual event handling
    public virtual void MenuButtonPressed() {}

    public virtual void BackButtonPressed() {}

    public virtual void ForwardButtonPressed() {}

    public virtual void HandButtonPressed() {}

    //Getters
    public virtual string GetLocalizedScreenName() {
        return Localization.Get(Loc_Screen_Name);
    }

    [ContextMenu("Preview Common")]
    private void PreviewScreen() {
        ZombieSlamGameView view = (ZombieSlamGameView) NGUITools.FindInParents<GameView>(gameObject);
        view.common.Display(this);
    }
}
