/*
 * Runs one counter row of the current shop: an order task, a make task, a queue of at most four
 * customers, and the row's unlock flow. The row's data is looked up by index in
 * SaveData.CurrentShop.stations on every access, so it follows whichever shop is current and is
 * null when the index is out of range. Charge added by IncreaseCustomerCharge becomes a queued
 * customer once it reaches the coffee machine's per-task amount. Finishing the order task moves
 * one customer's value into the cashier, and finishing the make task moves up to one task's worth
 * from the cashier to the coffee machine. Task durations are copied from the station models at
 * construction and on each level up.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CounterController : BaseController
{
    /// <summary>
    /// Caps both the number of queued customers and the stored charge, which may hold at most four
    /// tasks' worth.
    /// </summary>
    private const int MAX_CUSTOMER_QUEUE = 4;

    private int m_dataIndex;
    private TaskModel m_orderTask = new TaskModel();
    private TaskModel m_makeTask = new TaskModel();
    private Queue<double> m_customerValues = new Queue<double>();
    /// <summary>
    /// Fraction of a second carried between frames for the unlock countdown.
    /// </summary>
    private float m_secondsOverflow = 0f;

    private ShopData m_parentShop;

    public event Action<CounterController> OnCustomerServed;
    public event Action<bool> OnCoffeeMakeComplete;
    public event Action OnCustomerAdded;

    public event Action<double, double> OnCustomerChargeChange;

    public CounterController(int dataIndex, ShopData parentShop)
    {
        this.m_dataIndex = dataIndex;
        // The station at dataIndex must already exist in the current shop because data is read
        // here; tier is the 1-based row position.
        this.data.tier = dataIndex + 1;

        this.m_orderTask.OnComplete += OnOrderComplete;
        this.m_makeTask.OnComplete += OnMakeComplete;
        // A level-up on either station recomputes both task durations.
        this.data.cashierData.OnLevelUp += SetTaskTiming;
        this.data.coffeeMachineData.OnLevelUp += SetTaskTiming;
        m_parentShop = parentShop;

        SetTaskTiming();
    }

    private CounterData m_data
    {
        get
        {
            if (m_dataIndex >= SaveData.CurrentShop.stations.Count || SaveData.CurrentShop.stations.Count <= 0)
            {
                return null;
            }

            return SaveData.CurrentShop.stations[m_dataIndex];
        }
    }

    public TaskModel orderTask
    {
        get
        {
            return this.m_orderTask;
        }
    }

    public TaskModel makeTask
    {
        get
        {
            return this.m_makeTask;
        }
    }

    public CounterData data
    {
        get
        {
            return this.m_data;
        }
    }

    public ShopData parentShop
    {
        get
        {
            return this.m_parentShop;
        }
    }

    public override void Update(float p_time)
    {
        base.Update(p_time);
        float orderDeltaTime = p_time;
        float makeDeltaTime = p_time;

        if (m_data == null) return;

        // Whole seconds gathered in earlier frames are taken out before this frame's time is
        // added, and the remaining fraction carries on.
        int currentSeconds = Mathf.FloorToInt(m_secondsOverflow);
        m_secondsOverflow -= currentSeconds;

        if (m_data.isUnlocking)
        {
            m_data.unlockSecondsRemaining -= currentSeconds;
            if (m_data.unlockSecondsRemaining <= 0)
            {
                TimerFinishUnlock();
            }
        }
        m_secondsOverflow += p_time;

        // The unlock countdown above keeps running during the craze, but ordering, making and
        // queueing stop.
        if (isCoffeeCraze) return;
        if (!data.isUnlocked) return;

        if (SingletonBehaviour<AbilityManager>.Instance.IsAbilityCurrentlyActive(AbilityEnum.ultra_boost))
        {
            // ultra_boost speeds up only the make task, by scaling its delta time.
            makeDeltaTime *= StatController.GetStat(CoffeeStat.ultra_boost_multiplier);
        }
        if(SingletonBehaviour<AbilityManager>.Instance.IsAbilityCurrentlyActive(AbilityEnum.instant_ordering))
        {
            // instant_ordering gives the order task a fixed 0.15 seconds per frame, whatever the
            // real frame time.
            orderDeltaTime = 0.15f;
        }

        this.m_orderTask.Update(orderDeltaTime);
        this.m_makeTask.Update(makeDeltaTime);

        double checkCustomerQueueValue = m_data.coffeeMachineData.finishTaskAmount;

        // At most one customer is queued per frame. Example: with a per-task amount of 10 and a
        // charge of 25, this frame queues 10 and leaves 15, and the next frame queues another 10.
        if (m_data.customerChargeAmount >= checkCustomerQueueValue && m_customerValues.Count < MAX_CUSTOMER_QUEUE)
        {
            m_data.customerChargeAmount -= checkCustomerQueueValue;

            m_customerValues.Enqueue(checkCustomerQueueValue);

            if(OnCustomerAdded != null)
            {
                OnCustomerAdded();
            }

            if(OnCustomerChargeChange != null)
            {
                // The old value is rebuilt as the current charge plus the amount just moved to the
                // queue.
                OnCustomerChargeChange(m_data.customerChargeAmount + checkCustomerQueueValue, m_data.customerChargeAmount);
            }
        }

        // Automation starts a new order only when this row has no order waiting for pickup
        // (amountOrderedThisCustomer is 0) and a customer is queued.
        if (m_data.isAutomated && !m_data.customerServed && m_orderTask.taskState != TaskState.InProgress)
        {
            if (m_customerValues.Count > 0)
            {
                this.m_orderTask.StartTask();
            }
                
        }
    }

    public void IncreaseCustomerCharge(double chargeValue)
    {
        double oldChargeValue = m_data.customerChargeAmount;

        double targetChargeValue = m_data.coffeeMachineData.finishTaskAmount;

        m_data.customerChargeAmount += chargeValue;
        // Charge is clamped to four tasks' worth: with a per-task amount of 10, a charge of 35
        // plus 10 ends at 40.
        m_data.customerChargeAmount = Math.Min(m_data.customerChargeAmount, targetChargeValue * MAX_CUSTOMER_QUEUE);

        if(OnCustomerChargeChange != null)
        {
            OnCustomerChargeChange(oldChargeValue, m_data.customerChargeAmount);
        }
    }

    public bool UnlockStationGems()
    {
        if (!m_data.isUnlocked && !m_data.isUnlocking)
        {
            bool canAfford = SaveData.Instance[ResourceType.moongem] >= m_data.UnlockGemCost;
            // Spend runs only after the balance check passes, and the row unlocks only if Spend
            // reports success.
            if (canAfford && CurrencyManager.Spend(ResourceType.moongem, m_data.UnlockGemCost, "station_unlock"))
            {
                m_data.isUnlocked = true;
                return true;
            }
        }

        return false;
    }

    public bool UnlockStationCash()
    {
        if (!m_data.isUnlocked && !m_data.isUnlocking)
        {
            bool canAfford = SaveData.Instance.currShopCurrency >= m_data.UnlockCashCost;
            if (canAfford)
            {
                SaveData.Instance.currShopCurrency -= m_data.UnlockCashCost;
                m_data.isUnlocked = true;
                return true;
            }
        }

        return false;
    }

    public bool StartUnlockBarrier()
    {
        // A row with no barrier cost succeeds without paying and without starting a timer.
        bool noBarrier = !m_data.hasBarrier;
        if (noBarrier)
        {
            return true;
        }

        bool canAfford = SaveData.Instance.currShopCurrency >= m_data.barrierCost;
        if (canAfford)
        {
            SaveData.Instance.currShopCurrency -= m_data.barrierCost;
            // Paying the barrier starts the timed unlock that Update counts down.
            m_data.unlockSecondsRemaining = m_data.GetTotalUnlockTime();
            m_data.isUnlocking = true;
            return true;
        }

        return false;
    }

    public bool InstantUnlockGems()
    {
        // Applies only while a timed unlock is running with time left.
        if (m_data.isUnlocking && m_data.unlockSecondsRemaining > 0)
        {
            bool canAfford = SaveData.Instance[ResourceType.moongem] >= m_data.GetInstantUnlockGemCost();
            if (canAfford)
            {
                CurrencyManager.Spend(ResourceType.moongem, m_data.GetInstantUnlockGemCost(), "InstantUnlockRow");
                TimerFinishUnlock();  
                return true;
            }
        }
        return false;
    }

    public bool UpgradeOrder()
    {
        // Buys one level; the OnLevelUp subscription made in the constructor refreshes the task
        // durations.
        return m_data.cashierData.Upgrade();
    }

    public bool UpgradeMaker()
    {
        return m_data.coffeeMachineData.Upgrade();
    }

    private bool TryUpgradeStation(BaseModel p_model)
    {
        bool canAfford = SaveData.Instance.currShopCurrency >= p_model.upgradeCost;
        if (canAfford)
        {
            SaveData.Instance.currShopCurrency -= p_model.upgradeCost;
            p_model.level++;
            SetTaskTiming();
            return true;
        }

        return false;
    }

    public bool AssignManager()
    {
        if (!m_data.isAutomated)
        {
            // Both station models report this row flag as their isAutomated, and starting the make
            // task begins the loop that OnMakeComplete keeps going.
            m_data.isAutomated = true;
            this.makeTask.StartTask();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Zeroes the countdown; Update reaches it when the countdown runs out, and InstantUnlockGems
    /// calls it directly.
    /// </summary>
    private void TimerFinishUnlock()
    {
        m_data.isUnlocking = true;
        m_data.unlockSecondsRemaining = 0;
    }

    private void OnOrderComplete()
    {
        // The make task starts even when no customer is queued; OnMakeComplete then moves whatever
        // the cashier holds.
        this.m_makeTask.StartTask();

        if (m_customerValues.Count > 0)
        {
            var newCustomerAmount = m_customerValues.Dequeue();

            m_data.cashierData.containsAmount += newCustomerAmount;
            // This stays above zero until the hand collects the row, and automated ordering is
            // held back until then.
            m_data.amountOrderedThisCustomer += newCustomerAmount;

            var activeTipBoost = StatController.GetStat(CoffeeStat.active_order_tip_percent);
            if(activeTipBoost > 0)
            {
                // Tip example: a customer worth 100 with a stat of 0.1 adds 10 to shop currency.
                SaveData.Instance.currShopCurrency += newCustomerAmount * activeTipBoost;
            }

            if (this.OnCustomerServed != null)
            {
                // After a positive amount is added, customerServed is true, so listeners hear
                // about every dequeued customer with a positive value.
                if (m_data.customerServed)
                {
                    this.OnCustomerServed.Invoke(this);
                }
            }

            
        }
    }

    private void OnMakeComplete()
    {
        // Example: if the cashier holds 30 and a task is worth 50, 30 moves and the cashier drops
        // to 0.
        double transferAmount = Math.Min(m_data.cashierData.containsAmount, m_data.coffeeMachineData.finishTaskAmount);
        m_data.cashierData.containsAmount -= transferAmount;
        m_data.coffeeMachineData.containsAmount += transferAmount;

        if (m_data.isAutomated)
        {
            // When automated, the make task restarts while the cashier still holds anything.
            // Restarting from inside OnComplete works because the task is Complete at that point,
            // not InProgress.
            if (m_data.cashierData.containsAmount > 0)
            {
                this.m_makeTask.StartTask();
            }
        }

        if (OnCoffeeMakeComplete != null)
        {
            // Reports whether anything was moved.
            OnCoffeeMakeComplete(transferAmount > 0);
        }
    }

    /// <summary>
    /// Copies durations; runs again on each level up, but does not follow later stat changes.
    /// </summary>
    private void SetTaskTiming()
    {
        this.m_orderTask.totalTimeRequired = m_data.cashierData.taskTime;
        this.m_makeTask.totalTimeRequired = m_data.coffeeMachineData.taskTime;
    }
}
