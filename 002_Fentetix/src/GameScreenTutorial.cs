/*
 * Runs a first-time tutorial as a chain of coroutine steps, each started through StartStep.
 * SetupTutorial reads saved shop state and records to choose the step to resume at, or none, and
 * hides UI that later steps reveal again. Most steps point a finger at a UI target, poll game
 * state each frame until the player acts, hide the finger, log an analytics event carrying
 * FTESessionTicks, and then start the next step. The chain runs from unlocking the first station,
 * through the manager-unlock loop and the barista, cashier and conveyor upgrades, to unlocking
 * stations two and three. In the one shop it checks, it then continues through the claw, boutique,
 * dresser and captain steps before Step_Complete destroys the object. Shine_Listener toggles
 * highlight tweens on the first counter in parallel, and FTETicks counts seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Coffee.UIEffects;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;
using Kingdom;

/// <summary>
/// Every step reads the cached references set in StartTutorial, so StartTutorial must run before
/// any step is started.
/// </summary>
public class GameScreenTutorial : TutorialBehaviour
{
    #region Variables

    // Cached references
    private GameScreen m_gameScreen;
    /// <summary>
    /// The counter at index 0; it may be null at start, and Shine_Listener polls until it exists.
    /// </summary>
    private CounterView m_counterView;
    /// <summary>
    /// Set from the counter view's controller, then replaced by the tier-1 barrier's controller
    /// when that barrier exists. Its data.isUnlocked and data.isAutomated gate most steps and are
    /// read without null checks.
    /// </summary>
    private CounterController m_counterController;
    /// <summary>
    /// Passed in by StartTutorial; its currState decides when the conveyor prompt ends and when the
    /// player counts as idle.
    /// </summary>
    private ConveyorController m_conveyor;
    /// <summary>
    /// Its rootCG is hidden by SetupTutorial before the station loop and made visible again by
    /// MicroStep_FingerTheStations or at the end of the manager loop.
    /// </summary>
    private ConveyorView m_conveyorView;

    // Tracking flags
    private bool cashierManagerLogged = false;
    /// <summary>
    /// Each flag lets CheckForManagerUnlockLogging send its automation event only once for this
    /// instance, however often it is called.
    /// </summary>
    private bool baristaManagerLogged = false;
    private bool conveyorManagerLogged = false;

    // Cached YieldInstructions
    private YieldInstruction waitForOneSec = new WaitForSeconds(1.0f);
    /// <summary>
    /// Cached so the polling loops reuse one instruction instead of allocating a new wait on every
    /// pass.
    /// </summary>
    private YieldInstruction waitForQuarterSecond = new WaitForSeconds(0.25f);

    /// <summary>
    /// Static, so it is shared by all instances and keeps counting across them; nothing here resets
    /// it. Every analytics event sends it as "ticks".
    /// </summary>
    public static long FTESessionTicks = 0;

    #endregion

    //---------------------------------------------------
    //  Main Start
    //---------------------------------------------------
    #region Main Start

    public void StartTutorial(GameScreen p_gs, ConveyorController p_conveyor, ConveyorView p_conveyorView)
    {
        m_gameScreen = p_gs;
        // Index 0 is the first counter, the only one the shine listener and the barista steps use.
        m_counterView = p_gs.GetCounterViewForIndex(0);

        if (null != m_counterView)
        {
            m_counterController = m_counterView.m_controller;
        }

        // When the tier-1 barrier exists, its controller overrides the one taken from the counter
        // view.
        BarrierView barrier = p_gs.GetBarrierViewForTier(1);
        if (null != barrier)
        {
            m_counterController = barrier.controller;
        }

        m_conveyor = p_conveyor;
        m_conveyorView = p_conveyorView;

        // SetupTutorial has no yield, so its whole body runs now: it hides UI and picks a step. It
        // returns null when the tutorial should not run at all.
        IEnumerator tut = SetupTutorial();
        if (tut != null)
        {
            // The shine listener and tick counter start only when a step was chosen, so a skipped
            // tutorial leaves FTESessionTicks unchanged.
            StartStep(tut);
            StartStep(Shine_Listener());
            StartStep(FTETicks());
        }
    }

    void OnDestroy()
    {
        // Destroying the object, including through Step_Complete, hands cleanup to the base class.
        CleanupAndKill();
    }

    private IEnumerator FTETicks()
    {
        // Unity's overloaded null check turns true once the component is destroyed, which ends the
        // loop.
        while (this != null)
        {
            yield return waitForOneSec; // 1 second
            // WaitForSeconds uses scaled time, so each tick is one second of game time, not
            // wall-clock time.
            FTESessionTicks += 1;
        }
    }

    //Shine listener
    private IEnumerator Shine_Listener()
    {
        // Nothing to highlight when the barista station is already automated at start.
        if (m_counterController.data.isAutomated)
        {
            yield break;
        }
        // The counter view can appear after the tutorial starts, so it is fetched again each frame
        // until it is non-null.
        while (null == m_counterView)
        {
            m_counterView = m_gameScreen.GetCounterViewForIndex(0);
            yield return null;
        }

        // Makes the first pass wait one extra end-of-frame after the normal frame yield; later
        // passes wait one frame only.
        bool firstTimeFrameDelay = false;

        while (!m_counterController.data.isAutomated)
        {
            yield return null;

            if (firstTimeFrameDelay == false)
            {
                firstTimeFrameDelay = true;
                yield return new WaitForEndOfFrame();
            }

            // Idle means neither the order task nor the make task has started.
            bool stationIdle = m_counterController.orderTask.taskState == TaskState.Idle && m_counterController.makeTask.taskState == TaskState.Idle;
            // True only when at least one character is in line and the current customer has not
            // yet been served.
            bool customersAvailable = m_counterView.lineView.NumLineCharacters > 0 && !m_counterView.m_controller.data.customerServed;

            //Cashier stuff
            if (stationIdle && customersAvailable && !m_counterView.CashRegisterShine.FillActive)
            {
                // The FillActive check keeps the tween from being restarted every frame while it
                // is already running.
                m_counterView.CashRegisterShine.EnableFillTween();
                // The character's shine takes the register's uiEffect so the two effects stay in
                // step.
                m_counterView.m_cashierCharacter.FillShine.EnableFillTween(m_counterView.CashRegisterShine.uiEffect); //HACK: Because we're differenting 2 UIEffects that match up, we have to manually pass in something to inherit from like this
            }

            //Barista stuff
            if (stationIdle && customersAvailable && !m_counterView.CoffeeMachineShine.FillActive)
            {
                // Mirrors the cashier branch for the coffee machine and the barista character.
                m_counterView.CoffeeMachineShine.EnableFillTween();
                m_counterView.m_baristaCharacter.FillShine.EnableFillTween(m_counterView.CoffeeMachineShine.uiEffect); //HACK: Because we're differenting 2 UIEffects that match up, we have to manually pass in something to inherit from like this
            }

            //Disabling
            if ((!stationIdle || !customersAvailable) && m_counterView.CashRegisterShine.FillActive)
            {
                // Either condition failing, such as a task starting or the line emptying, turns
                // off a running shine.
                m_counterView.CashRegisterShine.DisableFillTween();
                m_counterView.m_cashierCharacter.FillShine.DisableFillTween();
            }

            if ((!stationIdle || !customersAvailable) && m_counterView.CoffeeMachineShine.FillActive)
            {
                m_counterView.CoffeeMachineShine.DisableFillTween();
                m_counterView.m_baristaCharacter.FillShine.DisableFillTween();
            }
        }

        // Reached once the station is automated; all four tweens are turned off whatever their
        // state.
        yield return null;
        m_counterView.CashRegisterShine.DisableFillTween();
        m_counterView.m_cashierCharacter.FillShine.DisableFillTween();
        m_counterView.CoffeeMachineShine.DisableFillTween();
        m_counterView.m_baristaCharacter.FillShine.DisableFillTween();
    }

    #endregion

    #region SetupTutorial

    /// <summary>
    /// The checks run from the furthest progress back to the earliest. A recorded captain-ability
    /// use or an equipped captain means no tutorial; then come the captain corner, dresser and
    /// boutique; and only after those are shop-state checks made.
    /// </summary>
    private IEnumerator SetupTutorial()
    {
        if (RecordsController.GetRecordInt(CoffeeRecord.CaptainAbilitiesUses) > 0)
        { return null; }
        if (HaveEquippedCaptain())
        { return null; }
        if (HaveEquippedAllFTESlots())
        { return Step_OpenCaptainCorner(); }
        if (HaveCraftedFTEItems())
        { return Step_OpenDresser(); }
        if (RecordsController.GetRecordInt(CoffeeRecord.CrazeEventsPlayed) > 0)
        { return Step_OpenBoutique(); }

        // The claw button and full-header override stay in force until Step_Claw clears the
        // override and shows the button again.
        MainGUI.instance.ClawButton.SetActive(false);
        MainGUI.ShowMenu(MainGUIConfig.FullHeader);

        RootScreen screen = UIScreenManager.Instance.GetScreenComponent<RootScreen>();
        if (screen != null)
        {
            screen.SetOverride(MainGUIConfig.FullHeader);
        }

        // stations[1] is tier 2, so once it is unlocked or unlocking, the tutorial jumps straight
        // to the tier-3 unlock.
        if (SaveData.CurrentShop.stations[1].isUnlocked || SaveData.CurrentShop.stations[1].isUnlocking)
        { return Step_UnlockStation3(); } // No FTE post
        // Tier-2 unlock buttons stay hidden until Step_BaristaToLevel10 shows them again.
        BarrierView barrier = GameScreen.Instance.GetBarrierViewForTier(2);
        if (null != barrier)
        { barrier.fteUnlockButtonGroup.SetActive(false); }

        // These three roots are revealed step by step later: the captain root during the manager
        // loop, the upgrade roots after barista level 10.
        m_gameScreen.lobby.cashierUpgradeRoot.SetActive(false);
        m_gameScreen.lobby.conveyorUpgradeRoot.SetActive(false);
        m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(false);

        // An automated conveyor means all manager unlocks are done, so the loop is skipped.
        if (SaveData.CurrentShop.conveyor.isAutomated)
        { return Step_BaristaToLevel10(); } // No FTE pre

        // The conveyor is hidden and not interactable until the station walkthrough reaches it.
        m_conveyorView.rootCG.alpha = 0.0f;
        m_conveyorView.rootCG.interactable = false;

        // A first counter that is already unlocked skips the first-unlock step.
        if (m_counterController.data.isUnlocked)
        { return Step_OrderLoopWithManagerUnlocks(); }

        return Step_UnlockStation1();
    }

	#endregion

	#region Unlock Steps

	private IEnumerator Step_UnlockStation1()
    {
        BarrierView barrier = GameScreen.Instance.GetBarrierViewForTier(1);
        // Hides the gem unlock button, leaving only the cash cost as the target.
        barrier.fteGemUnlockButtonRoot.SetActive(false);

        // Raises a low balance to 10 and leaves a higher one alone: 3 becomes 10, 25 stays 25.
        if (SaveData.Instance.currShopCurrency < 10)
        {
            SaveData.Instance.currShopCurrency = 10;
        }

        // The marketing unlock view may not exist yet, so it is polled each frame.
        while (m_gameScreen.lobby.marketingManagerUnlockView == null)
        {
            yield return null;
        }
        // The sign stops taking taps while the finger points at the barrier; the block is lifted
        // again after the unlock.
        m_gameScreen.lobby.marketingManagerUnlockView.FTESignCG.blocksRaycasts = false;

        SetPointerTarget(barrier.unlockCostText.rectTransform, new Vector2(0, 30), null);

        // Ends only when the counter is unlocked; there is no timeout.
        while (!m_counterController.data.isUnlocked)
        {
            yield return null;
        }
        HideFinger();

        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_FirstClick, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks}
        });

        // Keeps tier-2 unlock buttons hidden during the manager loop that follows.
        BarrierView barrierTwo = GameScreen.Instance.GetBarrierViewForTier(2);
        if (barrierTwo != null)
        {
            barrierTwo.fteUnlockButtonGroup.SetActive(false);
        }
        yield return waitForOneSec;

        m_gameScreen.lobby.marketingManagerUnlockView.FTESignCG.blocksRaycasts = true;

        // Hands off to the next step; this coroutine ends here.
        StartStep(Step_OrderLoopWithManagerUnlocks());
    }

    /// <summary>
    /// The cashier flag is on the shop, the barista flag on the counter data, and the conveyor flag
    /// on the shop's conveyor; all three must be set.
    /// </summary>
    private bool AllManagerUnlocked()
    {
        return SaveData.CurrentShop.cashierAutomated && m_counterController.data.isAutomated && SaveData.CurrentShop.conveyor.isAutomated;
    }

    private IEnumerator Step_OrderLoopWithManagerUnlocks()
    {
        if (null != m_counterView)
        {
            // Restored to full alpha in Step_BaristaToLevel10.
            m_counterView.customerHealthViewCG.alpha = 0.0f;    // Turn off sample order
        }
        m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(false);
        // The manager outline and the barista upgrade button stay hidden until the loop below or
        // MicroStep_BaristaToLevel5 shows them.
        m_counterView.managerOutlineRoot.SetActive(false);
        m_counterView.BaristaUpgradeButtonCG.alpha = 0.0f;
        m_counterView.BaristaUpgradeButtonCG.blocksRaycasts = false;

        // The first pass walks the stations twice with one-second gaps; later passes walk them
        // once. Click analytics in the walkthrough are sent only on the first pass.
        bool firstLoop = true;

        // Loop order station, cashier, and conveyor until all unlocked
        while (!AllManagerUnlocked())
        {

            // 1) Loop order, cashier, conveyor until playerMoney >= managerCost

            if (firstLoop)
            {
                yield return waitForOneSec;

                yield return StartStep(MicroStep_FingerTheStations(firstLoop));

                yield return waitForOneSec;

                yield return StartStep(MicroStep_FingerTheStations(firstLoop));

                yield return waitForOneSec;
            }
            else
            {
                yield return StartStep(MicroStep_FingerTheStations(firstLoop));
            }

            firstLoop = false;

            // BARISTA LEVEL 5
            if (SaveData.CurrentShop.stations[0].coffeeMachineData.level < 5)
            {
                // Gains at most one level per call, so reaching level 5 takes several passes of
                // the outer loop.
                yield return StartStep(MicroStep_BaristaToLevel5());
            }

            // Checked once a second. The wait ends when the balance reaches the manager cost or
            // when any station that is not yet automated sits idle, so the walkthrough prompts the
            // player again.
            bool playerIdle = false;
            while (!playerIdle && SaveData.Instance.currShopCurrency < GameBalance.Instance.manager_unlock_cost)
            {
                yield return waitForOneSec;

                // Reset each pass, so only the current state counts; any one idle branch ends the
                // wait.
                playerIdle = false;

                if (!playerIdle && !SaveData.CurrentShop.cashierAutomated)
                {
                    // Counts as idle when the marketer task has not started.
                    playerIdle = m_gameScreen.marketerController.task.taskState == TaskState.Idle;
                }

                if (!playerIdle && !m_counterController.data.isAutomated)
                {
                    playerIdle = m_counterController.orderTask.taskState == TaskState.Idle && m_counterController.makeTask.taskState == TaskState.Idle;
                }

                if (!playerIdle && !SaveData.CurrentShop.conveyor.isAutomated)
                {
                    // Any conveyor state other than Moving counts as idle.
                    playerIdle = m_conveyor.currState != ConveyorState.Moving;
                }
            }


            // For example, with a manager cost of 100, a balance of 50 or more sets this.
            bool halfManagerCost = (SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost / 2);

            // 2) Finger greet shiny manager unlock button
            if (SaveData.CurrentShop.cashierAutomated && !m_counterController.data.isAutomated && halfManagerCost)
            {
                m_counterView.managerOutlineRoot.gameObject.SetActive(true);
            }
            else if (SaveData.CurrentShop.cashierAutomated && m_counterController.data.isAutomated && !SaveData.CurrentShop.conveyor.isAutomated && halfManagerCost)
            {
                m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(true);
            }

            // Picks up managers automated during the waits above, so their events are sent without
            // delay.
            CheckForManagerUnlockLogging();

            // 3) Loop unlocking managers while playerMoney > managerCost
            while (!AllManagerUnlocked() && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
            {
                // Managers are unlocked in a fixed order: cashier, then barista, then conveyor,
                // while the balance still covers the cost.
                if (!SaveData.CurrentShop.cashierAutomated)
                {
                    yield return StartStep(MicroStep_CashierManagerUnlock());
                }
                else if (!m_counterController.data.isAutomated)
                {
                    yield return StartStep(MicroStep_StationManagerUnlock());
                }
                else if (!SaveData.CurrentShop.conveyor.isAutomated)
                {
                    yield return StartStep(MicroStep_CaptainManagerUnlock());
                }

                // One frame passes before logging, so a just-set automation flag is seen.
                yield return null;
                CheckForManagerUnlockLogging();
            }

            // Pauses before the next pass whether or not a manager was unlocked.
            yield return waitForOneSec;
        }

        // Do a final check for logging. This should mean all Unlock logs go out at the end
        CheckForManagerUnlockLogging();

        // Reset Env
        m_conveyorView.rootCG.alpha = 1.0f;
        m_conveyorView.rootCG.interactable = true;

        // Runs only after all three managers are automated.
        StartStep(Step_BaristaToLevel10());
    }

    /// <summary>
    /// Each branch fires once, when its flag first turns true. It sends the event with ticks and
    /// total money earned and hides that manager's unlock UI. The conveyor manager's unlock UI is
    /// captainUnlockRoot.
    /// </summary>
    private void CheckForManagerUnlockLogging()
    {
        if (!cashierManagerLogged && SaveData.CurrentShop.cashierAutomated)
        {
            cashierManagerLogged = true;
            Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_AutomateCashier, new Dictionary<string, object>
            {
                {"ticks", FTESessionTicks},
                {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
            });

            m_gameScreen.lobby.cashierManagerUnlockRoot.gameObject.SetActive(false);
        }

        if (!baristaManagerLogged && m_counterController.data.isAutomated)
        {
            baristaManagerLogged = true;
            Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_AutomateBarista, new Dictionary<string, object>
            {
                {"ticks", FTESessionTicks},
                {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
            });

            m_counterView.managerOutlineRoot.gameObject.SetActive(false);
        }

        if (!conveyorManagerLogged && SaveData.CurrentShop.conveyor.isAutomated)
        {
            conveyorManagerLogged = true;
            Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_AutomateConveyor, new Dictionary<string, object>
            {
                {"ticks", FTESessionTicks},
                {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
            });

            m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Microloop Steps

    /// <summary>
    /// Walks the player through the stations in order. The marketer step runs only while the
    /// cashier is not automated and the line is empty, the barista step only while the barista is
    /// not automated, and the conveyor step every time.
    /// </summary>
    private IEnumerator MicroStep_FingerTheStations(bool firstLoop)
    {
        // Pause manager / order station
        if (!SaveData.CurrentShop.cashierAutomated && m_counterView.lineView.NumLineCharacters < 1)
        {
            while (m_gameScreen.lobby.marketingManagerUnlockView == null)
            {
                yield return null;
            }
            // The sign's shine is turned on here and this method never turns it off.
            m_gameScreen.lobby.marketingManagerUnlockView.SignShine.EnableFillTween();

            SetPointerTarget(m_gameScreen.lobby.marketingManagerUnlockView.FTESignRoot.transform, new Vector2(0,20), 10);

            // Ends when the marketer task starts or the cashier becomes automated.
            while (!SaveData.CurrentShop.cashierAutomated && m_gameScreen.marketerController.task.taskState == TaskState.Idle)
            {
                yield return null;
            }
            HideFinger();

            if (firstLoop)
            {
                Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_MarketingClick, new Dictionary<string, object>
                {
                    {"ticks", FTESessionTicks}
                });
            }

            // Then waits for that task to finish before moving to the barista.
            while (!SaveData.CurrentShop.cashierAutomated && m_gameScreen.marketerController.task.taskState == TaskState.InProgress)
            {
                yield return null;
            }
        }

        if (!m_counterController.data.isAutomated)
        {
            // Pause manager / order station
            while (!m_counterController.data.isAutomated && ((m_counterView.lineView.NumLineCharacters < 1) || m_counterView.m_controller.data.customerServed))
            {
                yield return null;
            }

            SetPointerTarget(m_counterView.coffeeView.transform, new Vector2(-20,80), 10);

            // Ends as soon as either task leaves Idle, or on automation.
            while (!m_counterController.data.isAutomated && m_counterController.orderTask.taskState == TaskState.Idle && m_counterController.makeTask.taskState == TaskState.Idle)
            {
                yield return null;
            }
            HideFinger();

            if (firstLoop)
            {
                Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_BaristaClick, new Dictionary<string, object>
                {
                    {"ticks", FTESessionTicks}
                });
            }

            // The order-task check depends on the barista not being automated, but the make-task
            // check does not, so a running make task holds this wait either way.
            while ((!m_counterController.data.isAutomated && m_counterController.orderTask.taskState == TaskState.InProgress) || m_counterController.makeTask.taskState == TaskState.InProgress)
            {
                yield return null;
            }
        }

        // Reset Env
        m_conveyorView.rootCG.alpha = 1.0f;
        m_conveyorView.rootCG.interactable = true;

        // Conveyor
        SetPointerTarget(m_conveyorView.transform, new Vector2(-20,0), 8);

        // The finger hides once the player starts the conveyor.
        while (m_conveyor.currState == ConveyorState.Idle)
        {
            // Polled each frame; if the conveyor is already out of Idle, this wait passes on its
            // first check.
            yield return null;
        }
        HideFinger();

        // Only the first walkthrough of the first pass of the manager loop sends this event.
        if (firstLoop)
        {
            Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_ConveyorClick, new Dictionary<string, object>
            {
                {"ticks", FTESessionTicks}
            });
        }
    }

    private IEnumerator MicroStep_BaristaToLevel5()
    {
        // Only at level 1 is there a four-second scaled-time pause before the prompt.
        if (SaveData.CurrentShop.stations[0].coffeeMachineData.level == 1)
        {
            yield return new WaitForSeconds(4);
        }

        m_counterView.BaristaUpgradeButtonCG.alpha = 1.0f;
        m_counterView.BaristaUpgradeButtonCG.blocksRaycasts = true;

        int lastLevel = 0;

        // The finger appears only when the level is below 5 and the upgrade is affordable;
        // otherwise the method just logs and returns, and the outer loop calls it again next pass.
        if (SaveData.CurrentShop.stations[0].coffeeMachineData.level < 5 && SaveData.Instance.currShopCurrency >= SaveData.CurrentShop.stations[0].coffeeMachineData.upgradeCost)
        {
            SetPointerTarget(m_counterView.upgradePip.transform, new Vector2(0,20), 14);

            lastLevel = SaveData.CurrentShop.stations[0].coffeeMachineData.level;
            // Waits for any level change with no money check, so the finger stays until an upgrade
            // happens. For example, level 3 with cost 50 and balance 60 leads to level 4 and a log
            // of level 4.
            while (SaveData.CurrentShop.stations[0].coffeeMachineData.level == lastLevel)
            {
                yield return null;
            }
            HideFinger();
        }

        // Sent on every call, including calls where no upgrade was made.
        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_UpgradeBarista, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"level", SaveData.CurrentShop.stations[0].coffeeMachineData.level},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });
    }

    #endregion

    #region Unlock Steps

    private IEnumerator MicroStep_CashierManagerUnlock()
    {
        // Does nothing but the final restore or hide when the cashier is already automated or the
        // balance is short.
        if (!SaveData.CurrentShop.cashierAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
        {
            // Swaps the sign for the manager outline while the finger points at the unlock.
            m_gameScreen.lobby.marketingManagerUnlockView.FTESignRoot.SetActive(false);
            m_gameScreen.lobby.marketingManagerUnlockView.ManagerUnlockOutline.SetActive(true);

            SetPointerTarget(m_gameScreen.lobby.cashierManagerUnlockRoot, 10);

            // Ends on automation or when the balance drops below the cost, for example money spent
            // elsewhere.
            while (!SaveData.CurrentShop.cashierAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
            {
                yield return null;
            }
            HideFinger();
        }

        if (SaveData.CurrentShop.cashierAutomated)
        {
            m_gameScreen.lobby.cashierManagerUnlockRoot.gameObject.SetActive(false);
        }
        else
        {
            // Restores the sign and removes the outline when the unlock did not happen.
            m_gameScreen.lobby.marketingManagerUnlockView.FTESignRoot.SetActive(true);
            m_gameScreen.lobby.marketingManagerUnlockView.ManagerUnlockOutline.SetActive(false);
        }
    }

    private IEnumerator MicroStep_StationManagerUnlock()
    {
        // Shown before the affordability check and hidden only on automation, so it stays visible
        // if the player did not buy.
        m_counterView.managerOutlineRoot.gameObject.SetActive(true);

        if (!m_counterController.data.isAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
        {
            SetPointerTarget(m_counterView.managerOutlineRoot.transform, 10);

            while (!m_counterController.data.isAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
            {
                yield return null;
            }
            HideFinger();
        }

        if (m_counterController.data.isAutomated)
        {
            m_counterView.managerOutlineRoot.gameObject.SetActive(false);
        }
    }

    private IEnumerator MicroStep_CaptainManagerUnlock()
    {
        // The captain unlock root is the control watched here, and success is judged by conveyor
        // automation.
        m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(true);

        if (!SaveData.CurrentShop.conveyor.isAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
        {
            SetPointerTarget(m_gameScreen.lobby.captainUnlockRoot, 10);

            // Same exit rule as the cashier case: automation, or the balance falling below the
            // cost.
            while (!SaveData.CurrentShop.conveyor.isAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
            {
                yield return null;
            }
            HideFinger();
        }

        if (SaveData.CurrentShop.conveyor.isAutomated)
        {
            m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Post Loop Steps

    private IEnumerator Step_BaristaToLevel10()
    {
        // Restores the sample order and upgrade button hidden by the manager loop.
        m_counterView.customerHealthViewCG.alpha = 1.0f;
        m_counterView.BaristaUpgradeButtonCG.alpha = 1.0f;
        m_counterView.BaristaUpgradeButtonCG.blocksRaycasts = true;

        int lastLevel;

        // Each pass waits until the upgrade is affordable, points, and waits for one level gain.
        // It then allows up to 10 seconds before prompting again, or stops at level 10.
        while (SaveData.CurrentShop.stations[0].coffeeMachineData.level < 10)
        {
            // upgradeCost is read fresh each frame, so a cost that rises with level is followed.
            while (SaveData.Instance.currShopCurrency < SaveData.CurrentShop.stations[0].coffeeMachineData.upgradeCost)
            {
                yield return null;
            }

            SetPointerTarget(m_counterView.upgradePip.transform, new Vector2(0,20), 12);

            lastLevel = SaveData.CurrentShop.stations[0].coffeeMachineData.level;
            // No money check here: the finger stays until the level changes.
            while (SaveData.CurrentShop.stations[0].coffeeMachineData.level == lastLevel)
            {
                yield return null;
            }
            HideFinger();

            float timeCounter = 0.0f;
            while (timeCounter < 10.0f && SaveData.CurrentShop.stations[0].coffeeMachineData.level < 10)
            {
                // Unscaled time, so the 10-second gap does not change with the time scale.
                timeCounter += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_UpgradeBaristaTo10, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"level", SaveData.CurrentShop.stations[0].coffeeMachineData.level},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });
        // Reveals the upgrade roots and the tier-2 unlock buttons that SetupTutorial hid.
        m_gameScreen.lobby.cashierUpgradeRoot.SetActive(true);
        m_gameScreen.lobby.conveyorUpgradeRoot.SetActive(true);
        BarrierView barrier = GameScreen.Instance.GetBarrierViewForTier(2);
        if (barrier != null)
        {
            barrier.fteUnlockButtonGroup.SetActive(true);
        }

        StartStep(Step_CashierLevelUp());
    }

    private IEnumerator Step_CashierLevelUp()
    {
        // Already shown by Step_BaristaToLevel10; set again here for this step's own needs.
        m_gameScreen.lobby.cashierUpgradeRoot.SetActive(true);

        while (SaveData.CurrentShop.cashierLevel < 2)
        {
            // Recomputed on each pass because the cost depends on the current cashier level.
            double cashierCost = ValueConstants.GetValue(1, SaveData.CurrentShop.cashierLevel, StationType.Cashier, StatType.Upgrade);

            while (SaveData.Instance.currShopCurrency < cashierCost)
            {
                yield return null;
            }

            SetPointerTarget(m_gameScreen.lobby.cashierUpgradeRoot.transform, new Vector2(0,20), 16);

            int lastLevel = SaveData.CurrentShop.cashierLevel;
            // Ends on a level change or when the balance drops below the cost; in the latter case
            // the outer loop waits for money and points again.
            while (SaveData.CurrentShop.cashierLevel == lastLevel && SaveData.Instance.currShopCurrency >= cashierCost)
            {
                yield return null;
            }
            HideFinger();
        }

        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_UpgradeCashier, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"level", SaveData.CurrentShop.cashierLevel},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        StartStep(Step_ConveyorLevelUp());
    }

    private IEnumerator Step_ConveyorLevelUp()
    {
        m_gameScreen.lobby.conveyorUpgradeRoot.SetActive(true);

        // Repeats until the conveyor reaches level 2, with the same wait-point-wait pattern as the
        // cashier step.
        while (SaveData.CurrentShop.conveyor.level < 2)
        {
            while (SaveData.Instance.currShopCurrency < SaveData.CurrentShop.conveyor.upgradeCost)
            {
                yield return null;
            }

            // Uses the rotated pointer variant with its own offset.
            SetPointerTargetWithRotation(m_gameScreen.lobby.conveyorUpgradeRoot.transform, new Vector2(10,-40), 200, 16);

            int lastLevel = SaveData.CurrentShop.conveyor.level;
            // Cost is read live each frame, so spending elsewhere ends the wait and the loop
            // starts over.
            while (SaveData.CurrentShop.conveyor.level == lastLevel && SaveData.Instance.currShopCurrency >= SaveData.CurrentShop.conveyor.upgradeCost)
            {
                yield return null;
            }
            HideFinger();
        }

        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_UpgradeConveyor, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"level", SaveData.CurrentShop.conveyor.level},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        StartStep(Step_UnlockStation2());
    }

    private IEnumerator Step_UnlockStation2()
    {
        HideFinger();
        int targetTier = 2;
        // Stations are stored by tier minus one, so tier 2 is stations[1].
        CounterData station = SaveData.CurrentShop.stations[targetTier - 1];

        // Unlocking counts as done, so the step moves on without waiting for the unlock to finish.
        while (!station.isUnlocked && !station.isUnlocking)
        {
            BarrierView barrier = GameScreen.Instance.GetBarrierViewForTier(targetTier);
            // The barrier view may not exist yet; it is fetched again each frame until found.
            while (barrier == null)
            {
                barrier = GameScreen.Instance.GetBarrierViewForTier(targetTier);
                yield return null;
            }

            barrier.fteUnlockButtonGroup.SetActive(true);

            // Waits until the unlock cost is affordable or the unlock has started some other way.
            while (!station.isUnlocking && !station.isUnlocked && SaveData.Instance.currShopCurrency < station.UnlockCashCost)
            {
                yield return null;
            }


            SetPointerTarget(barrier.unlockCostText.transform, new Vector2(0,20), 20);

            // The finger stays until the unlock starts or the balance falls below the cost; the
            // outer loop then repeats.
            while (!station.isUnlocking && !station.isUnlocked && SaveData.Instance.currShopCurrency >= station.UnlockCashCost)
            {
                yield return null;
            }
            HideFinger();
        }

        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_UnlockStationTwo, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        StartStep(Step_UnlockStation3());
    }

    private IEnumerator Step_UnlockStation3()
    {
        HideFinger();
        int targetTier = 3;
        // Same flow as tier 2, using stations[2].
        CounterData station = SaveData.CurrentShop.stations[targetTier - 1];

        while (!station.isUnlocked && !station.isUnlocking)
        {
            BarrierView barrier = GameScreen.Instance.GetBarrierViewForTier(targetTier);
            while (barrier == null)
            {
                barrier = GameScreen.Instance.GetBarrierViewForTier(targetTier);
                yield return null;
            }

            barrier.fteUnlockButtonGroup.SetActive(true);

            while (!station.isUnlocking && !station.isUnlocked && SaveData.Instance.currShopCurrency < station.UnlockCashCost)
            {
                yield return null;
            }


            SetPointerTarget(barrier.unlockCostText.transform, new Vector2(0,20), null);

            while (!station.isUnlocking && !station.isUnlocked && SaveData.Instance.currShopCurrency >= station.UnlockCashCost)
            {
                yield return null;
            }
            HideFinger();
        }

        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_UnlockStationThree, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        // From here on, steps check the shop ID and send any other shop to Step_Complete.
        StartStep(Step_Claw());
    }

    private IEnumerator Step_Claw()
    {
        HideFinger();
        // Only the shop with this ID continues; every other shop ends the tutorial here.
        if (SaveData.CurrentShop.ShopID != "youngstown")
        {
            StartStep(Step_Complete());
            yield break;
        }

        RootScreen screen = UIScreenManager.Instance.GetScreenComponent<RootScreen>();
        if (screen != null)
        {
            // Drops the full-header override set in SetupTutorial and shows the claw button again.
            screen.ClearOverride();
        }
        MainGUI.instance.ClawButton.SetActive(true);

        SetPointerTargetWithRotation(MainGUI.instance.ClawButton.transform, new Vector2(10, -17), 200, 16);

        // When a craze was already played, no token is granted and there is no wait, so the finger
        // is hidden in the same frame it was shown.
        if (RecordsController.GetRecordInt(CoffeeRecord.CrazeEventsPlayed) < 1)
        {
            // Grants one token only when the player holds none.
            if ((int)SaveData.Instance[ResourceType.silvermoontoken] < 1)
            {
                CurrencyManager.Earn(ResourceType.silvermoontoken, 1, "FTE"); // eh, it's FTE only
            }
            // Look at the claw. Wait for claw dialog to be open.
            while (!CrazeManager.Instance.IsCrazeEventActive())
            {
                // Ends once a craze event is running, which is how activation is detected.
                yield return null;
            }
            Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_ActivateCraze, new Dictionary<string, object>
            {
                {"ticks", FTESessionTicks},
                {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
            });
        }
        HideFinger();

        StartStep(Step_OpenBoutique());
    }

    private IEnumerator Step_OpenBoutique()
    {
        HideFinger();
        if (SaveData.CurrentShop.ShopID != "youngstown")
        {
            StartStep(Step_Complete());
            yield break;
        }
        // Waits for any craze to end and the bottom menu to show before pointing at the boutique.
        while (CrazeManager.Instance.IsCrazeEventActive())
        {
            yield return null;
        }
        while (!MainGUI.instance.BottomMenu.activeSelf)
        {
            yield return null;
        }
        yield return waitForOneSec;

        SetPointerTarget(MainGUI.instance.BoutiqueRoot.transform, new Vector2(0, 25), null);

        // Detects that the boutique was opened by its screen component appearing.
        while (UIScreenManager.Instance.GetScreenComponent<BoutiqueScreen>() == null)
        {
            yield return null;
        }
        HideFinger();
        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_OpenBoutique, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        StartStep(Step_OpenDresser());
    }

    private IEnumerator Step_OpenDresser()
    {
        HideFinger();
        if (SaveData.CurrentShop.ShopID != "youngstown")
        {
            StartStep(Step_Complete());
            yield break;
        }
        // Nothing happens until the FTE items are crafted, since that is the condition
        // SetupTutorial uses to resume here.
        while (!HaveCraftedFTEItems())
        {
            yield return null;
        }
        while (CrazeManager.Instance.IsCrazeEventActive())
        {
            yield return null;
        }
        while (!MainGUI.instance.BottomMenu.activeSelf)
        {
            yield return null;
        }

        SetPointerTarget(MainGUI.instance.DresserRoot.transform, new Vector2(0, 25), null);

        while (UIScreenManager.Instance.GetScreenComponent<DresserScreen>() == null)
        {
            yield return null;
        }
        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_OpenDresser, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        // The finger stays up until every FTE slot is equipped, even after the dresser opens.
        while (!HaveEquippedAllFTESlots())
        {
            yield return null;
        }
        HideFinger();

        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_EquipFTEItems, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        // A 30-second scaled-time pause before the captain corner prompt.
        yield return new WaitForSeconds(30);

        StartStep(Step_OpenCaptainCorner());
    }

    private IEnumerator Step_OpenCaptainCorner()
    {
        // Unlike the steps before it, this step does not hide the finger at start.
        if (SaveData.CurrentShop.ShopID != "youngstown")
        {
            StartStep(Step_Complete());
            yield break;
        }
        while (CrazeManager.Instance.IsCrazeEventActive())
        {
            yield return null;
        }
        while (!MainGUI.instance.BottomMenu.activeSelf)
        {
            yield return null;
        }

        // When a captain is already equipped, pointing and the open event are skipped and only the
        // equip event is sent.
        if (!HaveEquippedCaptain())
        {
            SetPointerTarget(MainGUI.instance.CaptainRoot.transform, new Vector2(0, 25), null);

            // Detects the captain corner opening by its screen component appearing.
            while (UIScreenManager.Instance.GetScreenComponent<CaptainsCornerScreen>() == null)
            {
                yield return null;
            }
            Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_OpenCaptainCorner, new Dictionary<string, object>
            {
                {"ticks", FTESessionTicks},
                {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
            });

            while (!HaveEquippedCaptain())
            {
                yield return null;
            }
            HideFinger();
        }

        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_EquipCaptain, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        StartStep(Step_Complete());
    }

    /// <summary>
    /// Follows the same shop check as the other late steps.
    /// </summary>
    private IEnumerator Step_ActivateCaptainAbility()
    {
        HideFinger();
        if (SaveData.CurrentShop.ShopID != "youngstown")
        {
            StartStep(Step_Complete());
            yield break;
        }
        // The pointer is set and hidden in the same frame, with no wait between.
        SetPointerTarget(m_gameScreen.lobby.abilityView.transform, new Vector2(0, 20), null);
        HideFinger();
        Analytics.LogEvent(CoffeeAnalyticsEvent.FTE_CaptainAbility, new Dictionary<string, object>
        {
            {"ticks", FTESessionTicks},
            {"total_currency", RecordsController.GetRecord(CoffeeRecord.TotalMoneyEarned)}
        });

        StartStep(Step_Complete());
    }

    private IEnumerator Step_Complete()
    {
        // Unity's overloaded null check; Destroy takes effect at the end of the frame and runs
        // OnDestroy, which cleans up and ends the coroutines on this object.
        if (this.gameObject != null)
        {
            GameObject.Destroy(this.gameObject);
        }
        yield break;
    }

    #endregion
}
