/*
 * Plain holder of three boolean achievement state flags, with no logic.
 */
using UnityEngine;

namespace Fentetix
{
	public class AchievementSaveData
	{
		public bool localUnlocked;
		public bool verifiedUnlocked;
		public bool rewardCollected;
	}
}
