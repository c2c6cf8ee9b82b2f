using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the scene's cameras by role. Each camera enters it through a CameraDefinition
/// component on it; LoadingScreen clears it before the main scene is (re)loaded.
/// </summary>
public static class CameraController
{
	public enum CameraType
	{
		Main
	}

	private static Dictionary<CameraType, Camera> s_cameraDefinitions = new Dictionary<CameraType, Camera>();

	/// <summary>
	/// The camera registered for the type, or null when none is.
	/// </summary>
	public static Camera GetCameraOfType(CameraType type)
	{
		Camera camera;
		s_cameraDefinitions.TryGetValue(type, out camera);
		return camera;
	}

	public static void RegisterCamera(CameraType type, Camera camera)
	{
		s_cameraDefinitions[type] = camera;
	}

	public static void UnregisterCamera(CameraType type, Camera camera)
	{
		Camera current;
		if (s_cameraDefinitions.TryGetValue(type, out current) && current == camera)
		{
			s_cameraDefinitions.Remove(type);
		}
	}

	public static void ResetCameraDefs()
	{
		s_cameraDefinitions.Clear();
	}
}
