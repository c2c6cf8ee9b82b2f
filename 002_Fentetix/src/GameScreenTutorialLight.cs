/*
 * Runs a first-time guided sequence on the game screen. It hides upgrade and unlock UI, then
 * points a finger at each station in turn and polls saved-shop state until the cashier, the first
 * counter and the conveyor are all automated. After that it restores the hidden UI and destroys
 * itself. StartTutorial caches the views, and SetupTutorial picks the entry step or returns null
 * when nothing is left to teach. Steps run as coroutines through the base class's StartStep and
 * chain by starting the next one, while Shine_Listener runs alongside them to highlight the idle
 * counter.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameScreenTutorialLight : TutorialBehaviour
{
	private GameScreen m_gameScreen;
	private CounterView m_counterView;
	private CounterController m_counterController;
	private ConveyorController m_conveyor;
	private ConveyorView m_conveyorView;

	/// <summary>
	/// One WaitForSeconds instance is cached here and reused by every one-second wait, so no new
	/// object is made per yield.
	/// </summary>
	YieldInstruction waitForOneSec = new WaitForSeconds(1.0f);


	/// <summary>
	/// m_counterController is first taken from counter view 0, then replaced by the tier-1
	/// barrier's controller whenever that barrier exists, so the barrier's controller wins when
	/// both are found.
	/// </summary>
	public void StartTutorial(GameScreen p_gs, ConveyorController p_conveyor, ConveyorView p_conveyorView)
	{
		m_gameScreen = p_gs;
		m_counterView = p_gs.GetCounterViewForIndex(0);
		if(null != m_counterView) 
		{
			m_counterController = m_counterView.m_controller;
		}
		
		BarrierView barrierView = p_gs.GetBarrierViewForTier(1);
		if(null != barrierView)
		{
			m_counterController = barrierView.controller;
		}
		
		// The conveyor fields are assigned before SetupTutorial is called because that call
		// already reads m_conveyorView.
		m_conveyor = p_conveyor;
		m_conveyorView      = p_conveyorView;

		// SetupTutorial is an ordinary method, not an iterator, so this call runs its hiding logic
		// at once and returns either the first step's enumerator or null.
		var setupTutorial = SetupTutorial();
		// Null means all three managers are already automated; in that case neither the steps nor
		// Shine_Listener start, and the object is left in place.
		if(null != setupTutorial)
		{
			StartStep(setupTutorial);
			StartStep(Shine_Listener());
		}
	}

	/// <summary>
	/// Stops every coroutine recorded by StartStep when this object is destroyed, which includes
	/// the destroy done by Step_Complete.
	/// </summary>
	private void OnDestroy()
	{
		CleanupAndKill();
	}

	/// <summary>
	/// Hides the tier-2 unlock buttons, the lobby upgrade roots and the captain unlock, and makes
	/// the conveyor invisible and non-interactive, then chooses the entry step. An already-unlocked
	/// counter goes straight to the manager loop; otherwise the player first unlocks station 1. It
	/// returns null, with nothing hidden, when all three automation flags are set.
	/// </summary>
	private System.Collections.IEnumerator SetupTutorial()
	{
		// Skip All
		if(SaveData.CurrentShop.cashierAutomated &&
		   m_counterController.data.isAutomated &&
		   SaveData.CurrentShop.conveyor.isAutomated)
		{
			return null;
		}

		var barrierView = GameScreen.Instance.GetBarrierViewForTier(2);
		if(barrierView != null)
		{
			barrierView.fteUnlockButtonGroup.SetActive(false);
		}
		m_gameScreen.lobby.cashierUpgradeRoot.SetActive(false);
		m_gameScreen.lobby.conveyorUpgradeRoot.SetActive(false);
		m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(false);
		m_conveyorView.rootCG.alpha = 0;
		m_conveyorView.rootCG.interactable = false;

		if (m_counterController.data.isUnlocked)
		{
			return Step_OrderLoopWithManagerUnlocks();
		}
		else
		{
			return Step_UnlockStation1();
		}
	}

	/// <summary>
	/// Hides the gem unlock and raises currency to at least 10.0: for example, 3.5 becomes 10.0,
	/// while 25 stays 25. It then points at the tier-1 barrier's cost text and polls each frame
	/// until the counter reports unlocked.
	/// </summary>
	private System.Collections.IEnumerator Step_UnlockStation1()
	{
		BarrierView barrier = GameScreen.Instance.GetBarrierViewForTier(1);
		barrier.fteGemUnlockButtonRoot.SetActive(false);

		if(SaveData.Instance.currShopCurrency < 10.0)
			SaveData.Instance.currShopCurrency = 10.0;
		
		// The lobby's unlock view can still be null at this point, so the step waits frame by
		// frame until it exists before touching it.
		while(m_gameScreen.lobby.marketingManagerUnlockView == null)
			yield return null;

		// Turning off raycasts on the sign keeps it from catching taps while the finger points at
		// the barrier; this is turned back on after the unlock.
		m_gameScreen.lobby.marketingManagerUnlockView.FTESignCG.blocksRaycasts = false;
		SetPointerTarget(barrier.unlockCostText.rectTransform, new Vector2(0f, 30f));
		while (!m_counterController.data.isUnlocked)
		{
			yield return null;
		}

		HideFinger();
		var barrier2 = GameScreen.Instance.GetBarrierViewForTier(2);
		if(barrier2 != null)
		{
			barrier2.fteUnlockButtonGroup.SetActive(false);
		}


		// After a one-second pause, the step hands control to the manager loop as a separate
		// coroutine and then ends itself.
		yield return waitForOneSec;
		m_gameScreen.lobby.marketingManagerUnlockView.FTESignCG.blocksRaycasts = true;
		StartStep(Step_OrderLoopWithManagerUnlocks());
	}

	/// <summary>
	/// True only when the cashier, the counter and the conveyor are all automated; this is the same
	/// test as the skip check in SetupTutorial.
	/// </summary>
	bool AllManagerUnlocked()
	{
		return SaveData.CurrentShop.cashierAutomated && 
				m_counterController.data.isAutomated && 
				SaveData.CurrentShop.conveyor.isAutomated;
	}

	/// <summary>
	/// Each pass of the loop fingers each station that is not yet automated and coaches barista
	/// upgrades while the level is below 5. It then waits for enough money or an idle player, and
	/// walks the player through the manager unlocks in a fixed order: cashier, then counter, then
	/// conveyor. Once all three are automated, it restores every piece of UI hidden earlier and
	/// chains to Step_Complete.
	/// </summary>
	private System.Collections.IEnumerator Step_OrderLoopWithManagerUnlocks()
	{
		if(null != m_counterView)
		{
			m_counterView.customerHealthViewCG.alpha = 0;
		}
		m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(false);
		m_counterView.managerOutlineRoot.SetActive(false);
		if (SaveData.CurrentShop.stations[0].coffeeMachineData.level < 5)
		{
			m_counterView.BaristaUpgradeButtonCG.alpha = 0;
			m_counterView.BaristaUpgradeButtonCG.blocksRaycasts = false;
		}

		while (!AllManagerUnlocked())
		{
			// Yielding a Coroutine suspends this loop until the child step finishes, so the
			// micro-steps run one after another.
			yield return StartStep(MicroStep_FingerTheStations());

			if (SaveData.CurrentShop.stations[0].coffeeMachineData.level < 5)
			{
				yield return StartStep(MicroStep_BaristaToLevel5());
			}

			// Wait until there's enough money to unlock a manager
			var playerIdle = false;
			// This wait exits when currency reaches manager_unlock_cost or when, checked once per
			// second, any station that is not yet automated is idle. For example, an unautomated
			// cashier whose marketer task is Idle ends the wait even without enough money, and the
			// pass then skips the unlock loop and fingers the stations again.
			while (!playerIdle && SaveData.Instance.currShopCurrency < GameBalance.Instance.manager_unlock_cost)
			{
				yield return waitForOneSec;
				// Check if the player is not doing anything
				playerIdle = false;
				if(!playerIdle && !SaveData.CurrentShop.cashierAutomated)
				{
					playerIdle = m_gameScreen.marketerController.task.taskState == TaskState.Idle;
				}
				if(!playerIdle && !m_counterController.data.isAutomated)
				{
					playerIdle = m_counterController.orderTask.taskState == TaskState.Idle && m_counterController.makeTask.taskState == TaskState.Idle;
				}
				if(!playerIdle && !SaveData.CurrentShop.conveyor.isAutomated)
				{
					playerIdle = m_conveyor.currState != ConveyorState.Moving;
				}
			}///while (!playerIdle && SaveData.Instance.currShopCurrency < GameBalance.Instance.manager_unlock_cost)

			// With a cost of 100 and currency of 60, this is true, so the next manager target is
			// highlighted before it is affordable.
			bool halfManagerCost = SaveData.Instance.currShopCurrency >= (GameBalance.Instance.manager_unlock_cost/2);



			// The early highlight covers only the counter manager, once the cashier is automated,
			// or the captain, once the cashier and counter are; the cashier has no early highlight
			// here.
			if (SaveData.CurrentShop.cashierAutomated && !m_counterController.data.isAutomated && halfManagerCost)
			{
				m_counterView.managerOutlineRoot.gameObject.SetActive(true);
			}
			else if (SaveData.CurrentShop.cashierAutomated &&
					 m_counterController.data.isAutomated &&
					 !SaveData.CurrentShop.conveyor.isAutomated &&
					 halfManagerCost )
			{
				m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(true);
			}

			// This keeps running while money still covers a manager. Each micro-step returns once
			// its manager is bought or the money drops, so several managers can be unlocked in a
			// single pass if cash allows.
			while (!AllManagerUnlocked() && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
			{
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
				yield return null;
			}///while (!AllManagerUnlocked() && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
			yield return waitForOneSec;
		}///while (!AllManagerUnlocked())

		// Undoes the hiding done in SetupTutorial and the later steps: the barista, the conveyor's
		// visibility and interactivity, the upgrade roots, the tier-2 buttons and the customer
		// health view.
		m_counterView.baristaCharacterRoot.gameObject.SetActive(true);
		m_conveyorView.rootCG.alpha = 1;
		m_conveyorView.rootCG.interactable = true;
		m_gameScreen.lobby.cashierUpgradeRoot.SetActive(true);
		m_gameScreen.lobby.conveyorUpgradeRoot.SetActive(true);
		var barrier2 = GameScreen.Instance.GetBarrierViewForTier(2);
		if(barrier2 != null)
		{
			barrier2.fteUnlockButtonGroup.SetActive(true);
		}
		m_counterView.customerHealthViewCG.alpha = 1.0f;

		// Complete!
		StartStep(Step_Complete());
	}


	/// <summary>
	/// Handles the cashier only when it is not automated and no customer is in line. It highlights
	/// the marketing sign and points at it until the marketer task starts, then waits for that task
	/// to leave InProgress. For the counter, it waits for an unserved customer, points at the
	/// coffee view until a task starts, then waits for it. Last, it reveals the conveyor and points
	/// at it until it leaves Idle. Each wait also ends once its station becomes automated.
	/// </summary>
	private System.Collections.IEnumerator MicroStep_FingerTheStations()
	{
		if(!SaveData.CurrentShop.cashierAutomated && m_counterView.lineView.NumLineCharacters < 1)
		{
			while(m_gameScreen.lobby.marketingManagerUnlockView == null)
				yield return null;

			m_gameScreen.lobby.marketingManagerUnlockView.SignShine.EnableFillTween();
			// The third argument starts the black fade 10 seconds after the finger appears, if the
			// player has not acted by then.
			SetPointerTarget(m_gameScreen.lobby.marketingManagerUnlockView.FTESignRoot.transform, new Vector2(0f, 20f), 10f);
			while (!SaveData.CurrentShop.cashierAutomated && m_gameScreen.marketerController.task.taskState == TaskState.Idle)
			{
				yield return null;
			}

			HideFinger();

			while (!SaveData.CurrentShop.cashierAutomated && m_gameScreen.marketerController.task.taskState == TaskState.InProgress)
			{
				yield return null;
			}
		}

		if(!m_counterController.data.isAutomated)
		{
			while (!m_counterController.data.isAutomated && (m_counterView.lineView.NumLineCharacters < 1 || m_counterView.m_controller.data.customerServed))
			{
				yield return null;
			}
			SetPointerTarget(m_counterView.coffeeView.transform, new Vector2(-20f, 80f),10);
			while (!m_counterController.data.isAutomated && m_counterController.orderTask.taskState == TaskState.Idle && m_counterController.makeTask.taskState == TaskState.Idle )
			{
				yield return null;
			}

			HideFinger();

			while (!m_counterController.data.isAutomated && m_counterController.orderTask.taskState == TaskState.InProgress || m_counterController.makeTask.taskState == TaskState.InProgress)
			{
				yield return null;
			}
		}

		m_conveyorView.rootCG.alpha = 1f;
		m_conveyorView.rootCG.interactable = true;
		SetPointerTarget(m_conveyorView.transform, new Vector2(-20f, 0f), 8);
		while (m_conveyor.currState == ConveyorState.Idle)
		{
			yield return null;
		}
		HideFinger();
	}///MicroStep_FingerTheStations


	/// <summary>
	/// Reveals the barista upgrade button and, if the level is below 5 and the upgrade is
	/// affordable, points at upgradePip until the level changes. Only one upgrade is coached per
	/// call; the outer loop calls this again on later passes while the level stays below 5. If the
	/// upgrade is unaffordable, the call returns without pointing.
	/// </summary>
	private System.Collections.IEnumerator MicroStep_BaristaToLevel5()
	{
		if (SaveData.CurrentShop.stations[0].coffeeMachineData.level == 1)
		{
			yield return waitForOneSec;
		}

		m_counterView.BaristaUpgradeButtonCG.alpha = 1;
		m_counterView.BaristaUpgradeButtonCG.blocksRaycasts = true;

		if (SaveData.CurrentShop.stations[0].coffeeMachineData.level < 5 &&
		    SaveData.Instance.currShopCurrency >= SaveData.CurrentShop.stations[0].coffeeMachineData.upgradeCost)
		{
			SetPointerTarget(m_counterView.upgradePip.transform, new Vector2(0f, 20f), 14);
			int lastLevel = SaveData.CurrentShop.stations[0].coffeeMachineData.level;
			while (SaveData.CurrentShop.stations[0].coffeeMachineData.level == lastLevel)
			{
				yield return null;
			}
			HideFinger();
		}
	}///MicroStep_BaristaToLevel5

	/// <summary>
	/// Swaps the sign for the manager outline and points at the cashier unlock until the cashier is
	/// automated or money drops below the cost. If the manager was not bought, the sign and outline
	/// are restored, so the next pass starts from the same state.
	/// </summary>
	private System.Collections.IEnumerator MicroStep_CashierManagerUnlock()
	{
		if (!SaveData.CurrentShop.cashierAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
		{
			m_gameScreen.lobby.marketingManagerUnlockView.FTESignRoot.SetActive(false);
			m_gameScreen.lobby.marketingManagerUnlockView.ManagerUnlockOutline.SetActive(true);
			SetPointerTarget(m_gameScreen.lobby.cashierManagerUnlockRoot, 10);
			while (!SaveData.CurrentShop.cashierAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
			{
				yield return null;
			}
			HideFinger();
		}
		if(SaveData.CurrentShop.cashierAutomated)
		{
			m_gameScreen.lobby.cashierManagerUnlockRoot.gameObject.SetActive(false);
		}
		else
		{
			m_gameScreen.lobby.marketingManagerUnlockView.FTESignRoot.SetActive(true);
			m_gameScreen.lobby.marketingManagerUnlockView.ManagerUnlockOutline.SetActive(false);

		}
	}///MicroStep_CashierManagerUnlock

	/// <summary>
	/// Shows the counter's manager outline and points at it while the counter manager is
	/// affordable; the outline is hidden only after the counter becomes automated.
	/// </summary>
	private System.Collections.IEnumerator MicroStep_StationManagerUnlock()
	{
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

		if(m_counterController.data.isAutomated)
		{
			m_counterView.managerOutlineRoot.gameObject.SetActive(false);
		}
	}///MicroStep_StationManagerUnlock

	/// <summary>
	/// Works the same way as the counter step, but for the conveyor's captain unlock, which stays
	/// visible until the conveyor is automated.
	/// </summary>
	private System.Collections.IEnumerator MicroStep_CaptainManagerUnlock()
	{
		m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(true);
		if (!SaveData.CurrentShop.conveyor.isAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
		{
			SetPointerTarget(m_gameScreen.lobby.captainUnlockRoot, 10);
			while (!SaveData.CurrentShop.conveyor.isAutomated && SaveData.Instance.currShopCurrency >= GameBalance.Instance.manager_unlock_cost)
			{
				yield return null;
			}
			HideFinger();
		}
		if(SaveData.CurrentShop.conveyor.isAutomated)
		{
			m_gameScreen.lobby.captainUnlockRoot.gameObject.SetActive(false);
		}
	}///MicroStep_CaptainManagerUnlock

	/// <summary>
	/// Destroying the object triggers OnDestroy, which stops every recorded coroutine, including
	/// the ones still running.
	/// </summary>
	private System.Collections.IEnumerator Step_Complete()
	{
		if (null != gameObject)
		{
			GameObject.Destroy(gameObject);
		}
		yield break;
	}///Step_Complete

	/// <summary>
	/// Runs until the counter is automated. Each frame it checks whether both counter tasks are
	/// idle and an unserved customer is waiting. When both hold, it starts the shine tweens on the
	/// cash register, the coffee machine and their characters; otherwise it stops them. The
	/// FillActive checks keep a tween from restarting every frame.
	/// </summary>
	private System.Collections.IEnumerator Shine_Listener()
	{
		if(m_counterController.data.isAutomated)
		{
			yield break;
		}

		// The counter view may have been null when StartTutorial ran, so it is looked up again
		// each frame until it exists.
		while(null == m_counterView)
		{
			m_counterView = m_gameScreen.GetCounterViewForIndex(0);
			yield return null;
		}

		bool firstTimeFrameDelay = false;
		while (!m_counterController.data.isAutomated)
		{
			yield return null;

			// On the first pass only, the loop also waits for the end of the frame before reading
			// the view's state.
			if(!firstTimeFrameDelay)
			{
				firstTimeFrameDelay = true;
				yield return new WaitForEndOfFrame();
			}

			bool stationIdle = m_counterController.orderTask.taskState == TaskState.Idle && m_counterController.makeTask.taskState == TaskState.Idle;
			bool customersAvailable = (m_counterView.lineView.NumLineCharacters > 0 && !m_counterView.m_controller.data.customerServed);

			if(stationIdle && customersAvailable && !m_counterView.CashRegisterShine.FillActive)
			{
				m_counterView.CashRegisterShine.EnableFillTween();
				m_counterView.m_cashierCharacter.FillShine.EnableFillTween(m_counterView.CashRegisterShine.uiEffect);
			}

			if(stationIdle && customersAvailable && !m_counterView.CoffeeMachineShine.FillActive)
			{
				m_counterView.CoffeeMachineShine.EnableFillTween();
				m_counterView.m_baristaCharacter.FillShine.EnableFillTween(m_counterView.CoffeeMachineShine.uiEffect);
			}

			if(!stationIdle || !customersAvailable)
			{
				if(m_counterView.CashRegisterShine.FillActive)
				{
					m_counterView.CashRegisterShine.DisableFillTween();
					m_counterView.m_cashierCharacter.FillShine.DisableFillTween();
				}
			}

			if(!stationIdle || !customersAvailable)
			{
				if(m_counterView.CoffeeMachineShine.FillActive)
				{
					m_counterView.CoffeeMachineShine.DisableFillTween();
					m_counterView.m_baristaCharacter.FillShine.DisableFillTween();
				}
			}
		}

		// After automation, one more frame passes and then all four tweens are cleared
		// unconditionally.
		yield return null;
		m_counterView.CashRegisterShine.DisableFillTween();
		m_counterView.m_cashierCharacter.FillShine.DisableFillTween();
		m_counterView.CoffeeMachineShine.DisableFillTween();
		m_counterView.m_baristaCharacter.FillShine.DisableFillTween();
	}

} ///GameScreenTutorialLight
