/// <summary>
/// Call-to-action states: off, or on plain, bouncing or swiveling.
/// </summary>
public enum CTAState
{
	Disabled,
	Enabled,
	EnabledWithBounce,
	EnabledWithSwivel
}
