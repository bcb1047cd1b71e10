namespace AnimationOrTween
{
	/// <summary>
	/// Deterimines what events will trigger the tween animation.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Requires a BoxCollider on the same object as UIButtonTween.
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

	/// <summary>
	/// Direction that the tween will play in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign gives the play direction; 0 flips the current one.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Deterimines what to do if the tween is enabled upon activation.
	/// </summary>

	public enum EnableCondition
	{
		// NOTE: Enumeration member values are specified for backwards compatibility
		DoNothing = 0,
		/// <summary>
		/// Values are fixed because they are stored in serialized scenes.
		/// </summary>
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Deterimines what to do after the tween has finished.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction: disable after the tween finishes playing in that direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
