/*
 * Shares a texture or a file through the NativeShare Java class; the texture overload saves a PNG
 * first and then delegates to the path overload.
 */
using System;
using System.IO;
using UnityEngine;

public static class SharingController
{
	public static void AndroidNativeShare( Texture2D image, string subject, string message, string apppackagename){
		byte[] imageData = image.EncodeToPNG();
		// File names use UTC time to the second, so two shares within the same second write the
		// same file.
		string destination = Path.Combine( Application.persistentDataPath, System.DateTime.UtcNow.ToString( "yyyy-MM-dd-HHmmss" ) + ".png" );
		File.WriteAllBytes(destination, imageData);
		if( File.Exists(destination) )
		{
			AndroidNativeShare( destination, subject, message, true, apppackagename);
		}
	}
		
	public static void AndroidNativeShare( string mediaPath, string subject, string message, bool isMediaImage, string apppackagename)
	{
		if( mediaPath == null )
			mediaPath = string.Empty;

		if( subject == null )
			subject = string.Empty;

		if( message == null )
			message = string.Empty;

		// An empty path is allowed for a text-only share, but a non-empty path must exist; an
		// empty package name also stops the share.
		if( mediaPath.Length > 0 && !File.Exists( mediaPath ) )
			return;

		if( apppackagename == null || apppackagename.Length == 0)
			return;

		using( var unityClass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
		using( var currentActivity = unityClass.GetStatic<AndroidJavaObject>( "currentActivity" ) )
		using( var shareClass = new AndroidJavaClass( "com.yasirkula.unity.NativeShare" ) )
			shareClass.CallStatic( "Share", currentActivity, mediaPath, subject, message, apppackagename, isMediaImage);
	}
}
