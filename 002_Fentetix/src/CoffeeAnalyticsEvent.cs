/*
 * Extends the analytics event set with game-specific events for the first-time tutorial, chests,
 * the dresser, captains and currency earn and spend. Each event is a static instance built once,
 * and code compares events by reference. The name string given to each matches its field name. The
 * full event list is the base list followed by every event declared here.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoffeeAnalyticsEvent : AnalyticsEvent
{
    //FTE 
    public static readonly CoffeeAnalyticsEvent FTE_FirstClick = new CoffeeAnalyticsEvent("FTE_FirstClick", true);
    public static readonly CoffeeAnalyticsEvent FTE_MarketingClick = new CoffeeAnalyticsEvent("FTE_MarketingClick", true);
    public static readonly CoffeeAnalyticsEvent FTE_BaristaClick = new CoffeeAnalyticsEvent("FTE_BaristaClick", true);
    public static readonly CoffeeAnalyticsEvent FTE_ConveyorClick = new CoffeeAnalyticsEvent("FTE_ConveyorClick", true);
    public static readonly CoffeeAnalyticsEvent FTE_UpgradeBarista = new CoffeeAnalyticsEvent("FTE_UpgradeBarista", true);
    public static readonly CoffeeAnalyticsEvent FTE_AutomateCashier = new CoffeeAnalyticsEvent("FTE_AutomateCashier", true);
    public static readonly CoffeeAnalyticsEvent FTE_AutomateBarista = new CoffeeAnalyticsEvent("FTE_AutomateBarista", true);
    public static readonly CoffeeAnalyticsEvent FTE_AutomateConveyor = new CoffeeAnalyticsEvent("FTE_AutomateConveyor", true);
    public static readonly CoffeeAnalyticsEvent FTE_UpgradeBaristaTo10 = new CoffeeAnalyticsEvent("FTE_UpgradeBaristaTo10", true);
    public static readonly CoffeeAnalyticsEvent FTE_UpgradeCashier = new CoffeeAnalyticsEvent("FTE_UpgradeCashier", true);
    public static readonly CoffeeAnalyticsEvent FTE_UpgradeConveyor = new CoffeeAnalyticsEvent("FTE_UpgradeConveyor", true);
    public static readonly CoffeeAnalyticsEvent FTE_UnlockStationTwo = new CoffeeAnalyticsEvent("FTE_UnlockStationTwo", true);
    public static readonly CoffeeAnalyticsEvent FTE_UnlockStationThree = new CoffeeAnalyticsEvent("FTE_UnlockStationThree", true);

    // Chests
    public static readonly CoffeeAnalyticsEvent FTE_ActivateCraze = new CoffeeAnalyticsEvent("FTE_ActivateCraze", true);
    public static readonly CoffeeAnalyticsEvent FTE_OpenBoutique = new CoffeeAnalyticsEvent("FTE_OpenBoutique", true);
    public static readonly CoffeeAnalyticsEvent FTE_CollectDrip = new CoffeeAnalyticsEvent("FTE_CollectDrip", true);
    public static readonly CoffeeAnalyticsEvent FTE_BuyBitChest = new CoffeeAnalyticsEvent("FTE_BuyBitChest", true);
    public static readonly CoffeeAnalyticsEvent FTE_SpeedBitChest = new CoffeeAnalyticsEvent("FTE_SpeedBitChest", true);
    public static readonly CoffeeAnalyticsEvent FTE_OpenBitChest = new CoffeeAnalyticsEvent("FTE_OpenBitChest", true);

    // Dresser FTE
    public static readonly CoffeeAnalyticsEvent FTE_BuildFTEItems = new CoffeeAnalyticsEvent("FTE_BuildFTEItems", true);
    public static readonly CoffeeAnalyticsEvent FTE_OpenDresser = new CoffeeAnalyticsEvent("FTE_OpenDresser", true);
    public static readonly CoffeeAnalyticsEvent FTE_EquipFTEItems = new CoffeeAnalyticsEvent("FTE_EquipFTEItems", true);

    // Cpatains FTE
    public static readonly CoffeeAnalyticsEvent FTE_OpenCaptainCorner = new CoffeeAnalyticsEvent("FTE_OpenCaptainCorner", true);
    public static readonly CoffeeAnalyticsEvent FTE_EquipCaptain = new CoffeeAnalyticsEvent("FTE_EquipCaptain", true);
    public static readonly CoffeeAnalyticsEvent FTE_CaptainAbility = new CoffeeAnalyticsEvent("FTE_CaptainAbility", true);

    // Currencies
    public static readonly CoffeeAnalyticsEvent Earn_Moonbits = new CoffeeAnalyticsEvent("Earn_Moonbits", true);
    public static readonly CoffeeAnalyticsEvent Spend_Moonbits = new CoffeeAnalyticsEvent("Spend_Moonbits", true);
    public static readonly CoffeeAnalyticsEvent Earn_Moongems = new CoffeeAnalyticsEvent("Earn_Moongems", true);
    public static readonly CoffeeAnalyticsEvent Spend_Moongems = new CoffeeAnalyticsEvent("Spend_Moongems", true);
    public static readonly CoffeeAnalyticsEvent Earn_Goldtokens = new CoffeeAnalyticsEvent("Earn_Goldtokens", true);
    public static readonly CoffeeAnalyticsEvent Spend_Goldtokens = new CoffeeAnalyticsEvent("Spend_Goldtokens", true);
    public static readonly CoffeeAnalyticsEvent Earn_Silvertokens = new CoffeeAnalyticsEvent("Earn_Silvertokens", true);
    public static readonly CoffeeAnalyticsEvent Spend_Silvertokens = new CoffeeAnalyticsEvent("Spend_Silvertokens", true);


    /// <summary>
    /// Protected, so new events can be made only here or in a subclass.
    /// </summary>
    protected CoffeeAnalyticsEvent(string p_name, bool p_keyEventFlag = false) : base(p_name, p_keyEventFlag)
    {
    }

    static CoffeeAnalyticsEvent()
    {
        // C# runs the static field initializers before this body, so every event above already
        // exists when this helper instance, with an empty name and a false flag, is stored in the
        // _listProvider field, which this class does not declare.
        _listProvider = new CoffeeAnalyticsEvent(string.Empty, false);
    }

    /// <summary>
    /// Hides the base static method, so a call through AnalyticsEvent gets the base list only. A
    /// throwaway instance with an empty name is made just so the GetList override below can be
    /// called on it.
    /// </summary>
    public new static IEnumerable<AnalyticsEvent> ListAnalyticsEvents()
    {
        return new CoffeeAnalyticsEvent(string.Empty).GetList();
    }

    protected override IEnumerable<AnalyticsEvent> GetList()
    {
        // The base events come first, then the 33 events declared here in declaration order. A new
        // event must be added both as a field and to this array; a field alone is left out of the
        // list.
        IEnumerable<AnalyticsEvent> e = base.GetList();
        List<AnalyticsEvent> a = new List<AnalyticsEvent>();
        a.AddRange(e);
        a.AddRange(new[]
        {
            FTE_FirstClick,
            FTE_MarketingClick,
            FTE_BaristaClick,
            FTE_ConveyorClick,
            FTE_UpgradeBarista,
            FTE_AutomateCashier,
            FTE_AutomateBarista,
            FTE_AutomateConveyor,
            FTE_UpgradeBaristaTo10,
            FTE_UpgradeCashier,
            FTE_UpgradeConveyor,
            FTE_UnlockStationTwo,
            FTE_UnlockStationThree,
            FTE_ActivateCraze,
            FTE_OpenBoutique,
            FTE_CollectDrip,
            FTE_BuyBitChest,
            FTE_SpeedBitChest,
            FTE_OpenBitChest,
            FTE_BuildFTEItems,
            FTE_OpenDresser,
            FTE_EquipFTEItems,
            FTE_OpenCaptainCorner,
            FTE_EquipCaptain,
            FTE_CaptainAbility,
            Earn_Moonbits,
            Spend_Moonbits,
            Earn_Moongems,
            Spend_Moongems,
            Earn_Goldtokens,
            Spend_Goldtokens,
            Earn_Silvertokens,
            Spend_Silvertokens

        });
        return a;
    }
}
