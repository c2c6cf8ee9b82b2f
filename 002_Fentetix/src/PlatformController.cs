using System;
using System.IO;
using System.Security.Cryptography;

public static class PlatformController
{
	public static string GetAppBuildNumber(){
		{
			// Uses the Android versionCode, for example 105 becomes "105".
			return Fentetix.Android.GetVersionCode().ToString();
		}

	}
		
	public static string DeviceID()
	{
		string deviceUniqueIdentifier = string.Empty;

        // android version set it to the ANDROID_ID. 
        UnityEngine.AndroidJavaObject contentResolver = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<UnityEngine.AndroidJavaObject>("currentActivity").Call<UnityEngine.AndroidJavaObject>("getContentResolver");
        // Reads Settings.Secure ANDROID_ID, which can be null or empty on some devices.
        deviceUniqueIdentifier = new UnityEngine.AndroidJavaClass("android.provider.Settings$Secure").CallStatic<string>("getString", contentResolver, "android_id");
		//backup id set it to the wifi address
		if( string.IsNullOrEmpty(deviceUniqueIdentifier)){
			string backupID = "00000000000000000000000000000000";
			try{
				// A failed read of the wlan0 MAC keeps the all-zero default, so devices in that
				// state share one id.
				StreamReader sr = new StreamReader("/sys/class/net/wlan0/address");
				backupID = sr.ReadLine();   
				sr.Close();     
			}catch( System.Exception){
			}
			// Removing colons turns "aa:bb:cc:dd:ee:ff" into "aabbccddeeff".
			deviceUniqueIdentifier = backupID.Replace (":", string.Empty);
		}

		return deviceUniqueIdentifier;
	}

		public static bool IsLowEndGraphicsDevice(){
			// Matches only by a substring of the GPU name.
			if(UnityEngine.SystemInfo.graphicsDeviceName.Contains("GC1000")){
				return true;
			}
			return false;
		}

		public static string GetPlatformString(){
			return "googleplay";
		}

	public static int BundleAppVersionToInt(string appVersionString){
		//bundle versions come in this format #.#.# EX: 1.19.0 (unless we go to 1.19.10+, then it will still be a problem)
		string[] bundleVersionNoPeriods = appVersionString.Split('.');
		string concatt = string.Empty;
		for (int i = 0; i < bundleVersionNoPeriods.Length; i++){
			concatt += bundleVersionNoPeriods[i];
		}
		//bundle version is now an int string without periods, returns -1 if it cannot be parsed.
		int result;
		if (Int32.TryParse(concatt, out result)){
			return result;
		}
		// Input that is not numeric, such as "1.2a", returns -1; a null string throws on Split.
		return -1;
	}

		public static int GetPlatformInt(){
			int platformInt = -1;
			{
				platformInt = 1;
			}
			return platformInt;
		}

}
