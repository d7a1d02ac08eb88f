/*
 * Drives the shared bar of title and buttons that screens sit under, and routes its button presses
 * to the active screen or overlay. Display sets visibility from a screen's show flags and
 * re-enables all buttons. The smaller helpers let overlays and screens adjust a single button
 * afterwards. Menu and hand presses let the current overlay intercept them when its override flag
 * is set, while back and forward always go to the current screen.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

/**
 * Script to manage the common overlay seen across most screens. Also provides the interface to the menu, back, forward
 * and hand buttons.
 */
public class CommonOverlay : MonoBehaviour {
    [SerializeField]    private ZombieSlamGameView                  View;

                        public UIButton menuButton;
                        public UIButton backButton;
                        public UIButton forwardButton;
                        public UIButton handButton;
    [SerializeField]    private GameObject                          screenTitleGroup;
    [SerializeField]    private UILabel                             screenTitleLabel;
    [SerializeField]    private UILabel                             handLabel;
                        private Color                               handLabelColour;

    private void Awake() {
        // The label's original colour is cached so EnableHandButton always greys from it, rather
        // than darkening an already-greyed colour again.
        handLabelColour = handLabel.color;
    }

    public void Display(NormalScreen screen) {
        // Text is refreshed only for visible parts, so a hidden title or hand label keeps whatever
        // it showed before.
        if (screen.showTitle) {
            screenTitleLabel.text = screen.GetLocalizedScreenName();
        }
        if (screen.showHandButton) {
            handLabel.text = Localization.Get(screen.Loc_Hand_Button);
        }

        NGUITools.SetActive(screenTitleGroup, screen.showTitle);
        NGUITools.SetActive(menuButton.gameObject, screen.showMenuButton);
        NGUITools.SetActive(backButton.gameObject, screen.showBackButton);
        NGUITools.SetActive(forwardButton.gameObject, screen.showForwardButton);
        NGUITools.SetActive(handButton.gameObject, screen.showHandButton);

        // All buttons are re-enabled here, so a hand button disabled on the previous screen starts
        // enabled on the next one until it is disabled again.
        menuButton.isEnabled = true;
        backButton.isEnabled = true;
        forwardButton.isEnabled = true;
        handButton.isEnabled = true;
    }

    public void HideEverything() {
        NGUITools.SetActive(screenTitleGroup, false);
        NGUITools.SetActive(menuButton.gameObject, false);
        NGUITools.SetActive(backButton.gameObject, false);
        NGUITools.SetActive(forwardButton.gameObject, false);
        NGUITools.SetActive(handButton.gameObject, false);
    }

    public void MenuButtonPressed() {
        OverlayScreen screen = View.CurrentOverlay();

        // An overlay with overrideMenu gets its handler called first, but the menu overlay is
        // still shown afterwards.
        if (screen != null && screen.overrideMenu) {
            screen.MenuButtonPressed();
        }
        View.ShowOverlay(View.menuOverlay);
    }

    public void BackButtonPressed() {
        View.CurrentScreen().BackButtonPressed();
    }

    public void ForwardButtonPressed() {
        View.CurrentScreen().ForwardButtonPressed();
    }

    public void HandButtonPressed() {
        View.shake.Once();

        OverlayScreen screen = View.CurrentOverlay();

        // Unlike the menu button, an overriding overlay handles the hand press instead of the
        // screen rather than in addition to it.
        if (screen != null && screen.overrideHand) {
            screen.HandButtonPressed();
        } else {
            View.CurrentScreen().HandButtonPressed();
        }
    }

    public void EnableHandButton(bool value) {
        handButton.isEnabled = value;
        handLabel.color = value ? handLabelColour : handLabelColour*Color.gray;
    }

    public void ShowHandButton(bool value, string loc) {
        handButton.isEnabled = true;
        NGUITools.SetActive(handButton.gameObject, value);
        if (value) {
            handLabel.text = Localization.Get(loc);
        }
    }

    public void ShowMenuButton(bool value) {
        menuButton.isEnabled = true;
        NGUITools.SetActive(menuButton.gameObject, value);
    }
}
