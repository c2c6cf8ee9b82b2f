/*
 * Wraps Android Java calls made through Unity's JNI bridge, starting from the current UnityPlayer
 * activity. It can send the app behind the home screen with a home intent, pass a user ID and one
 * string property to the AppEventsLogger class, and read the package version code and name from
 * the PackageManager. Each call creates its Java references when it runs, and nothing is cached
 * between calls.
 */
using System;
using UnityEngine;

namespace Fentetix
{
	public static class Android
	{

		public static void SimulateHomeButtonPress()
		{

			using( AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
			using( AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity") )
			{
				AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

				AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

				// setAction and addCategory return the Intent itself, so the generic Call form is
				// needed; the returned objects are not used.
				intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_MAIN"));
				intentObject.Call<AndroidJavaObject>("addCategory", intentClass.GetStatic<string>("CATEGORY_HOME"));

				// Starting a MAIN intent in the HOME category brings up the launcher and leaves
				// this app running in the background rather than closing it.
				unityActivity.Call("startActivity", intentObject);
			}

		}

		public static void FBSetUserID(string id) {
	        using (AndroidJavaClass fbAppEventsClass = new AndroidJavaClass("com.facebook.appevents.AppEventsLogger")) {
				using (AndroidJavaObject userIdObj = new AndroidJavaObject("java.lang.String", id)) {
					if (fbAppEventsClass != null) {
						fbAppEventsClass.CallStatic("setUserID", userIdObj);
					}
				}
			}
        }


        public static void FBUpdateUserProperties(string statName, string statValueString) {
	        using (AndroidJavaClass fbAppEventsClass = new AndroidJavaClass("com.facebook.appevents.AppEventsLogger")) {

				using (AndroidJavaObject stats = new AndroidJavaObject("android.os.Bundle") )
				{
					if ( ( null == stats ) || ( null == fbAppEventsClass ) ) return;

					// JNI method lookup by signature: two String parameters and a void return,
					// which matches Bundle.putString(key, value).
					IntPtr method_Put = AndroidJNI.GetMethodID(stats.GetRawClass(), "putString", "(Ljava/lang/String;Ljava/lang/String;)V");


					object[] args = new object[2];
					using( AndroidJavaObject keyJLO = new AndroidJavaObject("java.lang.String", statName) )
					{
						using( AndroidJavaObject valueJLO = new AndroidJavaObject("java.lang.String", statValueString ) ) 
						{
							args[0] = keyJLO;
							args[1] = valueJLO;
							// The call sits inside both using blocks so the key and value
							// references stay valid while putString runs.
							AndroidJNI.CallVoidMethod(stats.GetRawObject(), method_Put, AndroidJNIHelper.CreateJNIArgArray(args));
						}
					}

					// The Bundle, now holding one string entry, is passed together with null as
					// the second argument.
					fbAppEventsClass.CallStatic("updateUserProperties", stats, null );

				}

			}
        }

		/// <summary>
		/// Flags 0 request the basic package info; PlatformController.GetAppBuildNumber turns this
		/// versionCode into a string.
		/// </summary>
		public static int GetVersionCode() {

			 AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			 AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"); 
			 AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
			 string packageName = activity.Call<string>("getPackageName");
			 AndroidJavaObject info = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
			 return info.Get<int>("versionCode");
		} 

		public static string GetVersionName() {

			AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"); 
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
			string packageName = activity.Call<string>("getPackageName");
			AndroidJavaObject info = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
			return info.Get<string>("versionName");
		} 

	}
}
