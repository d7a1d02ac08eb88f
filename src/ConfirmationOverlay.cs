/*
 * Shows a localized message with confirm and cancel buttons, or with a single centred confirm
 * button, and reports the choice through an optional callback. The confirm button's designed
 * position is captured once, so the one-button layout can centre it and the two-button layout can
 * put it back. Each entry point first calls Initialize, which returns early after its first run
 * and sets View, before the overlay is shown through the view.
 */
using UnityEngine;

public class ConfirmationOverlay : OverlayScreen {
    public delegate void ConfirmResult(bool result);

    [SerializeField]
    private UILabel                                     messageLabel;
    [SerializeField]
    private ButtonConfig                                cancelButton;
    [SerializeField]
    private ButtonConfig                                confirmButton;
    public bool                                         skipReturnToOverlayOnConfirm;
    private Vector3                                     mConfirmOffsetPosition;
    private bool                                        init;

    /// <summary>
    /// Lazily records the confirm button's first-seen local position. After that the setter does
    /// nothing, so centring the button with x = 0 never overwrites the stored original.
    /// </summary>
    private Vector3 confirmOffsetPosition {
        get {
            if (!init) {
                mConfirmOffsetPosition = confirmButton.transform.localPosition;
                init = true;
            }
            return mConfirmOffsetPosition;
        }

        set {
            if (init) {
                return;
            }
            mConfirmOffsetPosition = value;
        }
    }
    private ConfirmResult                               callback;

    public void ShowConfirmation(string messageLocalizationKey, string confirmLocalization, string cancelLocalization, ConfirmResult callback) {
        Initialize();

        confirmButton.transform.localPosition = confirmOffsetPosition;

        string message = Localization.Get(messageLocalizationKey);
        ShowConfirmationDirectMessage(message, confirmLocalization, cancelLocalization, callback);
    }

    private void ShowConfirmationDirectMessage(string message, string confirmLocalization, string cancelLocalization, ConfirmResult callback) {
        Initialize();
        messageLabel.text = message;

        confirmButton.localization = confirmLocalization;
        confirmButton.UpdateConfiguration();
        cancelButton.localization = cancelLocalization;
        cancelButton.UpdateConfiguration();
        // Cancel is always reactivated here; the message-only path hides it again after this call
        // returns.
        NGUITools.SetActive(cancelButton.gameObject, true);

        this.callback = callback;
        View.ShowOverlay(this);
    }

    public void ShowMessage(string messageLocalizationKey, string confirmLocalization) {
        Initialize();
        ShowMessageWithParameter(messageLocalizationKey, null, confirmLocalization);
    }

    public void ShowMessageWithParameter(string messageLocalizationKey, string parameter, string confirmLocalization) {
        Initialize();

        string message = Localization.Get(messageLocalizationKey);

        Vector3 offset = confirmOffsetPosition;
        offset.x = 0f;
        confirmButton.transform.localPosition = offset;

        if (parameter != null) {
            // The parameter fills the {0} placeholder in the localized text; with null the text is
            // used unchanged.
            message = string.Format(message, parameter);
        }

        ShowConfirmationDirectMessage(message, confirmLocalization, string.Empty, null);
        NGUITools.SetActive(cancelButton.gameObject, false);
    }

    public void CancelButtonPressed() {
        // Both handlers clear skipReturnToOverlayOnConfirm, so a caller's request applies to one
        // confirmation only.
        skipReturnToOverlayOnConfirm = false;
        Hide();
        if (callback != null) {
            callback(false);
        }
    }

    public void ConfirmButtonPressed() {
        if (skipReturnToOverlayOnConfirm) {
            // Dropping returnToOverlay makes Hide close this overlay instead of reopening the
            // overlay it was chained from.
            returnToOverlay = null;
        }
        skipReturnToOverlayOnConfirm = false;
        Hide();
        if (callback != null) {
            callback(true);
        }
    }
}
