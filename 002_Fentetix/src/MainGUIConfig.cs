/// <summary>
/// Which bars of the main GUI are shown; MainGUI shows each bar whose flag is set. NoView hides the
/// whole GUI.
/// </summary>
[System.Flags]
public enum MainGUIConfig
{
	NoView = 0,
	Header = 1 << 0,
	Bottom = 1 << 1,
	UnderHeader = 1 << 2,
	HeaderWithDismiss = 1 << 3,
	HeaderWithNoIdle = 1 << 4,
	UnderHeaderMaterials = 1 << 5,

	/// <summary>
	/// The shop floor: header with idle income, the prestige bar under it, and the bottom menu.
	/// </summary>
	NormalConfig = Header | UnderHeader | Bottom,
	/// <summary>
	/// Boutique screens: header without idle income, the materials bar, and the bottom menu.
	/// </summary>
	BoutiqueConfig = HeaderWithNoIdle | UnderHeaderMaterials | Bottom,
	/// <summary>
	/// Header and the bar under it, without the bottom menu (the early tutorial).
	/// </summary>
	FullHeader = Header | UnderHeader
}
