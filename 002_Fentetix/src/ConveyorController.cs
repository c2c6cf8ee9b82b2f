/*
 * Runs a conveyor as a state machine: it travels down the shop's stations, loads amounts from each
 * station's coffee machine, returns to the top and unloads. Every phase is one timed TaskModel.
 * When that task completes, OnTaskComplete picks the next phase from currState. The task advances
 * only through Update, which does nothing during coffee craze. Loaded amounts go both to the
 * controller's store and to the shared ConveyorData.containsAmount. Unloading raises
 * OnUnloadFinishWithCurrency, and an automated conveyor then starts again at once.
 */
using System;
using UnityEngine;

public class ConveyorController : BaseController
{
	#region Fields
	private ConveyorState _currState;

	private ConveyorData m_data;

    /// <summary>
    /// One task is reused for every phase; OnComplete is wired once in the constructor, so each
    /// StartTask call ends in OnTaskComplete.
    /// </summary>
    private TaskModel m_currentTask = new TaskModel();

    /// <summary>
    /// -1 means above the first station; targetLevel stays -1 while returning to the top.
    /// </summary>
    public int currLevel = -1;
    public int targetLevel = -1;


    /// <summary>
    /// +1 walks toward higher station indices and -1 walks back.
    /// </summary>
    private int m_moveDirection = 0;

	/// <summary>
	/// Amount reserved at the current station while Loading; it is deposited and cleared when
	/// loading ends.
	/// </summary>
	private double amountToStore;
	private double _amountMoneyStored;

    #endregion

    #region Constructor
    /// <summary>
    /// Constructor for ConveyorController
    /// <para></para>
    /// </summary>
    /// <param name="p_data">The ConveyorData to use</param>
    public ConveyorController(ConveyorData p_data)
    {
        m_data = p_data;
        m_currentTask.OnComplete += OnTaskComplete;
    }

    #endregion

    #region Properties

    public ConveyorState currState {
		get {
			return _currState;
		}
		// Raises OnStateChange on every assignment, even when the value is unchanged.
		private set
		{
            _currState = value;
            if (OnStateChange != null)
            {
                OnStateChange();
            }
        }
	}

    public event Action OnStateChange;

    public event Action<double> OnUnloadFinishWithCurrency;

    public ConveyorData data {
		get {
			return m_data;
		}
	}

    public TaskModel currentTask {
        get {
            return m_currentTask;
        }
    }

	public double amountMoneyStored {
		get {
			return _amountMoneyStored;
		}
	}

	/// <summary>
	/// Example: Loading 20 gives 20, Unloading with 50 stored gives -50, and any other state gives
	/// 0.
	/// </summary>
	public double processingAmount {
		get {
			if (currState == ConveyorState.Loading || currState == ConveyorState.Unloading)
            {
				return currState == ConveyorState.Loading ? amountToStore : -amountMoneyStored;
			}

            return 0;
		}
	}
    #endregion

    #region Methods

    //SPAWN BABY, SPAWN
    public void StartConveyor()
    {
        // Acts only from Idle, so a call while busy does nothing; it restarts above station 0 and
        // heads for index 0.
        if (currState == ConveyorState.Idle)
        {
            currLevel = -1;
            m_moveDirection = 1;
            MoveToNextStation();
        }
    }

    public override void Update(float p_time)
    {
        base.Update(p_time);
        if (isCoffeeCraze)
            return;

        float updateTime = p_time;
        // Ultra boost scales elapsed time: 0.5s with a multiplier of 2 advances the task by 1s.
        if (SingletonBehaviour<AbilityManager>.Instance.IsAbilityCurrentlyActive(AbilityEnum.ultra_boost))
        {
            updateTime *= StatController.GetStat(CoffeeStat.ultra_boost_multiplier);
        }

        m_currentTask.Update(updateTime);
    }

