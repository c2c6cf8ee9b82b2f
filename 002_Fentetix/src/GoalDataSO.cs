/*
 * Loads mission goal definitions from a ScriptableObject asset and serves them by record name,
 * both as a pool of repeatable goals and as ordered preset sets. OnInit copies the serialised
 * goals into a dictionary keyed by goal type name and copies the preset arrays into a list in
 * their asset order. GoalData lazily builds a map from level to difficulty from its variations and
 * converts its RecordHolder into a Record on first use. PresetGoalEntry names a record and a
 * difficulty that GetPresetGoals turns into a MissionGoal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fentetix;
using System.Linq;

/// <summary>
/// Holds goal definitions keyed by goal type name, plus the preset goal sets in order, filled from
/// the asset's goals and presetGoals when it loads.
/// </summary>
[CreateAssetMenu(menuName ="ScriptableObject/GoalDataSO")]
public class GoalDataSO : ScriptableSingleton<GoalDataSO>
{
	protected static GoalDataSO _instance;

	protected Dictionary<string, GoalData> m_dataDict = new Dictionary<string, GoalData>();
	protected List<PresetGoalEntry[]> m_presetGoals = new List<PresetGoalEntry[]>();

	[SerializeField] GoalData[] goals = new GoalData[0];
	[SerializeField] PresetGoalEntry[][] presetGoals = new PresetGoalEntry[0][];

	/// <summary>
	/// Base initialisation runs first, then goals are loaded before presets.
	/// </summary>
	protected override void OnInit()
	{
		base.OnInit();
		ProcessGoalData(goals);
		ProcessPresetGoals(presetGoals);
	}

	public GoalData GetDataForName(string p_name)
	{
		return GetDataForName<GoalData>(p_name);
	}

	/// <summary>
	/// The query is lazy over the dictionary, so each enumeration sees its current contents. Goals
	/// marked appearOnce are left out.
	/// </summary>
	public virtual IEnumerable<GoalData> GetRepeatableGoals()
	{
		return m_dataDict.Select(kvp => kvp.Value).Where(gd => gd.appearOnce == false);
	}

	/// <summary>
	/// Builds fresh MissionGoal objects on each call, so callers can change them without touching
	/// the asset. An index at or past the number of presets returns null, which
	/// MissionController.SetupGoals takes as the signal to roll random goals.
	/// </summary>
	public MissionGoal[] GetPresetGoals(int p_presetIndex)
	{
		if(m_presetGoals.Count > p_presetIndex)
		{
			var preset = m_presetGoals[p_presetIndex];
			var array = new MissionGoal[preset.Length];
			for(int ii=0; ii < preset.Length; ii++)
			{
				array[ii] = new MissionGoal(preset[ii].enumID, preset[ii].difficultyIndex);
			}

			return array;
		}
		return null;
	}

	public int numPresets
	{
		get
		{
			return m_presetGoals.Count;
		}
	}

	/// <summary>
	/// Reading goalTypeName runs GoalData._Init. When two goals share a type name, the first one is
	/// kept.
	/// </summary>
	protected void ProcessGoalData(GoalData[] p_array)
	{
		for(int ii=0; ii < p_array.Length; ii++)
		{
			var gd = p_array[ii];
			if(m_dataDict.ContainsKey(gd.goalTypeName) == false)
			{
				m_dataDict.Add(gd.goalTypeName, gd);
			}
		}
	}

	protected void ProcessPresetGoals(PresetGoalEntry[][] p_presets)
	{
		var totalMissions = ScriptableSingleton<MissionControllerData>.Instance.NumMissions;
		for(int ii=0; ii < p_presets.Length; ii++)
		{
			var preset = p_presets[ii];
			m_presetGoals.Add(preset);
		}
	}

	/// <summary>
	/// Logs an error and returns null for an unknown name; the 'as T' cast also yields null when
	/// the stored data is not a T.
	/// </summary>
	protected GoalData GetDataForName<T>(string p_name) where T : GoalData
	{
		if(m_dataDict.ContainsKey(p_name))
		{
			return (m_dataDict[p_name] as T);
		}
		Debug.LogError("Did not have data for goal: "+p_name);
		return null;
	}
}

/// <summary>
/// One difficulty tier of a goal. Its values are set in the inspector, and GoalData keys it by
/// difficultyLevel.
/// </summary>
[System.Serializable]
public class GoalDifficultyData
{
	[SerializeField, Tooltip("id for this difficulty struct. Don't dupe id's across difficulties for same goal")]
	private int _difficultyLevel;

	[SerializeField, Tooltip("Special type of reward -- empty should mean default")]
	private string _rewardType;

	[SerializeField, Tooltip("Number of actions required. Ex: Kill X robots")]
	private int _amountRequired = 5;

	[SerializeField, Tooltip("Amount of reward to give. Ex: 10 coins")]
	private int _rewardAmount = 5;

	public int difficultyLevel
	{
		get { return _difficultyLevel; }
	}

	public int amountRequired
	{
		get { return _amountRequired; }
	}

	public int rewardAmount
	{
		get { return _rewardAmount; }
	}

	public string rewardType
	{
		get{ return _rewardType; }
	}
}

[System.Serializable]
public class GoalData
{
	private string _goalTypeName;
	[SerializeField, Tooltip("Used when rolling random goals")]
	private float _weight;
	[SerializeField, Tooltip("For special types like Visit insta/twitter/facebook/discord. We don't want to display these multiple times\n\tBest to have these in the predetermined goal set, and then excluse them from rolls")]
	private bool _appearOnce;
	[SerializeField] private RecordHolder _recordType;
	[SerializeField, Tooltip("Appended to key/title/description prefixes. Ex: GOAL_TITLE_<localizationKey>")]
	private string _localizationKey;
	[SerializeField, Tooltip("Varities of difficulty and reward value. Requires one entry")]
	private GoalDifficultyData[] goalVariations;

	private bool _initComplete;
	private Record m_recordType;

	public bool progressShouldAccumulate = true;

	/// <summary>
	/// _Init state: a map from difficulty level to its data, plus the lowest and highest levels
	/// seen. Those start at the int extremes so that the first variation sets both.
	/// </summary>
	private Dictionary<int, GoalDifficultyData> m_difficultyData = new Dictionary<int, GoalDifficultyData>();
	private int m_lowestLevel = int.MaxValue;
	private int m_highestLevel = int.MinValue;
	
	/// <summary>
	/// The type name is the record type as a string, so reading it triggers _Init.
	/// </summary>
	public virtual string goalTypeName
	{
		get{ return recordType.ToString();}
	}

	public Record recordType
	{
		get
		{
			_Init();
			return m_recordType;
		}
	}

	public float goalWeight
	{
		get { return _weight; }
	}

	public bool appearOnce
	{
		get { return _appearOnce; }
	}

	public string titleLocKey
	{
		get { return "GOALS/GOAL_TITLE_"+_localizationKey; }
	}

	public string descLocKey
	{
		get { return "GOALS/GOAL_DESC_"+_localizationKey; }
	}

	public string progressLocKey
	{
		get { return "GOALS/GOAL_COUNT_"+_localizationKey; }
	}

	public int minDifficulty
	{
		get{return m_lowestLevel;}
	}

	public int maxDifficulty
	{
		get{ return m_highestLevel; }
	}

	/// <summary>
	/// Skips the work only once initialised and when every variation has its own entry. If two
	/// variations share a level the counts differ, so the loop reruns on each call without adding
	/// anything new. Example: levels 2, 0 and 5 give lowest 0 and highest 5.
	/// </summary>
	private void _Init()
	{
		if(_initComplete && goalVariations.Length == m_difficultyData.Count)
			return;

		for(int ii=0; ii < goalVariations.Length; ii++)
		{
			var gData = goalVariations[ii];
			if(m_difficultyData.ContainsKey(gData.difficultyLevel) == false)
			{
				m_difficultyData.Add(gData.difficultyLevel, gData);
				m_lowestLevel = Mathf.Min(gData.difficultyLevel, m_lowestLevel);
				m_highestLevel = Mathf.Max(gData.difficultyLevel, m_highestLevel);
			}
		}
		m_recordType = (Record)_recordType.recordName;

		_initComplete = true;
	}

	/// <summary>
	/// A level below the lowest is raised to the lowest; a level with no entry gives null.
	/// </summary>
	public GoalDifficultyData GetDifficultyData(int p_level)
	{
		_Init();
		p_level = Mathf.Clamp(p_level, m_lowestLevel, m_highestLevel+1);
		if(m_difficultyData.ContainsKey(p_level))
		{
			return m_difficultyData[p_level];
		}
		return null;
	}
}

/// <summary>
/// A record name plus a difficulty level, which GetPresetGoals turns into a MissionGoal.
/// </summary>
[System.Serializable]
public class PresetGoalEntry
{
	[SerializeField]
	private int _difficultyIndex;

	[SerializeField]
	private RecordHolder _recordHolder;

	public virtual string enumID
	{
		get{return _recordHolder.recordName;}
	}
	public int difficultyIndex
	{
		get{return _difficultyIndex;}
	}
}
