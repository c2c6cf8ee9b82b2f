using System;
using UnityEngine;

namespace Fentetix
{
	/// <summary>
	/// Achievements and leaderboards of one social platform. This base has no platform behind it:
	/// nothing unlocks and the native views are not shown; a subclass talks to a real service.
	/// </summary>
	public class SocialPlatformBase
	{
		public SocialPlatformBase()
		{
		}

		public virtual void UnlockAchievement(string achievementId, bool forceUpdateAchiev, Action<bool> callback)
		{
			Debug.Log("No social platform: achievement " + achievementId + " not unlocked");
			if (callback != null)
			{
				callback(false);
			}
		}

		public virtual void ViewAchievements()
		{
			Debug.Log("No social platform: achievements view not shown");
		}

		public virtual void ViewLeaderboards()
		{
			Debug.Log("No social platform: leaderboards view not shown");
		}

		public virtual void ReportLeaderboardScore(string leaderboardID, long leaderboardScore, long context)
		{
			Debug.Log("No social platform: score " + leaderboardScore + " for " + leaderboardID + " not reported");
		}
	}
}
