using UnityEngine;

namespace AnimationOrTween
{
	public enum Trigger
	{
		/// <summary>
		/// Explicit values keep serialized inspector settings stable; do not renumber existing
		/// entries.
		/// </summary>
		OnClick     = 0,
		OnHover     = 1,
		OnPress     = 2,
		OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
		OnPressFalse = 6,
		OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
		OnSelect = 11,
		OnSelectTrue = 12,
		OnSelectFalse = 13,
	}
	public enum Direction
	{
		/// <summary>
		/// Values match the sign of the playback direction; Toggle is zero so it sits between the
		/// two.
		/// </summary>
		Reverse     = -1,
		Toggle      =  0,
		Forward     =  1,
	}
	public enum EnableCondition
	{
		/// <summary>
		/// Do nothing if the object is currently disabled.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Enable the object and force it to start playing in the specified direction.
		/// </summary>

		EnableThenPlay = 1,

		/// <summary>
		/// Ignore the enabled state. Just play.
		/// </summary>

		IgnoreDisabledState = 2,
	}
	/// <summary>
	/// Values mirror Direction: -1 pairs with Reverse and 1 with Forward, so a condition can be
	/// compared against the direction just played.
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// Do not disable the game object after the tween finishes.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable the object after tweening in the reverse direction.
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Disable the object after tweening in the forward direction.
		/// </summary>

		DisableAfterForward = 1,
	}
}




[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour {}
