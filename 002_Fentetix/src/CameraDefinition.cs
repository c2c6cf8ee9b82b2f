using UnityEngine;

/// <summary>
/// Put on a camera to register it with CameraController under its role for as long as it lives.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraDefinition : MonoBehaviour
{
	public CameraController.CameraType cameraType;

	private Camera m_camera;

	private void Awake()
	{
		m_camera = GetComponent<Camera>();
		CameraController.RegisterCamera(cameraType, m_camera);
	}

	private void OnDestroy()
	{
		CameraController.UnregisterCamera(cameraType, m_camera);
	}
}
