/*
 * Owners call Update every frame with elapsed seconds and react to OnComplete, often by starting
 * the task again; every state change raises OnStateChange.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// A progress timer: progressPercent rises by deltaTime/effectiveTimeRequired and reaches Complete
/// at 1.
/// </summary>
[Serializable]
public class TaskModel
{
    public event Action OnStart;
    public event Action OnComplete;
    public event Action<TaskState> OnStateChange;

    private TaskState _taskState;

    public TaskModel()
    {
        this.taskState = TaskState.Idle;
    }

    public float totalTimeRequired = 3f;
    public float timeModiferPercent = 1; //lower equals faster; percentages lower-higher

    public float progressPercent { get; private set; }

    public bool isAutomated = false;

    public TaskState taskState
    {
        get
        {
            return this._taskState;
        }
        private set
        {
            this._taskState = value;
            if (this.OnStateChange != null)
            {
                this.OnStateChange(this._taskState);
            }
        }
    }

    public void StartTask()
    {
        // Calls while InProgress are ignored, but an Idle or Complete task can be started,
        // including from inside an OnComplete handler.
        if (this.taskState == TaskState.InProgress) return;
        if (this.OnStart != null)
        {
            this.OnStart();
        }
        RestartTask();
    }

    public void RestartTask()
    {
        this.taskState = TaskState.InProgress;
        this.progressPercent = 0;
    }

    public void Update(float deltaTime)
    {
        // Complete lasts until the next Update, which returns the task to Idle without adding
        // progress. A task restarted inside OnComplete is already InProgress and skips this
        // branch.
        if(taskState == TaskState.Complete)
        {
            this.progressPercent = 0;
            this.taskState = TaskState.Idle;
            return;
        }

        if (this.taskState != TaskState.InProgress) return;

        // A zero effective time gives infinity and finishes on the first update.
        float diff = deltaTime / this.effectiveTimeRequired;
        this.progressPercent += diff;
        // Progress past 1 is not carried into the next run.
        if (this.progressPercent >= 1 || this.progressPercent >= float.PositiveInfinity)
        {
            taskState = TaskState.Complete;
            if (this.OnComplete != null)
            {
                this.OnComplete.Invoke();
            }
        }
    }

    public float effectiveTimeRequired
    {
        get
        {
            // Example: 3 seconds with a modifier of 0.5 takes 1.5 seconds.
            return this.totalTimeRequired * this.timeModiferPercent;
        }
    }
}
