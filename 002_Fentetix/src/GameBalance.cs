/*
 * Holds the game's tunable balance numbers as public fields and serves one shared instance of
 * them. Each field carries a GameBalance attribute whose string is its key. Field initializers set
 * the built-in defaults. The constructor then passes the type and the new object to
 * CacheSingleClassAttributes and runs Init. Only while the application is playing and
 * AutoUpdateGamebalanceOnPlay is set on the GameBalanceControllerData singleton, it also asks
 * GameBalanceBaseController to download all game balance. The Instance property builds the object
 * on first access and returns the stored one afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from FentetixCoreGameBalance, whose CacheSingleClassAttributes, Init and Instance are
/// used below. Every field is public and writable, so a change made on the shared instance is seen
/// by all code holding it.
/// </summary>
public class GameBalance : FentetixCoreGameBalance  {
    #region Store Items
    /// <summary>
    /// Keyed by the StoreItem enum, each entry pairs a cost with a reward, and larger bundles give
    /// more per unit of cost: 50 for 3 is about 16.7 each, 150 for 10 is 15 each, and 350 for 25 is
    /// 14 each.
    /// </summary>
    [GameBalance("store_items_cost_rewards")]
    public Dictionary<StoreItem, Structs.CostRewardStruct> StoreItemCostRewards = new Dictionary<StoreItem, Structs.CostRewardStruct> {
        { StoreItem.GoldTokensSmall, new Structs.CostRewardStruct{costValue = 50, rewardValue = 3} },
        { StoreItem.GoldTokensMedium, new Structs.CostRewardStruct{costValue = 150, rewardValue = 10} },
        { StoreItem.GoldTokensLarge, new Structs.CostRewardStruct{costValue = 350, rewardValue = 25} }
    };
    #endregion

    #region Silver
    /// <summary>
    /// An int cap with a default of 3.
    /// </summary>
    [GameBalance("max_silver_tokens")]
    public int max_silver_tokens = 3;
    #endregion

    #region Moon

    /// <summary>
    /// Stored as an int, 7200, which is twice 3600.
    /// </summary>
    [GameBalance("moon_tick_duration")]
    public int moon_tick_duration = 7200;
    #endregion

    #region Craze

    [GameBalance("crane_start_turns")]
    public int crane_start_turns = 1;
    [GameBalance("crane_timer")]
    public float crane_timer = 10;
    [GameBalance("craze_base_event_duration")]
    public float craze_base_event_duration = 30;
    [GameBalance("craze_crane_base_speed")]
    public float craze_crane_base_speed = 1;
    [GameBalance("craze_crane_base_fire")]
    public float craze_crane_base_fire = 1;
    [GameBalance("craze_power_up_speed_multiplier")]
    public float craze_power_up_speed_multiplier = 1.5f;
    [GameBalance("craze_power_up_fire_rate_multiplier")]
    public float craze_power_up_fire_rate_multiplier = 2f;
    [GameBalance("craze_power_up_additional_time_seconds")]
    public float craze_power_up_additional_time_seconds = 5f;
    [GameBalance("craze_power_up_people_catch_requirement")]
    public int craze_power_up_people_catch_requirement = 3;
    [GameBalance("craze_power_up_chance_to_spawn")]
    public float craze_power_up_chance_to_spawn = 0.25f;
    [GameBalance("craze_num_ppl_to_catch")]
    public int craze_num_ppl_to_catch = 15;
    /// <summary>
    /// Per-catch amounts: with the default 15 people to catch, paying these on every catch totals
    /// 15 mats and 30 bits.
    /// </summary>
    [GameBalance("craze_mats_per_catch")]
    public int craze_mats_per_catch = 1;
    [GameBalance("craze_bits_per_catch")]
    public int craze_bits_per_catch = 2;

    /// <summary>
    /// The range arrays here hold two numbers with the smaller first in the defaults ({4, 5}, {1,
    /// 3}, {0, 1}). An override with another length or order changes what indexes 0 and 1 hold.
    /// </summary>
    [GameBalance("craze_zombies_per_wave_range")]
    public int[] craze_zombies_per_wave_range = {4, 5};
    
    [GameBalance("craze_zombie_duration_range")]
    public float[] craze_zombie_duration_range = {1f, 3f};
    
    [GameBalance("craze_zombie_delay_range")]
    public float[] craze_zombie_delay_range = {0f, 1f};
    
    [GameBalance("craze_wave_length")]
    public float craze_wave_length = 10f;
    
    /// <summary>
    /// Power-ups are listed by lowercase string id, so any match against them is by exact text. The
    /// three defaults sit next to the speed, fire rate and extra time fields above, but nothing in
    /// this class links a string to a field.
    /// </summary>
    [GameBalance("craze_powerups_available")]
    public string[] craze_powerups_available = {"speedincrease", "timeincrease", "rapidfire"};


    #endregion

    #region Bits
    /// <summary>
    /// Three numbers stored together for bit boosts; this class only keeps them and applies no
    /// formula to them.
    /// </summary>
    [GameBalance("bit_boost_scalar_multiply")]
    public float bit_boost_scalar_multiply = 1.2f;
    [GameBalance("bit_boost_scalar_additional")]
    public float bit_boost_scalar_additional = 5f;
    [GameBalance("bit_boost_seed")]
    public float bit_boost_seed = 10;
    #endregion

    #region Gem Timing
    /// <summary>
    /// As with the bit boost values, the scalar and offset are only stored here; no code in this
    /// class combines them.
    /// </summary>
    [GameBalance("gem_time_cost_scalar")]
    public float gem_time_cost_scalar = 5.49f;
    [GameBalance("gem_time_cost_offset")]
    public float gem_time_cost_offset = 31.4f;
    /// <summary>
    /// The attribute key says gem_time_cost_default_index while the field is gem_time_cost_index,
    /// so searching the code for one name will not find the other.
    /// </summary>
    [GameBalance("gem_time_cost_default_index")]
    public int gem_time_cost_index = 12;

    #endregion

    #region CrazeBitBoost
    [GameBalance("craze_bit_boost_reward")]
    public int craze_bit_boost_reward = 20;
    #endregion

    #region MangerGemGen
    /// <summary>
    /// The per-drip amount and the drip timer cap are plain ints with no link to each other in this
    /// class.
    /// </summary>
    [GameBalance("moon_gem_per_drip")]
    public int moon_gem_per_drip = 25;
    /// <summary>
    /// 3600*4 - 1 is a constant expression folded at compile time to 14399, one less than 4 × 3600.
    /// </summary>
    [GameBalance("moon_gem_drip_timer_max")]
    public int moon_gem_drip_timer_max = 3600*4 - 1;
    #endregion

    #region Idle Rewards
    /// <summary>
    /// 7 * 24 * 60 * 60 = 604800, the number of seconds in seven days, well inside int range.
    /// </summary>
    [GameBalance("max_idle_reward_seconds")]
    public int max_idle_reward_seconds = 7 * 24 * 60 * 60;
    #endregion

    #region Blueprints
    /// <summary>
    /// The four rarity seeds rise 1, 2, 3, 4 from common to legendary. The cost scalar of 2 and
    /// offset of 1 are stored beside them without being applied here.
    /// </summary>
    [GameBalance("bp_cost_scalar")]
    public int bp_cost_scalar = 2;
    [GameBalance("bp_cost_offset")]
    public int bp_cost_offset = 1;
    [GameBalance("bp_common_seed")]
    public int bp_common_seed = 1;
    [GameBalance("bp_rare_seed")]
    public int bp_rare_seed = 2;
    [GameBalance("bp_epic_seed")]
    public int bp_epic_seed = 3;
    [GameBalance("bp_legendary_seed")]
    public int bp_legendary_seed = 4;
    #endregion

    #region ManagerUnlocks
    /// <summary>
    /// A flat cost of 60 and 20 per tier, kept as separate ints; nothing here multiplies one by the
    /// other.
    /// </summary>
    [GameBalance("manager_unlock_cost")]
    public int manager_unlock_cost = 60;
    [GameBalance("unlock_gem_cost_per_tier")]
    public int unlock_gem_cost_per_tier = 20;
    #endregion
    #region Crafting
    /// <summary>
    /// Both defaults hold two entries: the torso and leg slots beside the "vneck" and "jeanshorts"
    /// ids. No code in this class ties an index in one array to the same index in the other.
    /// </summary>
    [GameBalance("fte_craft_slots")]
    public Slot[] fte_craft_slots = {Slot.torso, Slot.leg};
    [GameBalance("fte_first_crafts")]
    public string[] fte_first_crafts = {"vneck", "jeanshorts"};
    #endregion
    #region Line Systems
    /// <summary>
    /// Maps a level number to Rate, Value and Upgrade factors, with Rate equal to Value in every
    /// entry. Keys are sparse and mostly come in pairs, N and N+1, where N has the larger factor:
    /// at 10 Rate is 2.7, and at 11 it falls to 1.35. A Dictionary lookup at a level between keys,
    /// such as 5, finds no entry, so a caller needing that level has to choose a key itself.
    /// </summary>
    [GameBalance("value_constants_cashier_scaling")]
    public Dictionary<int, ValueConstants.ValueData<float>> cashier_scaling = new Dictionary<int, ValueConstants.ValueData<float>>
    {
        {1, new ValueConstants.ValueData<float>{Rate = 1, Value = 1, Upgrade = 1}},
        {2, new ValueConstants.ValueData<float>{Rate = 1.33f, Value = 1.33f, Upgrade = 1.20f}},
        {10, new ValueConstants.ValueData<float>{Rate = 2.7f, Value = 2.7f, Upgrade = 1.20f}},
        {11, new ValueConstants.ValueData<float>{Rate = 1.35f, Value = 1.35f, Upgrade = 1.20f}},
        {20, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {40, new ValueConstants.ValueData<float>{Rate = 2.22f, Value = 2.22f, Upgrade = 1.13f}},
        {41, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {80, new ValueConstants.ValueData<float>{Rate = 1.29f, Value = 1.29f, Upgrade = 1.13f}},
        {81, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {150, new ValueConstants.ValueData<float>{Rate = 2.04f, Value = 2.04f, Upgrade = 1.13f}},
        {151, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {250, new ValueConstants.ValueData<float>{Rate = 1.56f, Value = 1.56f, Upgrade = 1.13f}},
        {251, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {350, new ValueConstants.ValueData<float>{Rate = 2.23f, Value = 2.23f, Upgrade = 1.13f}},
        {351, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {550, new ValueConstants.ValueData<float>{Rate = 2.23f, Value = 2.23f, Upgrade = 1.13f }},
        {551, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {800, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {850, new ValueConstants.ValueData<float>{Rate = 2.14f, Value = 2.14f, Upgrade = 1.10f}},
        {851, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {950, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {951, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1050, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1051, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1150, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1151, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1250, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1251, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1350, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1351, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1450, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1451, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1550, new ValueConstants.ValueData<float>{Rate = 2.80f, Value = 2.8f, Upgrade = 1.10f}},
        {1551, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {1650, new ValueConstants.ValueData<float>{Rate = 2.98f, Value = 2.98f, Upgrade = 1.10f}},
        {1651, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {1750, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade = 1.10f}},
        {1751, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {1850, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade = 1.10f}},
        {1851, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {1950, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade = 1.10f}},
        {1951, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {2050, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade =1.10f}},
        {2051, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {2150, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade = 1.10f}},
        {2151, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {2250, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade = 1.10f}},
        {2251, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {2400, new ValueConstants.ValueData<float>{Rate = 3.24f, Value = 3.24f, Upgrade = 1.10f}}

    };
    /// <summary>
    /// Unlike the float tables, this one uses double and has a key for every level from 1 to 30.
    /// Most entries are 10 or 750. Levels 2, 6, 11, 16, 21 and 26 jump to 50, 300, 2000, 20000,
    /// 10000 and 10000. Keys 6, 11, 16, 21 and 26 are also the keys of coffee_research_seeds below.
    /// </summary>
    [GameBalance("value_constants_coffee_seed_scaling")]
    public Dictionary<int, ValueConstants.ValueData<double>> coffee_seed_scaling = new Dictionary<int, ValueConstants.ValueData<double>>
    {
        {1, new ValueConstants.ValueData<double>{Rate = 1, Value = 1, Upgrade = 1}},
        {2, new ValueConstants.ValueData<double>{Rate = 50, Value = 50, Upgrade = 100}},
        {3, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 15}},
        {4, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 40}},
        {5, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {6, new ValueConstants.ValueData<double>{Rate = 300, Value = 300, Upgrade = 200}},
        {7, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {8, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {9, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {10, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {11, new ValueConstants.ValueData<double>{Rate = 2000, Value = 2000, Upgrade = 2000}},
        {12, new ValueConstants.ValueData<double>{Rate = 50, Value = 50, Upgrade = 40}},
        {13, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 50}},
        {14, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {15, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {16, new ValueConstants.ValueData<double>{Rate = 20000, Value = 20000, Upgrade = 20000}},
        {17, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {18, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {19, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {20, new ValueConstants.ValueData<double>{Rate = 10, Value = 10, Upgrade = 20}},
        {21, new ValueConstants.ValueData<double>{Rate = 10000, Value = 10000, Upgrade = 10000}},
        {22, new ValueConstants.ValueData<double>{Rate = 750, Value = 750, Upgrade = 1000}},
        {23, new ValueConstants.ValueData<double>{Rate = 750, Value = 750, Upgrade = 1000}},
        {24, new ValueConstants.ValueData<double>{Rate = 750, Value = 750, Upgrade = 1000}},
        {25, new ValueConstants.ValueData<double>{Rate = 750, Value = 750, Upgrade = 1000}},
        {26, new ValueConstants.ValueData<double>{Rate = 10000, Value = 10000, Upgrade = 10000}},
        {27, new ValueConstants.ValueData<double>{Rate = 750, Value = 750, Upgrade = 1000}},
        {28, new ValueConstants.ValueData<double>{Rate = 750, Value = 750, Upgrade = 1500}},
        {29, new ValueConstants.ValueData<double>{Rate = 750, Value = 750, Upgrade = 2000}},
        {30, new ValueConstants.ValueData<double>{Rate = 750, Value = 750, Upgrade = 2500}}
    };
    /// <summary>
    /// A single float speed, 0.4 by default.
    /// </summary>
    [GameBalance("hook_speed")]
    public float hook_speed = 0.4f;
    
    #endregion
    #region Cashier
    /// <summary>
    /// Keyed by double with one entry at 1, so a lookup hits only with exactly 1.0. Unlike the
    /// scaling tables, Rate, Value and Upgrade differ here: 110, 200 and 150.
    /// </summary>
    [GameBalance("value_constants_cashier_seeds")]
    public Dictionary<double, ValueConstants.ValueData<double>> cashier_seeds = new Dictionary<double, ValueConstants.ValueData<double>>
    {
        {1, new ValueConstants.ValueData<double>(){Rate = 110, Value = 200, Upgrade = 150}},
    };
    /// <summary>
    /// Ascending from 1 to 2400. These levels and the keys of cashier_scaling are not one-to-one:
    /// 450, 650 and 750 appear only here, and 20 and 800 appear only there.
    /// </summary>
    [GameBalance("cashier_multiplier_levels")]
    public List<int> cashier_multiplier_levels = new List<int>
    {
         1, 10, 40, 80, 150, 250, 350, 450, 550, 650, 750, 850, 950, 1050, 1150, 1250, 1350, 1450, 1550, 1650, 1750, 1850, 1950, 2050, 2150, 2250, 2400
    };
    #endregion
    #region Coffee
    /// <summary>
    /// Uses the same N and N+1 pairing as the cashier table and ends at 999. Every level in
    /// coffee_multiplier_levels is a key here.
    /// </summary>
    [GameBalance("value_constants_coffee_scaling")]
    public Dictionary<int, ValueConstants.ValueData<float>> coffee_scaling = new Dictionary<int, ValueConstants.ValueData<float>>
    {
        {1, new ValueConstants.ValueData<float>{Rate = 1, Value = 1, Upgrade = 1}},
        {2, new ValueConstants.ValueData<float>{Rate = 1.1f, Value = 1.1f, Upgrade = 1.16f}},
        {10, new ValueConstants.ValueData<float>{Rate = 2.2f, Value = 2.2f, Upgrade = 1.16f}},
        {11, new ValueConstants.ValueData<float>{Rate = 1.1f, Value = 1.1f, Upgrade = 1.16f}},
        {25, new ValueConstants.ValueData<float>{Rate = 2.2f, Value = 2.2f, Upgrade = 1.16f}},
        {26, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.16f}},
        {50, new ValueConstants.ValueData<float>{Rate = 2.18f, Value = 2.18f, Upgrade = 1.16f}},
        {51, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.16f}},
        {100, new ValueConstants.ValueData<float>{Rate = 2.17f, Value = 2.17f, Upgrade = 1.1f}},
        {101, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {200, new ValueConstants.ValueData<float>{Rate = 2.14f, Value = 2.14f, Upgrade = 1.1f}},
        {201, new ValueConstants.ValueData<float>{Rate = 1.06f, Value = 1.06f, Upgrade = 1.10f}},
        {300, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.1f}},
        {301, new ValueConstants.ValueData<float>{Rate = 1.06f, Value = 1.06f, Upgrade = 1.10f}},
        {400, new ValueConstants.ValueData<float>{Rate = 2.13f, Value = 2.13f, Upgrade = 1.2f}},
        {401, new ValueConstants.ValueData<float>{Rate = 1.15f, Value = 1.15f, Upgrade = 1.2f}},
        {500, new ValueConstants.ValueData<float>{Rate = 2.30f, Value = 2.3f, Upgrade = 1.2f}},
        {501, new ValueConstants.ValueData<float>{Rate = 1.15f, Value = 1.15f, Upgrade = 1.2f}},
        {600, new ValueConstants.ValueData<float>{Rate = 2.30f, Value = 2.3f, Upgrade = 1.20f}},
        {601, new ValueConstants.ValueData<float>{Rate = 1.15f, Value = 1.15f, Upgrade = 1.2f}},
        {700, new ValueConstants.ValueData<float>{Rate = 2.30f, Value = 2.3f, Upgrade = 1.18f}},
        {701, new ValueConstants.ValueData<float>{Rate = 1.15f, Value = 1.15f, Upgrade = 1.2f}},
        {800, new ValueConstants.ValueData<float>{Rate = 2.31f, Value = 2.31f, Upgrade = 1.2f}},
        {801, new ValueConstants.ValueData<float>{Rate = 1.15f, Value = 1.15f, Upgrade = 1.2f}},
        {900, new ValueConstants.ValueData<float>{Rate = 2.32f, Value = 2.32f, Upgrade = 1.2f}},
        {901, new ValueConstants.ValueData<float>{Rate = 1.15f, Value = 1.15f, Upgrade = 1.2f}},
        {999, new ValueConstants.ValueData<float>{Rate = 2.35f, Value = 2.35f, Upgrade = 1.2f}}
    };
    /// <summary>
    /// Ascending from 1 to 999. Each value is a key in coffee_scaling, so an exact lookup with any
    /// of them succeeds.
    /// </summary>
    [GameBalance("coffee_multiplier_levels")]
    public List<int> coffee_multiplier_levels = new List<int>
    {
        1, 10, 25, 50, 100, 200, 300, 400, 500, 600, 700, 800, 900, 999
    };
    #endregion
    #region Collector
    /// <summary>
    /// A single entry keyed by double 1, like cashier_seeds, with Rate 250, Value 1000 and Upgrade
    /// 150.
    /// </summary>
    [GameBalance("value_constants_collector_seeds")]
    public Dictionary<double, ValueConstants.ValueData<double>> collector_seeds = new Dictionary<double, ValueConstants.ValueData<double>>
    {
        {1, new ValueConstants.ValueData<double>{Rate = 250, Value = 1000, Upgrade = 150}}
    };

    /// <summary>
    /// Unlike the cashier and coffee tables, Rate and Value differ at several keys. At 20 Rate is
    /// 2.6 but Value is 1.3, and the same split happens at 100, 300 and 500. Code that reads one of
    /// the two cannot use it in place of the other.
    /// </summary>
    [GameBalance("value_constants_collector_scaling")]
    public Dictionary<int, ValueConstants.ValueData<float>> collector_scaling = new Dictionary<int, ValueConstants.ValueData<float>>
    { 
        {1, new ValueConstants.ValueData<float>{Rate = 1, Value = 1, Upgrade = 1}},
        {2, new ValueConstants.ValueData<float>{Rate = 1.3f, Value = 1.3f, Upgrade = 1.20f}},
        {20, new ValueConstants.ValueData<float>{Rate = 2.6f, Value = 1.3f, Upgrade = 1.20f}},
        {21, new ValueConstants.ValueData<float>{Rate = 1.1f, Value = 1.1f, Upgrade = 1.13f}},
        {50, new ValueConstants.ValueData<float>{Rate = 2.2f, Value = 2.2f, Upgrade = 1.13f}},
        {51, new ValueConstants.ValueData<float>{Rate = 1.1f, Value = 1.1f, Upgrade = 1.13f}},
        {100, new ValueConstants.ValueData<float>{Rate = 1.65f, Value = 1.1f, Upgrade = 1.13f}},
        {101, new ValueConstants.ValueData<float>{Rate = 1.1f, Value = 1.1f, Upgrade = 1.13f}},
        {200, new ValueConstants.ValueData<float>{Rate = 1.98f, Value = 1.98f, Upgrade = 1.13f}},
        {201, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {300, new ValueConstants.ValueData<float>{Rate = 1.48f, Value = 1.11f, Upgrade = 1.13f}},
        {301, new ValueConstants.ValueData<float>{Rate = 1.11f, Value = 1.11f, Upgrade = 1.13f}},
        {400, new ValueConstants.ValueData<float>{Rate = 1.22f, Value = 1.22f, Upgrade = 1.13f}},
        {401, new ValueConstants.ValueData<float>{Rate = 1.12f, Value = 1.12f, Upgrade = 1.13f}},
        {500, new ValueConstants.ValueData<float>{Rate = 1.39f, Value = 1.12f, Upgrade = 1.13f}},
        {501, new ValueConstants.ValueData<float>{Rate = 1.12f, Value = 1.12f, Upgrade = 1.13f}},
        {600, new ValueConstants.ValueData<float>{Rate = 1.35f, Value = 1.35f, Upgrade = 1.14f}},
        {601, new ValueConstants.ValueData<float>{Rate = 1.14f, Value = 1.14f, Upgrade = 1.14f}},
        {700, new ValueConstants.ValueData<float>{Rate = 1.82f, Value = 1.82f, Upgrade = 1.14f}},
        {701, new ValueConstants.ValueData<float>{Rate = 1.14f, Value = 1.14f, Upgrade = 1.14f}},
        {800, new ValueConstants.ValueData<float>{Rate = 2.25f, Value = 2.25f, Upgrade = 1.10f}},
        {801, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.09f}},
        {900, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {901, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1000, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1001, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1100, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1101, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1200, new ValueConstants.ValueData<float>{Rate = 2.14f, Value = 2.14f, Upgrade = 1.10f}},
        {1201, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1300, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade = 1.10f}},
        {1301, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1400, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1401, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1500, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade =1.10f}},
        {1501, new ValueConstants.ValueData<float>{Rate = 1.07f, Value = 1.07f, Upgrade = 1.10f}},
        {1600, new ValueConstants.ValueData<float>{Rate = 3.63f, Value = 3.63f, Upgrade = 1.10f}},
        {1601, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {1700, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1701, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {1800, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1801, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {1900, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {1901, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {2000, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {2001, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade =1.10f}},
        {2100, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}},
        {2101, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {2200, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade = 1.10f}},
        {2201, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {2300, new ValueConstants.ValueData<float>{Rate = 2.16f, Value = 2.16f, Upgrade = 1.10f}},
        {2301, new ValueConstants.ValueData<float>{Rate = 1.08f, Value = 1.08f, Upgrade = 1.10f}},
        {2400, new ValueConstants.ValueData<float>{Rate = 2.15f, Value = 2.15f, Upgrade = 1.10f}}
    };
    /// <summary>
    /// Runs 1, 20, 50, 100, then every 100 up to 2400. Each of these levels is a key in
    /// collector_scaling.
    /// </summary>
    [GameBalance("collector_multiplier_levels")]
    public List<int> collector_multiplier_levels = new List<int>
    {
        1, 20, 50, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2100, 2200, 2300, 2400
    };
    /// <summary>
    /// Keys ascend 1, 10, 100, 300, 500 and the values step from 1 to 5, one per key. A direct
    /// lookup at a level between keys, such as 50, finds no entry.
    /// </summary>
    [GameBalance("collector_count_levels")]
    public Dictionary<int, int> collector_count_levels = new Dictionary<int, int>
    {
        {1, 1},
        {10, 2},
        {100, 3},
        {300, 4},
        {500, 5},
    };
    #endregion

    #region CoffeAutomation
    /// <summary>
    /// The same single-entry shape as the cashier and collector seeds, with smaller numbers: Rate
    /// 8, Value 20 and Upgrade 10.
    /// </summary>
    [GameBalance("value_constants_coffee_seeds")]
    public Dictionary<double, ValueConstants.ValueData<double>> coffee_seeds = new Dictionary<double, ValueConstants.ValueData<double>>{
        {1, new ValueConstants.ValueData<double>{Rate = 8,Value = 20,Upgrade = 10}}
    };
    #endregion
    #region CoffeeResearch
    /// <summary>
    /// Upgrade is left out of each initializer, so it keeps ValueData's default for that member.
    /// Values grow from 2.4e8 to 1.47e53, and the last is far above float's maximum of about
    /// 3.4e38, so this table needs double. The literal 15300000000000000 is too big for int, so it
    /// is a long, converted to double on assignment.
    /// </summary>
    [GameBalance("value_constants_coffee_research_seeds")]
    public Dictionary<int, ValueConstants.ValueData<double>> coffee_research_seeds = new Dictionary<int, ValueConstants.ValueData<double>>
    {
        {6, new ValueConstants.ValueData<double> {Rate = 3600, Value = 240000000}},
        {11, new ValueConstants.ValueData<double> {Rate = 21600, Value = 15300000000000000}},
        {16, new ValueConstants.ValueData<double> {Rate = 86400, Value = 3.68e+25}},
        {21, new ValueConstants.ValueData<double> {Rate = 259200, Value = 1.76e+37}},
        {26, new ValueConstants.ValueData<double> {Rate = 432000, Value = 1.47e+53}},
    };
    #endregion

    /// <summary>
    /// Field initializers run before this body, so every default above is already set when
    /// CacheSingleClassAttributes receives this object. Init runs after that call, and any download
    /// is requested after both.
    /// </summary>
    public GameBalance() {
        CacheSingleClassAttributes(typeof(GameBalance), this);
        Init();
        // The single & does not short-circuit, so the GameBalanceControllerData singleton's
        // Instance is read even when the application is not playing. The download is requested
        // only when both operands are true.
        if (Application.isPlaying & Fentetix.ScriptableSingleton<GameBalanceControllerData>.Instance.AutoUpdateGamebalanceOnPlay) {
            // Runs inside the constructor, and the assignment to _instance in the Instance getter
            // happens only after this constructor returns.
            GameBalanceBaseController.Instance.DownloadAllGameBalance();
        }
    }

    /// <summary>
    /// Hides the base Instance with new. Code holding the type FentetixCoreGameBalance still
    /// reaches the base property, while code holding GameBalance gets this one.
    /// </summary>
    public new static GameBalance Instance
    {
        get
        {
            // Lazy creation: the first get builds the object, and later gets return the stored one
            // while it stays non-null.
            if (_instance == null)
            {
                _instance = new GameBalance();
            }
            // as yields null rather than throwing if _instance holds an object that is not a
            // GameBalance.
            return _instance as GameBalance;
        }
    }
}
