using UnityEngine.UI;

namespace Fentetix.Utility
{
	/// <summary>
	/// The game's scroll view (the shop floor in GameScreen); it scrolls like ScrollRect and is
	/// switched off by disabling it while scrolling is not allowed.
	/// </summary>
	public class FentetixScrollRect : ScrollRect
	{
	}
}
