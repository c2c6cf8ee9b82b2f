using System;
using UnityEngine;

namespace Fentetix
{
	/// <summary>
	/// Lazy singleton that forwards achievement and leaderboard calls to one social platform set up
	/// in Init.
	/// </summary>
	public class Achievements
	{
		protected static Achievements _instance;
		public static event Action<string, bool> AchievementUnlockedEvent;

		private SocialPlatformBase m_platform;

		public Achievements()
		{
			// Calls a virtual method from the constructor, so an override runs before the subclass
			// constructor body.
			Init();
		}

		public static Achievements Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Achievements();
				}
				return _instance;
			}
		}

		protected virtual void Init()
		{
			m_platform = new GooglePlayAchievements();
		}

		/// <summary>
		/// Attempts to unlock an achievement of the given ID.
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
		public void GetAchievement(string achievementId, Action<bool> callback = null)
		{   
			if( m_platform != null )
			{
				// Passes false for forceUpdateAchiev; the callback may never run if the platform
				// ignores it.
				m_platform.UnlockAchievement(achievementId, false, callback);
			}
		}

		//handles retroactively unlocking all the achievements that should have been unlocked lately
		public virtual void ForceAchievements(bool forceAll = false){

		}

		/// <summary>
		/// Show the native OS UI for achievements.
		/// </summary>
		public void ShowNativeAchievementUI()
		{
			if( m_platform != null )
			{
				m_platform.ViewAchievements();
			}

		}

		public void ShowNativeLeaderboardUI()
		{
			if (m_platform != null)
			{
				m_platform.ViewLeaderboards();
			}
		}

		public void ReportLeaderboardScore(string leaderboardID, long leaderboardScore, long context)
		{
			// Unlike the other methods there is no null check, so this throws if Init left
			// m_platform unset.
			m_platform.ReportLeaderboardScore(leaderboardID, leaderboardScore, context);
		}

	}
}
