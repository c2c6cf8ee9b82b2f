/*
 * Keeps the player's active mission goals, stored on FentetixCoreEncryptPrefs, in step with record
 * changes. The lazily created singleton subscribes to save-load and record-change events in its
 * constructor. SetupGoals fills empty goals from the preset for the current missions-completed
 * count, or rolls random repeatable ones. OnRecordChange feeds record values to the goals that
 * track that record and replaces any goal whose data cannot be found. OnGoalsUpdateEvent fires
 * after every setup or replacement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Fentetix;

public class MissionController
{
	protected static MissionController _instance;

	#region Events
	public static event System.Action OnGoalsUpdateEvent;
	#endregion

	/// <summary>
	/// Handlers are subscribed in the constructor, so every instance adds them once; Instance and
	/// GenerateInstance create an instance only while _instance is null.
	/// </summary>
	protected MissionController()
	{
		_Init();
	}

	public static MissionController Instance
	{
		get 
		{ 
			if(_instance == null)
			{
				_instance = new MissionController();
			}
			return _instance;
		}
	}
	public static void GenerateInstance()
	{
		if(_instance == null)
		{
			_instance = new MissionController();
		}
	}

	protected virtual void _Init()
	{
		SaveSystem.OnLoadCompleted += SetupGoals;
		RecordsController.OnRecordChange += OnRecordChange;
	}

	private void OnRecordChange(Record r, double prevValue, double currValue)
	{
		if(FentetixCoreEncryptPrefs.Instance.missionGoals == null)
		{
			// Couldn't setup our goals in OnLoadCompleted because record values were not set yet
			SetupGoals();
		}
		for(int ii=0; ii < FentetixCoreEncryptPrefs.Instance.missionGoals.Length; ii++)
		{
			var mg = FentetixCoreEncryptPrefs.Instance.missionGoals[ii];
			if(mg == null)
				continue;

			// goalData already falls back to the AdViews data, so a replacement happens here only
			// when that lookup fails as well.
			if(mg.goalData == null)
			{
				mg = ReplaceGoal(mg);
			}
			// The replacement goal is checked against this record too, and matching goals get the
			// old and new values truncated to int.
			if(mg.goalData.recordType == r)
			{
				mg.CheckProgress((int)prevValue, (int)currValue);
			}
		}
	}

	/// <summary>
	/// Rolls a replacement from the repeatable goals not held by any other slot and writes it into
	/// mg's slot. If mg is not in the array, the new goal is still returned and the event still
	/// fires, but nothing is stored.
	/// </summary>
	public virtual MissionGoal ReplaceGoal(MissionGoal mg)
	{
		int index = System.Array.IndexOf(FentetixCoreEncryptPrefs.Instance.missionGoals, mg);
		List<GoalData> repeatableList = new List<GoalData>(GoalDataSO.Instance.GetRepeatableGoals());
		for(int ii=0; ii < FentetixCoreEncryptPrefs.Instance.missionGoals.Length; ii++)
		{
			if(ii == index)
				continue;

			var mgTmp = FentetixCoreEncryptPrefs.Instance.missionGoals[ii];
			if(mgTmp != null)
				repeatableList.Remove(mgTmp.goalData);
		}

		mg = GenerateRandomGoal(repeatableList);
		if(index != -1)
			FentetixCoreEncryptPrefs.Instance.missionGoals[index] = mg;

		if(OnGoalsUpdateEvent != null)
			OnGoalsUpdateEvent();

		return mg;
	}

	/// <summary>
	/// Picks one goal at random, with a difficulty between its min and max inclusive; Random.Range
	/// with ints excludes the upper bound, hence the +1. The chosen data is removed from the list
	/// passed in, so repeated calls with one list give distinct goals.
	/// </summary>
	public MissionGoal GenerateRandomGoal(List<GoalData> possibleGoals = null)
	{
		var systemRepeatables = GoalDataSO.Instance.GetRepeatableGoals() as IEnumerable<GoalData>;
		var repeatableList = (possibleGoals != null) ? possibleGoals : new List<GoalData>(systemRepeatables);

		MissionGoal newGoal = null;
		var randIndex = UnityEngine.Random.Range(0, repeatableList.Count);
		var goalData = repeatableList[randIndex];
		newGoal = new MissionGoal(goalData.goalTypeName, UnityEngine.Random.Range(goalData.minDifficulty, goalData.maxDifficulty+1));
		repeatableList.RemoveAt(randIndex);

		return newGoal;
	}

	public void SetupGoals()
	{
		// Check For Preset goals
		var presets = GoalDataSO.Instance.GetPresetGoals(FentetixCoreEncryptPrefs.Instance.missionsCompleted);
		if(presets != null && FentetixCoreEncryptPrefs.Instance.missionGoals == null)
		{
			FentetixCoreEncryptPrefs.Instance.missionGoals = presets;
		}

		if(presets == null && FentetixCoreEncryptPrefs.Instance.missionGoals == null)
		{
			var systemRepeatables = GoalDataSO.Instance.GetRepeatableGoals() as IEnumerable<GoalData>;
			List<GoalData> repeatableList = new List<GoalData>(systemRepeatables);

			var playerGoals = new List<MissionGoal>();
			for(int ii=0; ii < MissionControllerData.Instance.NumMissions; ii++)
			{
				var newGoal = GenerateRandomGoal(repeatableList);
				playerGoals.Add(newGoal);
				repeatableList.Remove(newGoal.goalData);
			}
			FentetixCoreEncryptPrefs.Instance.missionGoals = playerGoals.ToArray();
		}
		
		if(OnGoalsUpdateEvent != null)
			OnGoalsUpdateEvent();
	}
}
