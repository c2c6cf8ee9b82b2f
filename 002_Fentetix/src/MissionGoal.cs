/*
 * Holds a single mission goal as saved with the player's data: record name, difficulty level,
 * progress and reward flag. Its goal and difficulty definitions are looked up through GoalDataSO
 * on each access and are left out of JSON. CheckProgress advances progress from record changes
 * until the goal is complete.
 */
using UnityEngine;
using Fentetix;
using Newtonsoft.Json;

[System.Serializable]
public class MissionGoal
{
	protected int _progress;

	public MissionGoal(string p_enumID, int p_difficultyIndex)
	{
		enumID = p_enumID;
		difficultyIndex = p_difficultyIndex;
	}

	public string enumID { get; set; }
	/// <summary>
	/// Each set keeps the old value in prevProgress, so GetPreviousProgressPercent reports the
	/// value before the last change until ResetPreviousProgress is called.
	/// </summary>
	public int progress
	{
		get { return _progress; }
		set
		{
			prevProgress = _progress;
			_progress = value; 
		}
	}

	public int difficultyIndex { get; set;}

	public bool rewardCollected {get;set;}

	public int prevProgress { get; set; }

	/// <summary>
	/// Example: progress 1, 3 required, and the record goes from 5 to 8. The delta of 3 would reach
	/// 4, so progress is set to 3. For goals that don't accumulate, progress takes the record's new
	/// value directly, with no cap.
	/// </summary>
	public void CheckProgress(int prev, int val)
	{
		if(IsComplete() == false)
		{
			if(goalData.progressShouldAccumulate)
			{
				int delta = val - prev;
				// Check if adding this progress goes over easily. Meaning we went to +3 from +1, and we needed 3 to complete.
				// We don't want to cap it at 4
				if(progress + delta > difficultyData.amountRequired)
				{
					progress = difficultyData.amountRequired;
				}
				else
				{
					progress += delta;
				}
			}
			else
			{
				progress = val;
			}
		}
	}

	public bool IsComplete()
	{
		return progress >= difficultyData.amountRequired;
	}

	/// <summary>
	/// Example: 2 of 5 gives 0.4. The result can pass 1 for goals that don't accumulate.
	/// </summary>
	public float GetProgressPercent()
	{
		return (progress * 1f) /(difficultyData.amountRequired*1f);
	}

	public float GetPreviousProgressPercent()
	{
		return (prevProgress * 1f) /(difficultyData.amountRequired*1f);
	}

	public void ResetPreviousProgress()
	{
		prevProgress = progress;
	}

	[JsonIgnore]
	public GoalData goalData
	{
		// An unknown enumID is replaced for good with AdViews, and the lookup is repeated under
		// the new name.
		get
		{
			var data = GoalDataSO.Instance.GetDataForName(enumID);
			if(data == null)
			{
				enumID = Record.AdViews.ToString();
			}
			return GoalDataSO.Instance.GetDataForName(enumID);
		}
	}

	[JsonIgnore]
	public GoalDifficultyData difficultyData
	{
		get
		{
			return goalData.GetDifficultyData(difficultyIndex);
		}
	}
}
