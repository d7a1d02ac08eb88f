/*
 * Each frame scrolls the credits by scrollSpeed times the frame time, starting from the top every
 * time the screen is shown; the hand button returns to the title screen.
 */
using UnityEngine;

public class CreditsScreen : NormalScreen {
    [SerializeField]
    private UIWidgetContainer                           creditsGroup;
    [SerializeField]
    private UIScrollView                                scrollView;
    [SerializeField]
    private float                                       scrollSpeed;

    public override void Show() {
        scrollView.transform.localPosition = Vector3.zero;
        base.Show();
    }

    private void Update() {
        scrollView.Scroll(scrollSpeed*Time.deltaTime);
    }

    public override void HandButtonPressed() {
        View.ShowScreen(View.titleScreen);
    }
}