    public void OnTaskComplete()
    {
		CounterData counter = null;
		switch (currState)
		{
			case ConveyorState.Moving:
                // Guards against stepping past the station list by turning back instead.
                if(SaveData.CurrentShop.stations.Count <= currLevel)
                {
                    m_moveDirection = -1;
                    MoveToNextTarget();
                    break;
                }

				currLevel += m_moveDirection;
				counter = SaveData.CurrentShop.stations[currLevel];
				// Takes the smaller of the remaining capacity and the machine's free amount. For
				// example, with finishTaskAmount 100, 70 stored, and a machine holding 50 with 0
				// processing, it takes 30.
				double availableAmount = counter.coffeeMachineData.containsAmount - counter.coffeeMachineData.ProcessingAmount;
				double taskAmount = Math.Min(data.finishTaskAmount - amountMoneyStored, availableAmount);
                
				if(taskAmount > 0)
				{
					counter.coffeeMachineData.ProcessingAmount = taskAmount;
					amountToStore = taskAmount;

					counter.coffeeMachineData.containsAmount -= taskAmount;

					// Loading time is amount / fillRate, so 30 at a fillRate of 10 takes 3s.
					float taskTime = (float)(taskAmount / data.fillRate);

					m_currentTask.totalTimeRequired = taskTime;

					currState = ConveyorState.Loading;

					m_currentTask.StartTask();
				}
				else
                {
                    // Nothing to take here, so it either keeps moving or returns.
                    MoveToNextTarget();
                }

				break;
			case ConveyorState.Loading:

				// Credits the load, releases the station's processing reservation, and only then
				// chooses the next move.
				DepositMoney(amountToStore);

				counter = SaveData.CurrentShop.stations[currLevel];
				counter.coffeeMachineData.ProcessingAmount -= amountToStore;
				amountToStore = 0;


                MoveToNextTarget();
				break;
			case ConveyorState.Returning:
				double unloadAmount = amountMoneyStored;
				// Unload time is proportional to the stored amount: 100 at a fillRate of 20 takes
				// 5s.
				float unloadTime = (float)(unloadAmount / m_data.fillRate);

				currState = ConveyorState.Unloading;
				m_currentTask.totalTimeRequired = unloadTime;

				m_currentTask.StartTask();
				break;
            case ConveyorState.Unloading:

                // Withdraws everything stored and hands the actual amount to listeners.
                double currencyFound = WithdrawMoney(amountMoneyStored);
                if (OnUnloadFinishWithCurrency != null)
                {
                    OnUnloadFinishWithCurrency(currencyFound);
                }

                if (m_data.isAutomated)
                {
                    // Idle must be set first because StartConveyor only acts from Idle.
                    currState = ConveyorState.Idle;
                    StartConveyor();
                } else
                {
                    currState = ConveyorState.Idle;
                }
                

				break;
		}
	}

	/// <summary>
	/// Keeps the controller store and data.containsAmount in step.
	/// </summary>
	public void DepositMoney(double amt)
	{

		_amountMoneyStored += amt;
		m_data.containsAmount += amt;
	}

	public double WithdrawMoney(double amt)
	{
		// Capped at what is stored: asking for 80 with 50 stored returns 50.
		double returnAmount = Math.Min(amt, _amountMoneyStored);

		_amountMoneyStored -= returnAmount;
		m_data.containsAmount -= returnAmount;

		return returnAmount;
	}

    #endregion

    #region Helper Methods
    private void MoveToNextTarget()
    {
        // The end of the list or a locked next station counts as last and flips the direction to
        // -1.
        bool isLastStation = (currLevel == SaveData.CurrentShop.stations.Count - 1)
            || !SaveData.CurrentShop.stations[currLevel + 1].isUnlocked; // don't return if not unlocked
        bool satisfyMoneyAmount = amountMoneyStored >= data.finishTaskAmount; // basically return if full
        if (isLastStation)
        {
            m_moveDirection = -1;
        }

        // True only after turning back and reaching index 0.
        bool isFirstStation = currLevel == 0 && m_moveDirection == -1;

        if (satisfyMoneyAmount || isFirstStation)
        {
            ReturnToTop();
        } else
        {
            MoveToNextStation(m_moveDirection);
        }
    }

    private void MoveToNextStation(int direction = 1)
    {
        currState = ConveyorState.Moving;
        targetLevel = currLevel + direction;

        m_currentTask.totalTimeRequired = m_data.timeBetweenStations;
        m_currentTask.StartTask();
    }

    private void ReturnToTop()
    {
        currState = ConveyorState.Returning;
        targetLevel = -1;

        m_moveDirection = -1;

        // Return time scales with depth: at level 2 with 1.5s between stations it takes 4.5s.
        m_currentTask.totalTimeRequired = (currLevel + 1) * m_data.timeBetweenStations;
        m_currentTask.StartTask();
    }
    #endregion
}
