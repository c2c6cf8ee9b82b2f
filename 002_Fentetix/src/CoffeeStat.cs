/*
 * Declares the coffee game's tunable stats as static Stat instances and appends them to the base
 * stat listing, following the same pattern CoffeeRecord uses. Discount and reduced-cost stats pass
 * a limit of 0.9 to the base constructor, and the rest use the single-argument constructor. Static
 * field initializers run before the static constructor body, so every stat already exists when
 * InitDict runs with the empty-named list provider set.
 */
using Fentetix;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoffeeStat: Stat
{
    public static readonly CoffeeStat marketing_speed_boost = new CoffeeStat("marketing_speed_boost");
    public static readonly CoffeeStat marketing_value_boost = new CoffeeStat("marketing_value_boost");
    /// <summary>
    /// Each *_upgrade_discount and *_reduced_cost stat passes this same 0.9 limit to the base Stat;
    /// every other stat here uses the constructor without a limit.
    /// </summary>
    public static readonly CoffeeStat marketing_upgrade_discount = new CoffeeStat("marketing_upgrade_discount", 0.9f);


    public static readonly CoffeeStat cashier_speed_boost = new CoffeeStat("cashier_speed_boost");

    public static readonly CoffeeStat barista_speed_boost = new CoffeeStat("barista_speed_boost");
    public static readonly CoffeeStat barista_value_boost = new CoffeeStat("barista_value_boost");
    public static readonly CoffeeStat barista_upgrade_discount = new CoffeeStat("barista_upgrade_discount", 0.9f);

    public static readonly CoffeeStat collector_speed_boost = new CoffeeStat("collector_speed_boost");
    public static readonly CoffeeStat collector_value_boost = new CoffeeStat("collector_value_boost");
    public static readonly CoffeeStat collector_upgrade_discount = new CoffeeStat("collector_upgrade_discount", 0.9f);

    public static readonly CoffeeStat briefcase_reduced_cost = new CoffeeStat("briefcase_reduced_cost", 0.9f);
    public static readonly CoffeeStat bow_reduced_cost = new CoffeeStat("bow_reduced_cost", 0.9f);
    public static readonly CoffeeStat scarf_reduced_cost = new CoffeeStat("scarf_reduced_cost", 0.9f);
    public static readonly CoffeeStat cape_reduced_cost = new CoffeeStat("cape_reduced_cost", 0.9f);
    public static readonly CoffeeStat jetpack_reduced_cost = new CoffeeStat("jetpack_reduced_cost", 0.9f);

    public static readonly CoffeeStat briefcase_chest_boost = new CoffeeStat("briefcase_chest_boost");
    public static readonly CoffeeStat bow_chest_boost = new CoffeeStat("bow_chest_boost");
    public static readonly CoffeeStat scarf_chest_boost = new CoffeeStat("scarf_chest_boost");
    public static readonly CoffeeStat cape_chest_boost = new CoffeeStat("cape_chest_boost");
    public static readonly CoffeeStat jetpack_chest_boost = new CoffeeStat("jetpack_chest_boost");
    public static readonly CoffeeStat crafting_material_multiplier = new CoffeeStat("crafting_material_multiplier");
    public static readonly CoffeeStat overall_idle_production_multiplier = new CoffeeStat("overall_idle_production_multiplier");

    public static readonly CoffeeStat ability_duration = new CoffeeStat("ability_duration");
    public static readonly CoffeeStat ability_cooldown = new CoffeeStat("ability_cooldown");
    public static readonly CoffeeStat unleash_boutique_duration = new CoffeeStat("unleash_boutique_duration");
    public static readonly CoffeeStat captain_charm_duration = new CoffeeStat("captain_charm_duration");
    public static readonly CoffeeStat instant_ordering_duration = new CoffeeStat("instant_ordering_duration");
    public static readonly CoffeeStat ultra_boost_duration = new CoffeeStat("ultra_boost_duration");

    public static readonly CoffeeStat captain_charm_tip_percent = new CoffeeStat("captain_charm_tip_percent");
    public static readonly CoffeeStat active_order_tip_percent = new CoffeeStat("active_order_tip_percent");
    public static readonly CoffeeStat ultra_boost_multiplier = new CoffeeStat("ultra_boost_multiplier");
    public static readonly CoffeeStat moon_bit_find = new CoffeeStat("moon_bit_find");

    static CoffeeStat()
    {
        // The empty-named instance serves only as the list provider and is not one of the listed
        // stats.
        _listProvider = new CoffeeStat(string.Empty);
        InitDict();
    }

    /// <summary>
    /// Both constructors are protected, so stats come only from static fields in this class or in
    /// subclasses.
    /// </summary>
    protected CoffeeStat(string p_name):base(p_name)
    {
    }

    protected CoffeeStat(string p_name, float p_limit) : base(p_name, p_limit)
    {
    }

    /// <summary>
    /// Creates an empty-named instance only to reach the protected GetList; callers get the base
    /// stats first and then the coffee stats.
    /// </summary>
    public static IEnumerable<Stat> ListStats()
    {
        return (new CoffeeStat(string.Empty).GetList());
    }


    /// <summary>
    /// The result lists the base stats first and then these in the array's order, which differs
    /// from declaration order; for example, ability_duration and ability_cooldown come after
    /// moon_bit_find.
    /// </summary>
    protected override IEnumerable<Stat> GetList()
    {

        var baseList = base.GetList();
        var retVal = new List<Stat>();
        retVal.AddRange(baseList);
        // All 32 stats declared above appear here exactly once; a new stat left out of this array
        // would be missing from ListStats.
        retVal.AddRange(new CoffeeStat[]
        {
			//craze crane items
			marketing_speed_boost,
            marketing_value_boost,
            marketing_upgrade_discount,

            cashier_speed_boost,

            barista_speed_boost,
            barista_value_boost,
            barista_upgrade_discount,

            collector_speed_boost,
            collector_value_boost,
            collector_upgrade_discount,

            briefcase_reduced_cost,
            bow_reduced_cost,
            scarf_reduced_cost,
            cape_reduced_cost,
            jetpack_reduced_cost,

            briefcase_chest_boost,
            bow_chest_boost,
            scarf_chest_boost,
            cape_chest_boost,
            jetpack_chest_boost,
            crafting_material_multiplier,
            overall_idle_production_multiplier,
            unleash_boutique_duration,
            captain_charm_duration,
            instant_ordering_duration,
            ultra_boost_duration,
            moon_bit_find,

            //craze captain powers
            active_order_tip_percent,
            ability_duration,
            ability_cooldown,

            captain_charm_tip_percent,
            ultra_boost_multiplier,



        });
        return (retVal);


    }
}
