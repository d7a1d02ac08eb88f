/*
 * Shows the request for the current turn. This is its sprite, its localized title and, for a
 * mathematical request, a hint built from the two numbers last stored on the request. The hand
 * button then either ends the round's play by starting the wrap-up sequence, or advances to the
 * next turn and returns to the ready overlay.
 */
using UnityEngine;
using static ZombieSlamGame;
using DarkTonic.MasterAudio;

public class RequestedOverlay : OverlayScreen
{

	[LocalizationString]
	private const string Loc_Math_Explanation = "RDO_Math_Explanation";

	[SerializeField]
	private UISprite requestSprite;

	[SerializeField]
	private UILabel requestLabel;

	[SerializeField]
	private UILabel mathHintLabel;

	public Request request;

	public override void Show()
	{
		base.Show();

		// The hint text is formatted even when hidden. temp_lowernum and temp_uppernum hold
		// whatever numbers were last stored on the request.
		NGUITools.SetActive(mathHintLabel.cachedGameObject, request.isMathematical);
		mathHintLabel.text = string.Format(Localization.Get(Loc_Math_Explanation), request.temp_lowernum, request.temp_uppernum);

		requestSprite.spriteName = request.requestSpriteName;
		requestLabel.text = Localization.Get(Request.GetRequestLocalization(request.requestType));
	}

	public override void HandButtonPressed()
	{
		if (Game.CurrentRound.IsLastTurn)
		{
			View.gameScreen.BeginWrapUpSequence();

			Hide();
		}
		else
		{
			// NextTurn runs before the ready overlay is shown, so that overlay's turn label reads
			// the new turn number.
			Game.CurrentRound.NextTurn();

			View.ShowOverlay(View.readyOverlay);
		}
	}

	public override void MenuButtonPressed()
	{
		View.menuOverlay.returnToOverlay = this;
	}

}
