/*
 * Static helpers for the touch keyboard, vibration and the activity indicator. InitKeyboard must
 * run first; until then DisableKeyboard does nothing and IsKeyboardShowing returns false.
 */
using UnityEngine;

public static class InputController
{
		private static TouchScreenKeyboard touchKeyboard;

		public static void InitKeyboard() {
			TouchScreenKeyboard.hideInput = true ;
			touchKeyboard = new TouchScreenKeyboard(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty );
			touchKeyboard.active = false;
		}

		public static void DisableKeyboard() {
			if (touchKeyboard != null) {
				touchKeyboard.active = false;
			}
		}


		public static bool IsKeyboardShowing() {
			if (touchKeyboard == null)
				return false;
			return touchKeyboard.active || TouchScreenKeyboard.visible;
		}

		public static void Vibrate() {
			Handheld.Vibrate();
		}
			
		public static void StartActivityIndicatorWithTimeout(int seconds = 5){
			Handheld.StartActivityIndicator();
			// fallback if we fail to ever stop


			CoroutineUtil.StartCoroutineWithDelay(StopActivityIndicator, seconds);
		}

		public static void StopActivityIndicator(){
			Handheld.StopActivityIndicator();
		}


}
