using UnityEngine;

public class ButtonConfig : MonoBehaviour {
	[LocalizationInspector]
	public string localization;
	public Color fontColour;

	[SerializeField]
	UILabel textLabel;
	[SerializeField]
	Collider boxCollider;

	// used to detect change
	bool mChanged = false;	

	/// <summary>
	/// Copying the default colour into hover and pressed keeps NGUI tinting from overriding the
	/// label colour set below.
	/// </summary>
	void Awake()
	{
		// Save the state in case we disable it. Don't wanna disable the whole button.
		UIButton button = GetComponent<UIButton>();
		boxCollider = GetComponent<Collider>();
		// The label's starting colour becomes the enabled colour, and the disabled look is derived
		// from it.
		fontColour = textLabel.color;
		button.hover = button.defaultColor;
		button.pressed = button.defaultColor;
		UpdateConfiguration();
	}

	void Update()
	{
		// Rather than sending a notification for all UIButtons, do it ourselves when we detect change.
		// This is more efficient than sending a notification every time.
		if (mChanged != boxCollider.enabled)
		{
			mChanged = boxCollider.enabled;
			UpdateConfiguration();
		}
	}

	[ContextMenu("Set Button")]
	public void UpdateConfiguration()
	{
		// An empty key leaves the label text as it is.
		if (localization != string.Empty)
			textLabel.text = Localization.Get(localization);

		if (boxCollider.enabled)
		{
			textLabel.color = fontColour;
		}
		else
		{
			// Disabled look: a grey with the colour's brightness, at half alpha.
			textLabel.color = Color.white * fontColour.grayscale;
			textLabel.alpha = 0.5f;
		}
	}
}
