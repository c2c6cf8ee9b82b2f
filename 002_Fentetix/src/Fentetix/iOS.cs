/*
 * iOS device checks; IsiPhoneX always returns false in this code.
 */
using UnityEngine;

namespace Fentetix
{
	public static class iOS
	{
		public static bool IsiPhoneX(){
			return false;
		}

	}
}
