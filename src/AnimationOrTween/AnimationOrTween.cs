using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Animation direction can be set to forward or reverse.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Signed so the value can multiply a playback direction: -1 reverse, 1 forward.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Some buttons can be used to either enable or disable something. There is no "Toggle" option, because it's usually not the desired behaviour.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// No disable option: these buttons only enable before playing.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Target objects can optionally be disabled when the animation is finished.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Values match Direction, so a finished direction compares against the condition directly.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Various ways the animation can be triggered by buttons.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Paired True/False triggers fire only on that state change; plain ones fire on either.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
