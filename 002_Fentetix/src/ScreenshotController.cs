/*
 * Produces Texture2D captures, either by rendering a camera into a temporary screen-sized
 * RenderTexture and reading a region back, or by capturing the whole screen. Each call returns a
 * new texture that the caller owns, and the temporary render texture or PNG file is removed before
 * the method returns.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class ScreenshotController
{
	static int tempFileCount = 0;

	public static Texture2D GetRenderToTex_Sync(Camera camToUse, RectTransform rectToCap){
		
		Vector3[] v= new Vector3[4];
		// GetWorldCorners yields bottom-left, top-left, top-right and bottom-right. Width comes
		// from the top edge and height from the right edge, and the read starts at the top-left x
		// and the bottom-left y. Example: screen corners (100,50), (100,250), (400,250), (400,50)
		// read Rect(100, 50, 300, 200).
		rectToCap.GetWorldCorners(v);
		for( int i=0;i<4;i++)
		{
			v[i] =  camToUse.WorldToScreenPoint(v[i]);
		}
		int w= (int) Mathf.Abs( (v[1].x - v[2].x ));
		int h= (int) Mathf.Abs( (v[2].y - v[3].y ));
		// The render target is sized to the window, so the read rectangle must fall
		// inside it.
		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 0);
		Texture2D tex= new Texture2D( w, h, TextureFormat.RGB24,false);
		camToUse.targetTexture = rt;
		camToUse.Render();
		camToUse.targetTexture = null;
		// ReadPixels copies from the active render target, so rt must be active here and is reset
		// to null afterwards.
		RenderTexture.active = rt;
		float leftX = v[1].x;
		float lowY = v[0].y;
		tex.ReadPixels(new Rect(leftX, lowY, w, h), 0, 0);
		tex.Apply();
		camToUse.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt);
		return tex;
	}			

	public static Texture2D GetRenderToTex_Sync(Camera camToUse, Rect rectToCap){
		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
		camToUse.targetTexture = rt;
		camToUse.Render();
		camToUse.targetTexture = null;
		RenderTexture.active = rt;
		Texture2D tex= new Texture2D( (int)rectToCap.width,  (int)rectToCap.height, TextureFormat.RGB24,false);
		tex.ReadPixels(rectToCap, 0, 0);
		tex.Apply();
		camToUse.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt);
		return tex;
	}

	public static Texture2D GetAppCapture_Async(){
		// load ScreenCapture temp file into texture

		string filePath = Environment.GetEnvironmentVariable ("TEMP") + "/screenshotBuffer"+tempFileCount+".png";
		tempFileCount ++;

		ScreenCapture.CaptureScreenshot (filePath);
		WWW wwwCopy = new WWW("file://" + filePath.Replace(Path.DirectorySeparatorChar.ToString(), "/"));

		Texture2D textureToUse = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		while (!wwwCopy.isDone) {
			
		}
		wwwCopy.LoadImageIntoTexture(textureToUse);
		File.Delete (filePath);
		return textureToUse;
	}

	public static Texture2D GetAppCapture_Sync(){
		Texture2D tex= new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24,false);
		tex.ReadPixels(new Rect(0,0,Screen.width, Screen.height), 0, 0);
		tex.Apply();
		return tex;
	}
}
