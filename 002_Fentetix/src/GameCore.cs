/*
 * Keeps one persistent GameCore that builds the shop view, applies the equipped captain's stat
 * modifiers, switches shops, and turns elapsed time into idle earnings. GenerateGameView does
 * nothing until GameLogic.saveLoaded is set. On a fresh shop it seeds default stations, then hands
 * one controller per station to GameScreen. ChangeShop stamps the visit time and hooks ReloadScene
 * to the skin change, which unhooks itself and reloads the scene. SimulateGameTime advances unlock
 * timers and runs automated counters and the conveyor for the capped time. It turns the conveyor's
 * contents into scaled money, then either credits it or queues a reward popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class GameCore : MonoBehaviour
{

    private static GameCore s_instance;

    /// <summary>
    /// Read by GameLogic.StartGame one second after the game starts, which decides for each entry
    /// whether to queue its popup.
    /// </summary>
    public StartupPopupData[] StartPopups = new StartupPopupData[] { };

    public static GameCore instance
    {
        get
        {
            return s_instance;
        }
    }

    void Awake()
    {
        // Destroy(this) removes only this duplicate component, not its GameObject; the first
        // instance survives scene loads and stays the one returned by instance.
        if (null != s_instance)
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(gameObject);
        s_instance = this;
    }
    
    public void ChangeShop(string shopID)
    {
        // The visit is stamped before leaving so StartGame can later simulate the time since it
        // for this shop.
        SaveData.CurrentShop.lastVisitTime = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow());
        var tutorial = GameScreen.Instance.GetComponentInChildren<TutorialBehaviour>();
        if (tutorial != null)
            tutorial.CleanupAndKill();
        SaveData.Instance.lastShopID = shopID;

        // Subscribing before setting the skin lets the change event reach ReloadScene; ReloadScene
        // removes itself, so each ChangeShop leads to one reload.
        ShopSkinManager.OnSkinChange += ReloadScene;
        ShopSkinManager._SetSkinString(shopID);

    }
    
    public void ApplyCaptainStats()
    {
        //Captain stats setting
        StatController.RemoveAllStatModifiersForOrigin(CaptainSource.Captain);
        if (!string.IsNullOrEmpty(SaveData.CurrentShop.equippedCaptain))
        {
            CardData equippedCaptainData = CardManager.GetCardForId(SaveData.CurrentShop.equippedCaptain);
            if (null != equippedCaptainData)
            {
                for (int i = 0; i < equippedCaptainData.statPairings.Length; i++)
                {
                    CoffeeStatPair statpair = equippedCaptainData.statPairings[i];

                    // The modifier each pairing contributes depends on the captain card's saved
                    // level.
                    StatController.UpdatePlayerStat(
                        statpair.GetStat(),
                        CaptainSource.Captain,
                        statpair.GetModiferValue(equippedCaptainData.saveData.level));
                }
            }
        }
    }

    void ReloadScene(ShopSkinData obj)
    {
        // Unsubscribed first so later skin changes from other callers do not trigger another
        // reload.
        ShopSkinManager.OnSkinChange -= ReloadScene;
        SceneController.Instance.ReloadWithLoadingScene();
    }

    public void GenerateGameView()
    {
        if (!GameLogic.saveLoaded)
        {
            return;
        }

        // Initialize new setup
        if (SaveData.CurrentShop.stations.Count == 0)
        {
            List<CounterData> tempCounters = new List<CounterData>();
            int maxCounters = ValueConstants.GetMaxCounters();
            for (int i = 0; i < maxCounters; i++)
            {
                tempCounters.Add(new CounterData{isAutomated = true});
            }

            tempCounters[0].isAutomated = false;

            SaveData.CurrentShop.stations = tempCounters;
        }

        //Set up stations
        List<CounterController> stations = new List<CounterController>();

        for (int i = 0; i < SaveData.CurrentShop.stations.Count; i++)
        {
            CounterController station = new CounterController(i, SaveData.CurrentShop);
            stations.Add(station);
        }

        CardData equippedCaptainData = CardManager.GetCardForId(SaveData.CurrentShop.equippedCaptain);

        GameScreen.Instance.GenerateStations(stations);
        GameScreen.Instance.SetupAbility(equippedCaptainData);
    }



    /// <summary>
    /// Estimates idle income per second from one conveyor pass. Example: timeBetweenStations 1.5
    /// with 4 counters gives a pass of 12 s. Two unlocked counters with cashier fillRate 2 and
    /// machine fillRate 3 each give min(24, 36) = 24, so 48 together. A conveyor fillRate of 5 caps
    /// at 60, so 48 is kept. 48 / 12 = 4, and a multiplier stat of 0.5 gives 6.
    /// </summary>
    public static double GetIdleCashRate(List<CounterData> counters, ConveyorData conveyor)
    {
        int timePersale = Mathf.RoundToInt(conveyor.timeBetweenStations * counters.Count * 2);

        // A conveyor that is not automated earns nothing idle, whatever the counters can do.
        if (!conveyor.isAutomated)
        {
            return 0;
        }

        int effectiveTime = timePersale;

        double earnableFromCounters = 0;

        for (int i = 0; i < counters.Count; i++)
        {
            // Only an unlocked counter counts.
            if (!counters[i].isUnlocked)
            {
                continue;
            }

            double adjCashierThroughput = counters[i].cashierData.fillRate * effectiveTime;
            double adjMachineThroughput = counters[i].coffeeMachineData.fillRate * effectiveTime;
            // A counter can only sell as fast as its slower side, cashier or machine.
            earnableFromCounters += Math.Min(adjCashierThroughput, adjMachineThroughput);
        }

        double actualEarned = Math.Min(conveyor.fillRate * timePersale, earnableFromCounters);
        // Dividing by 1 instead of zero covers a pass that rounds to 0 s, for example with no
        // counters.
        double valuePerSale = actualEarned / (timePersale > 0 ? timePersale : 1);
        float mult = (1 + StatController.GetStat(CoffeeStat.overall_idle_production_multiplier));
        double result = valuePerSale * mult;

        return result;  // in dollars per second (value per coffee * mult)
    }

    public static void SimulateGameTime(int seconds, List<CounterData> counters, ConveyorData conveyor)
    {
        // Unlock countdowns are adjusted before the negative check below and are not limited by
        // max_idle_reward_seconds.
        for (int i = 0; i < counters.Count; i++)
        {
            if (counters[i].isUnlocking)
            {
                counters[i].unlockSecondsRemaining -= seconds;
            }
        }
        // Negative elapsed time, such as a clock earlier than the stored time, stops here with no
        // earnings.
        if(seconds < 0)
        {
            return;
        }
        // Offline earnings are capped at the balance limit, so a week away pays no more than that
        // many seconds.
        seconds = Mathf.Min(seconds, GameBalance.Instance.max_idle_reward_seconds);

        //Update counters, machines, and conveyor state based on elapsed time
        //If seconds > 0 and conveyor is automated, money accumulates in the belt;
        double totalMoney = 0;

        for (int i = 0; i < counters.Count; i++)
        {
            if (!counters[i].isUnlocked)
            {
                continue;
            }
            if (counters[i].isAutomated)
            {
                counters[i].SimulateTime(seconds);
            }

            // Machine contents of every unlocked counter are summed, manual ones included, as the
            // stock the conveyor can carry.
            totalMoney += counters[i].coffeeMachineData.containsAmount;
        }

        // The conveyor runs for the elapsed time minus one full pass, using the same formula as
        // GetIdleCashRate; for example 3600 s with a 12 s pass runs 3588 s. A locked or manual
        // conveyor gets the full time.
        int timeBetweenSales = Mathf.RoundToInt(conveyor.timeBetweenStations * counters.Count * 2);
        if (!conveyor.isAutomated || !conveyor.isUnlocked)
        {
            timeBetweenSales = 0;
        }
        conveyor.SimulateTime(seconds - timeBetweenSales, totalMoney);

        // Everything the conveyor holds becomes the reward, and the belt is emptied.
        double moneyAmt = conveyor.containsAmount;
        conveyor.containsAmount = 0;

        double moneyAmtPull = moneyAmt;
        // The amount sold is then taken from the unlocked machines in counter order, each giving
        // at most what it holds, until the total is covered.
        if (conveyor.isAutomated)
        {
            for (int i = 0; i < counters.Count; i++)
            {
                if (!counters[i].isUnlocked)
                {
                    continue;
                }
                double mAmt = Math.Min(counters[i].coffeeMachineData.containsAmount, moneyAmtPull);
                counters[i].coffeeMachineData.containsAmount -= mAmt;
                moneyAmtPull -= mAmt;
                if (moneyAmtPull <= 0)
                {
                    break;
                }
            }
        }
        float idleProductionMult = (1 + StatController.GetStat(CoffeeStat.overall_idle_production_multiplier));
        double basemult = ShopConfigManager.GetShopBaseMultiplier();
        // Example: 100 on the belt with an idle stat of 0.5 and a shop base multiplier of 2 gives
        // 100 × 1.5 × 2 = 300.
        moneyAmt *= idleProductionMult * basemult;

        if (moneyAmt > 0)
        {
            // Short absences under 30 s are credited silently; longer ones queue a popup given the
            // amount and the capped seconds, and that popup code handles the payout.
            if (seconds < 30)
            {
                SaveData.Instance.currShopCurrency += moneyAmt;
            }
            else
            {
                UIScreenManager.Instance.QueueModal(new UIPopupQueueData("IdleRewardPopup", () => {
                    IdleRewardPopup popup = UIScreenManager.Instance.GetScreenComponent<IdleRewardPopup>();
                    if (null != popup)
                    {
                        popup.SetData(moneyAmt, seconds);
                    }
                }));
            }
        }

    }
};
