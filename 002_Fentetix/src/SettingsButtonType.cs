/// <summary>
/// A settings control is a Button or a Toggle; Button, being zero, is the default.
/// </summary>
public enum SettingsButtonType
{
	Button,
	Toggle
}
