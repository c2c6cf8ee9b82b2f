/*
 * A hand that travels out to a row and then steps back one row at a time, collecting any row whose
 * ordered amount has reached a full task. One TaskModel times each leg, and its OnComplete drives
 * the state sequence Moving, Returning, Unloading, Idle. Levels are row indices, with -1 as the
 * unload spot. OnCustomerPickup reports each collected row, and OnUnload reports the return to
 * Idle.
 */
using System;
using UnityEngine;

public class HandController : BaseController
{
    public HandView view;

    public Action<HandController, int> OnCustomerPickup;
    public Action<HandController> OnUnload;
    public Action OnStateChange;

    private HandState m_state;
    private TaskModel m_task = new TaskModel();

    public int currentLevel { get; private set; }
    public int targetLevel { get; private set; }
    public int pickupLevel { get; private set; }

    public HandController()
    {
        m_state = HandState.Idle;
        this.m_task.OnComplete += OnComplete;
    }

    public HandState state
    {
        get
        {
            return this.m_state;
        }
    }

    public TaskModel task
    {
        get
        {
            return this.m_task;
        }
    }

    private void OnComplete()
    {
        switch (this.m_state)
        {
            case HandState.Moving:
                currentLevel = targetLevel;
                targetLevel = targetLevel;
                m_task.totalTimeRequired = timePerStation;

                ChangeState(HandState.Returning);

                // After arriving, the hand pauses 0.5 seconds before its first step back, and it
                // also checks the row it arrived at.
                CoroutineUtil.SimpleTimer(0.5f, () =>
                {
                    targetLevel--;
                    TryCollectCustomer(currentLevel);
                    this.m_task.StartTask();
                });

                break;
            case HandState.Returning:
                currentLevel = targetLevel;
                targetLevel = currentLevel - 1;
                TryCollectCustomer(currentLevel);
                // Once the hand passes row 0 it unloads, timed by hook_speed; the task restarts in
                // both branches.
                if (currentLevel < 0)
                {
                    ChangeState(HandState.Unloading);
                    this.m_task.totalTimeRequired = GameBalance.Instance.hook_speed;
                }
                this.m_task.StartTask();

                break;
            case HandState.Unloading:
                currentLevel = -1;
                ChangeState(HandState.Idle);
                if (this.OnUnload != null)
                {
                    this.OnUnload(this);
                }
                break;

        }
    }

    public override void Update(float p_time)
    {
        base.Update(p_time);

        float deltaTime = p_time;
        if(SingletonBehaviour<AbilityManager>.Instance.IsAbilityCurrentlyActive(AbilityEnum.instant_ordering))
        {
            // instant_ordering fixes each frame's step at 0.015 seconds.
            deltaTime = 0.015f;
        }

        this.m_task.Update(deltaTime);
    }

    public void StartGrab(int p_targetLevel = -1)
    {
        // Ignored unless the hand is idle and outside the craze. The state is set directly here,
        // so OnStateChange is not raised for Moving.
        if (this.m_state != HandState.Idle || isCoffeeCraze) return;
        this.m_state = HandState.Moving;
        // The last row is left out while it is locked, and the list must not be empty.
        int stationsMoving = SaveData.CurrentShop.stations.Count
            + (SaveData.CurrentShop.stations[SaveData.CurrentShop.stations.Count - 1].isUnlocked ? 0 : -1);

        // Example: 5 rows with the last one locked gives 4, and 4 × 0.3 = 1.2 seconds is capped at
        // 1.
        this.m_task.totalTimeRequired = Mathf.Min(1f, timePerStation * stationsMoving);
        
        currentLevel = -1;
        // Without a target, the hand goes to the deepest reachable row.
        targetLevel = p_targetLevel >= 0 ? p_targetLevel: stationsMoving - 1;

        this.m_task.StartTask();
    }

    private float timePerStation
    {
        get
        {
            float baseSeconds = 0.3f;
            float speedLevel = ValueConstants.GetMoveSpeed(SaveData.CurrentShop.cashierLevel, StationType.Cashier);
            // Speed is floored at 0.25, so each step takes at most 1.2 seconds; a speed of 1.5
            // gives 0.2 seconds.
            return baseSeconds / Mathf.Max(0.25f, speedLevel);
        }
    }

    private void TryCollectCustomer(int p_level)
    {
        // Indices outside the list, including -1, are skipped.
        if (p_level < 0 || p_level >= SaveData.CurrentShop.stations.Count) return;
        var station = SaveData.CurrentShop.stations[p_level];
        if(station.amountOrderedThisCustomer >= station.coffeeMachineData.finishTaskAmount)
        {
            CollectCustomer(p_level);
        }
    }

    private void CollectCustomer(int p_level)
    {
        // Clearing the amount makes customerServed false for the row, which lets its automated
        // ordering start again.
        SaveData.CurrentShop.stations[p_level].amountOrderedThisCustomer = 0;
        if (this.OnCustomerPickup != null)
        {
            this.OnCustomerPickup(this, p_level);
        }
    }

    private void ChangeState(HandState p_state)
    {
        m_state = p_state;
        if (this.OnStateChange != null)
        {
            this.OnStateChange();
        }
    }
}
