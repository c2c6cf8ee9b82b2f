/*
 * Declares the coffee game's named progress counters as static Record instances and extends the
 * base record listing with them. C# runs static field initializers before the static constructor
 * body, so every record below exists before InitDict is called with the empty-named list provider
 * in place. ListRecords builds a throwaway instance only to reach the protected GetList, which
 * returns the base records first and the coffee ones after.
 */
using Fentetix;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoffeeRecord : Record
 {

    public static readonly CoffeeRecord TotalMoneyEarned = new CoffeeRecord("TotalMoneyEarned");
    public static readonly CoffeeRecord TotalMoonbitsEarned = new CoffeeRecord("TotalMoonbitsEarned");
    public static readonly CoffeeRecord TotalMoongemsEarned = new CoffeeRecord("TotalMoongemsEarned");
    public static readonly CoffeeRecord TotalGoldtokensEarned = new CoffeeRecord("TotalGoldtokensEarned");
    public static readonly CoffeeRecord TotalSilvertokensEarned = new CoffeeRecord("TotalSilvertokensEarned");
    public static readonly CoffeeRecord CrazeEventsPlayed = new CoffeeRecord("CrazeEventsPlayed");
    public static readonly CoffeeRecord CaptainAbilitiesUses = new CoffeeRecord("CaptainAbilitiesUses");
    public static readonly CoffeeRecord BitChestsOpened = new CoffeeRecord("BitChestsOpened");
    public static readonly CoffeeRecord SmallGiftsOpened = new CoffeeRecord("SmallGiftsOpened");
    public static readonly CoffeeRecord MediumGiftsOpened = new CoffeeRecord("MediumGiftsOpened");
    public static readonly CoffeeRecord LargeGiftsOpened = new CoffeeRecord("LargeGiftsOpened");
    public static readonly CoffeeRecord MoonDripsCollected = new CoffeeRecord("MoonDripsCollected");


    static CoffeeRecord()
    {
        _listProvider = new CoffeeRecord(string.Empty);
        InitDict();
    }

    /// <summary>
    /// p_version defaults to 0 and goes to the base unchanged; because the constructor is
    /// protected, outside code cannot create records.
    /// </summary>
    protected CoffeeRecord(string p_name, int p_version=0) : base(p_name, p_version)
    {
    }

    
    public static IEnumerable<Record> ListRecords()
    {
        return(new CoffeeRecord(string.Empty).GetList());
    }
    
    protected override IEnumerable<Record> GetList()
    {

        var baseList = base.GetList();
        var retVal = new List<Record>();
        retVal.AddRange(baseList);
        // A record declared above but left out of this array will not appear in ListRecords or in
        // the CoffeeRecordHolder dropdown.
        retVal.AddRange(new CoffeeRecord[]
        {
			TotalMoneyEarned,
			TotalMoonbitsEarned,
			TotalMoongemsEarned,
			TotalGoldtokensEarned,
			TotalSilvertokensEarned,
			CrazeEventsPlayed,
			CaptainAbilitiesUses,
			BitChestsOpened,
			SmallGiftsOpened,
			MediumGiftsOpened,
			LargeGiftsOpened,
			MoonDripsCollected,

		});
        return retVal;
    }


}
