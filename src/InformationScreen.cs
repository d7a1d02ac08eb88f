/*
 * Information overlay that shows a fixed version string, opens the URL stored under the localized
 * website key, opens the credits screen, and reveals the voice tester after ten taps.
 */
using UnityEngine;

public class InformationScreen : OverlayScreen
{
    [LocalizationString]
    private const string Loc_Website = "IO_Website";

    [SerializeField]
    private UILabel versionInfoLabel;
    private int tap;

    public void OpenURL(){
        Application.OpenURL(Localization.Get(Loc_Website));
	}

    void Start()
    {
        string assetVersion = "1.0.0";
        versionInfoLabel.text = assetVersion;
    }

    public void CreditsButtonPressed()
    {
        View.ShowScreen(View.creditsScreen);
    }

    public void ShowTester()
    {
        // tap is never reset, so every tap from the tenth on opens the tester.
        tap++;
        if(tap >= 10)
            View.ShowOverlay(View.voiceTester);
    }
}
