using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the scene's canvases by role. Each canvas enters it through a CanvasDefinition
/// component on it; LoadingScreen clears it before the main scene is (re)loaded.
/// </summary>
public static class CanvasController
{
	public enum CanvasType
	{
		UI,
		Main,
		Craze
	}

	public static Dictionary<CanvasType, Canvas> CanvasDefinitions = new Dictionary<CanvasType, Canvas>();

	/// <summary>
	/// The canvas registered for the type, or null when none is.
	/// </summary>
	public static Canvas GetCanvasOfType(CanvasType type)
	{
		Canvas canvas;
		CanvasDefinitions.TryGetValue(type, out canvas);
		return canvas;
	}

	public static void RegisterCanvas(CanvasType type, Canvas canvas)
	{
		CanvasDefinitions[type] = canvas;
	}

	public static void UnregisterCanvas(CanvasType type, Canvas canvas)
	{
		Canvas current;
		if (CanvasDefinitions.TryGetValue(type, out current) && current == canvas)
		{
			CanvasDefinitions.Remove(type);
		}
	}

	public static void ResetCanvasDefs()
	{
		CanvasDefinitions.Clear();
	}
}
