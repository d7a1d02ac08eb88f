/*
 * Lets the players choose a difficulty and a request mode before choosing characters. Both choices
 * live on the shared Game object. They are loaded from PlayerPrefs when the screen wakes, and
 * written back each time they change. One refresh routine highlights the selected button in each
 * group and shows the matching description. It also writes the choices to PlayerPrefs. Every
 * button handler only sets the choice on Game and calls that routine. Back returns to the title
 * screen, and forward goes on to character selection.
 */
using UnityEngine;
using static ZombieSlamGame;

public class SettingsScreen : NormalScreen
{
	/// <summary>
	/// PlayerPrefs keys; changing them drops any previously saved choices.
	/// </summary>
	const string Save_Difficulty = "Difficulty";
	const string Save_Config = "Config";

	[SerializeField]
	private ButtonConfig easyButton;
	[SerializeField]
	private ButtonConfig mediumButton;
	[SerializeField]
	private    ButtonConfig hardButton;
	[SerializeField]
	private    ButtonConfig regularButton;
	[SerializeField]
	private    ButtonConfig speedButton;
	[SerializeField]
	private    ButtonConfig visualOnlyButton;
	[SerializeField]
	private UILabel difficultyDescriptionLabel;
	[SerializeField]
	private UILabel requestDescriptionLabel;

	[SerializeField]
	private Color highlighted;

	/// <summary>
	/// Unselected font colour, read from the easy button in Awake.
	/// </summary>
	private Color initialColour;

	[LocalizationString]
	private static string Loc_Easy_Description = "SS_Easy_Description";
	[LocalizationString]
	private static string Loc_Medium_Description = "SS_Medium_Description";
	[LocalizationString]
	private static string Loc_Hard_Description = "SS_Hard_Description";
	[LocalizationString]
	private static string Loc_Regular_Description = "SS_Regular_Description";
	[LocalizationString]
	private static string Loc_Speed_Description = "SS_Speed_Description";
	[LocalizationString]
	private static string Loc_Visual_Only_Description = "SS_Visual_Only_Description";

	public override void Awake()
	{
		base.Awake();

		// This has to run before RefreshButtons, which overwrites easyButton.fontColour.
		initialColour = easyButton.fontColour;
		// A missing key yields 0, which is cast to whichever Difficulty member has value 0, and
		// likewise for RequestConfig below.
		Game.difficulty = (Difficulty)PlayerPrefs.GetInt(Save_Difficulty, 0);
		Game.requestConfig = (RequestConfig)PlayerPrefs.GetInt(Save_Config, 0);

		// Calling this here also writes the loaded values straight back to PlayerPrefs.
		RefreshButtons();
	}

	public override void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Only Easy and Medium have their own branch. Any other difficulty value gets the Hard
	/// description, and any request mode other than Regular or Speed gets the visual-only
	/// description.
	/// </summary>
	private void RefreshButtons()
	{
		easyButton.fontColour = Game.difficulty == Difficulty.Easy ? highlighted : initialColour;
		 mediumButton.fontColour = Game.difficulty == Difficulty.Medium ? highlighted : initialColour;
		 hardButton.fontColour = Game.difficulty == Difficulty.Hard ? highlighted : initialColour;
		 regularButton.fontColour = Game.requestConfig == RequestConfig.Regular ? highlighted : initialColour;
		 speedButton.fontColour = Game.requestConfig == RequestConfig.Speed ? highlighted : initialColour;
		visualOnlyButton.fontColour = Game.requestConfig == RequestConfig.Visual ? highlighted : initialColour;

		if (Game.difficulty == Difficulty.Easy)
		{
			difficultyDescriptionLabel.text = Localization.Get(Loc_Easy_Description);
		}
		else if (Game.difficulty == Difficulty.Medium)
		{
			difficultyDescriptionLabel.text = Localization.Get(Loc_Medium_Description);
		}
		else
			difficultyDescriptionLabel.text = Localization.Get(Loc_Hard_Description);

		if (Game.requestConfig == RequestConfig.Regular)
		{
			requestDescriptionLabel.text = Localization.Get(Loc_Regular_Description);
		}
		else if (Game.requestConfig == RequestConfig.Speed)
		{
			requestDescriptionLabel.text = Localization.Get(Loc_Speed_Description);
		}
		else
			requestDescriptionLabel.text = Localization.Get(Loc_Visual_Only_Description);

		// The colours set above take effect through UpdateConfiguration.
		easyButton.UpdateConfiguration();
		mediumButton.UpdateConfiguration();
		hardButton.UpdateConfiguration();
		regularButton.UpdateConfiguration();
		speedButton.UpdateConfiguration();
		visualOnlyButton.UpdateConfiguration();

		// Saved on every refresh, so a choice persists even if the players never press forward.
		PlayerPrefs.SetInt(Save_Difficulty, (int)Game.difficulty);
		PlayerPrefs.SetInt(Save_Config, (int)Game.requestConfig);
		PlayerPrefs.Save();
	}

	public override void BackButtonPressed()
	{
		View.ShowScreen(View.titleScreen);
	}

	public override void ForwardButtonPressed()
	{
		View.ShowScreen(View.characterSelectScreen);
	}

	public void EasyButtonPressed()
	{
		Game.difficulty = Difficulty.Easy;
		RefreshButtons();
	}

	public void MediumButtonPressed()
	{
		Game.difficulty = Difficulty.Medium;
		RefreshButtons();
	}

	public void HardButtonPressed()
	{
		Game.difficulty = Difficulty.Hard;
		RefreshButtons();
	}

	public void RegularButtonPressed()
	{
		Game.requestConfig = RequestConfig.Regular;
		RefreshButtons();
	}

	public void SpeedButtonPressed()
	{
		Game.requestConfig = RequestConfig.Speed;
		RefreshButtons();
	}

	public void VisualOnlyButtonPressed()
	{
		Game.requestConfig = RequestConfig.Visual;
		RefreshButtons();
	}
}
