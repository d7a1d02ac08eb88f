/*
 * Screen shown on top of the active normal screen; it can override the shared menu and hand
 * buttons and can hand control back to a chained overlay when hidden.
 */
using UnityEngine;

public class OverlayScreen : NormalScreen {
    public bool                                         overrideMenu;
    public bool                                         overrideHand;
    [HideInInspector]
    public OverlayScreen                                returnToOverlay;

    public override void Show() {
        base.Show();

        //restore the common overlay for the underlying screen, then apply this overlay's button overrides
        View.common.Display(View.CurrentScreen());

        if (overrideHand) {
            View.common.ShowHandButton(showHandButton, Loc_Hand_Button);
        }

        if (overrideMenu) {
            View.common.ShowMenuButton(showMenuButton);
        }
    }

    public override void Hide() {
        OverlayScreen returns = View.CurrentOverlay();

        // Reads the view's current overlay rather than this one, and clears the link before
        // showing it so the chain is followed only once.
        if (returns != null && returns.returnToOverlay != null) {
            OverlayScreen back = returns.returnToOverlay;
            returns.returnToOverlay = null;
            View.ShowOverlay(back);
        } else {
            base.Hide();
            View.HideOverlay(this);
        }
    }
}
