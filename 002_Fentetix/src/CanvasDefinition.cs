using UnityEngine;

/// <summary>
/// Put on a canvas to register it with CanvasController under its role for as long as it lives.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class CanvasDefinition : MonoBehaviour
{
	public CanvasController.CanvasType canvasType;

	private Canvas m_canvas;

	private void Awake()
	{
		m_canvas = GetComponent<Canvas>();
		CanvasController.RegisterCanvas(canvasType, m_canvas);
	}

	private void OnDestroy()
	{
		CanvasController.UnregisterCanvas(canvasType, m_canvas);
	}
}
