using System;
using UnityEngine;

namespace Fentetix
{
	/// <summary>
	/// Concrete class for managing achievements on the Google Play Services service.
	/// </summary>
	public class GooglePlayAchievements : SocialPlatformBase
	{
		public GooglePlayAchievements() 
		{

		}

		/// <summary>
		/// Empty body, so unlocks do nothing and the callback is never invoked.
		/// </summary>
		public override void UnlockAchievement(string achievementId, bool forceUpdateAchiev, Action<bool> callback)
		{
		}

	}
}
