/*
 * Tracks timed and passive abilities. On start a table of ability data is filled from the balance
 * data. Passive abilities apply level-scaled stat modifiers when a card is equipped. An activated
 * ability writes a duration into abilityDurations, a cooldown into SaveData's ability cooldowns,
 * and its other stat modifiers with the ability as origin. The caller advances time through
 * UpdateAbilityTimersWithSeconds, and a finished duration removes that ability's modifiers and
 * raises OnAbilityCooldown. Init wires both events to handlers that dress employees in random
 * wearables when unleash_boutique starts and restore their outfits when it ends.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Fentetix;

public class AbilityManager : SingletonBehaviour<AbilityManager>
{
    //---------
    // EVENTS
    //---------
    public System.Action<AbilityEnum> OnAbilityCooldown;                   // Calls CheckAbilityCooldown
    public System.Action<AbilityEnum> OnAbilityActive;                     // Calls CheckAbilityActivated

    /// <summary>
    /// Key snapshots reused by UpdateAbilityTimers. Copying the keys first lets the loop change or
    /// remove dictionary entries, which would throw during direct enumeration of Keys.
    /// </summary>
    private List<AbilityEnum> durationKeys;
    private List<AbilityEnum> cooldownKeys;
    /// <summary>
    /// Abilities whose duration was still running on the latest tick. Their cooldowns are held
    /// rather than counted down.
    /// </summary>
    private List<AbilityEnum> activeAbilities;

    /// <summary>
    /// Remaining seconds per activated ability. An entry is removed one tick after its value
    /// reaches zero or below.
    /// </summary>
    public Dictionary<AbilityEnum, ObscuredFloat> abilityDurations = new Dictionary<AbilityEnum, ObscuredFloat>();

    public Dictionary<AbilityEnum, AbilityData> AllAbilityData = new Dictionary<AbilityEnum, AbilityData>();

    private void Start()
    {     
        // Init must run before any timer tick or activation, since EndDuration and
        // _ActivateAbility invoke the events directly and a null delegate would throw.
        Init();
        ReinitAbilities();
    }

    public void Init()
    {
        // Removing before adding keeps a single subscription when Init is called more than once.
        OnAbilityCooldown -= CheckAbilityCooldown;
        OnAbilityCooldown += CheckAbilityCooldown;

        OnAbilityActive -= CheckAbilityActivated;
        OnAbilityActive += CheckAbilityActivated;
    }

    public bool IsAbilityPassiveType(AbilityEnum abilityEnum)
    {
        if (AllAbilityData.ContainsKey(abilityEnum) == false) {
            return false;
        }

        return AllAbilityData[abilityEnum].IsPassiveAbility;
    }

    public bool IsAbilityCurrentlyActive(AbilityEnum abilityEnum)
    {
        if (abilityDurations.ContainsKey(abilityEnum) == false) {
            return false;
        }

        return ((float)abilityDurations[abilityEnum] > -0) ? true : false;
    }

    public bool IsAbilityOnCooldown(AbilityEnum abilityEnum)
    {
        if (SaveData.Instance.abilityCooldowns.ContainsKey(abilityEnum) == false) {
            return false;
        }

        return ((float)SaveData.Instance.abilityCooldowns[abilityEnum] > 0) ? true : false;
    }

    public void ResetAbilities()
    {
        foreach (AbilityData ad in AllAbilityData.Values) {
            StatController.RemoveAllStatModifiersForOrigin(ad.AbilityEnum);
        }
    }

    [ConsoleButton("Reset Ability Cooldown")]
    public static void RefreshAllCooldowns()
    {
        SaveData.Instance.abilityCooldowns.Clear();
    }

    [ConsoleButton("Reset Ability Duration")]
    public static void RefreshAllDurations()
    {
        // The keys are copied because assigning through the dictionary while enumerating its Keys
        // would throw. Zero counts as finished, so the next timer tick ends each ability, removing
        // its modifiers and raising OnAbilityCooldown.
        var durationKeys = new List<AbilityEnum>(Instance.abilityDurations.Keys);
        for (int i = 0; i < durationKeys.Count; i++) {
            Instance.abilityDurations[durationKeys[i]] = 0;
        }
    }

    public static void RefreshAbility(AbilityEnum aEnum)
    {
        SaveData.Instance.abilityCooldowns.Remove(aEnum);
    }

    private void ReinitAbilities()
    {
        // Clearing first lets a repeat call rebuild the table. A duplicate AbilityEnum in the
        // balance data makes Add throw.
        AllAbilityData.Clear();
        foreach (AbilityData ad in AbilityGameBalance.Instance.abilityData) {
            AllAbilityData.Add(ad.AbilityEnum, ad);
        }
    }

    /// <summary>
    /// Checks for captain abilities 
    /// </summary>
    public void OnEquipAbility(CardData captainData)
    {
        if (captainData.ability == AbilityEnum.none) {
            return;
        }

        if (AllAbilityData.ContainsKey(captainData.ability) == false) {
            return;
        }

        // Only passive abilities act here. Stat names are cast through Stat to CoffeeStat, and the
        // modifiers use the ability as origin, so ResetAbilities can remove them.
        if (AllAbilityData[captainData.ability].IsPassiveAbility) {
            // Apply permanent stat multipliers
            int captainLevel = captainData.saveData.level;
            foreach (CoffeeStatPair statPair in AllAbilityData[captainData.ability].StatPairs) {
                StatController.UpdatePlayerStat((CoffeeStat)(Stat)statPair.statName, captainData.ability, statPair.GetModiferValue(captainLevel));
            }
        }
    }

    public void UpdateAbilityTimersWithSeconds(int seconds)
    {
        UpdateAbilityTimers(seconds);
    }

    /// <summary>
    /// Each tick lowers a running duration and marks the ability active; a duration at zero or
    /// below ends instead. Example: duration 3 with 2-second ticks goes 3 to 1 to -1, active on
    /// both ticks, and ends on the third tick.
    /// </summary>
    private void UpdateAbilityTimers(float seconds)
    {
        activeAbilities = new List<AbilityEnum>();
        durationKeys = new List<AbilityEnum>(abilityDurations.Keys);
        for (int i = 0; i < durationKeys.Count; i++) {
            if ((float)abilityDurations[durationKeys[i]] > 0) {
                abilityDurations[durationKeys[i]] -= seconds;
                activeAbilities.Add(durationKeys[i]);
            }
            else {
                EndDuration(durationKeys[i]);
                abilityDurations.Remove(durationKeys[i]);
            }
        }

        cooldownKeys = new List<AbilityEnum>(SaveData.Instance.abilityCooldowns.Keys);
        for (int i = 0; i < cooldownKeys.Count; i++) {
            // Cooldowns only count down for abilities that were not active on this tick, so a
            // cooldown starts after the duration runs out. The last step can leave the value below
            // zero.
            if (!(activeAbilities.Contains(cooldownKeys[i])) && ((float)SaveData.Instance.abilityCooldowns[cooldownKeys[i]] > 0)) {
                SaveData.Instance.abilityCooldowns[cooldownKeys[i]] -= seconds;
            }
        }
    }

    private void EndDuration(AbilityEnum abilityName)
    {
        // Removes every modifier with this ability as origin. For unleash_boutique this includes
        // the wearable mods added by EquipRandomWearablesToEmployees.
        StatController.RemoveAllStatModifiersForOrigin(abilityName);
        OnAbilityCooldown(abilityName);
    }

    public void ActivateAbility(string wearableName)
    {
        WearableData wearableData = WearableManager.GetWearableData(wearableName);

        AbilityData abilityDataToUse = null;
        if (abilityDataToUse == null) {
            return;
        }

        int wearableLevel = WearableManager.GetWearableLevel(wearableData.name);

        _ActivateAbility(abilityDataToUse, wearableLevel);
    }

    public void ActivateAbility(CardData data)
    {
        if (data == null) {
            return;
        }

        if (data.ability == AbilityEnum.none) {
            return;
        }

        int captainLevel = data.saveData.level;
        AbilityData abilityDataToUse = null;
        // Finds the ability by a linear search of the balance list rather than through
        // AllAbilityData.
        foreach (AbilityData ad in AbilityGameBalance.Instance.abilityData) {
            if (ad.AbilityEnum == data.ability) {
                abilityDataToUse = ad;
                break;
            }
        }

        _ActivateAbility(abilityDataToUse, captainLevel);

        // The banner is instantiated on the UI canvas and shows the card id together with the
        // ability.
        var canvas = CanvasController.GetCanvasOfType(CanvasController.CanvasType.UI);
        GameObject go = Instantiate(AbilityManagerData.Instance.AbilityBannerPrefab, canvas.transform);
        AbilityBannerView abv = go.GetComponent<AbilityBannerView>();
        abv.Init(data.id, abilityDataToUse.AbilityEnum);
    }

    private void _ActivateAbility(AbilityData abilityDataToUse, int level)
    {
        if (abilityDataToUse == null) {
            return;
        }
        int tempLevel = level;
        AbilityEnum abilityEnum = abilityDataToUse.AbilityEnum;
        // Duration and cooldown pairs set timers to the level-scaled value, overwriting any
        // earlier value for this ability. Every other pair becomes a stat modifier with the
        // ability as origin.
        foreach (CoffeeStatPair csp in abilityDataToUse.StatPairs) {
            if (csp.GetStat() == CoffeeStat.ability_duration) {
                abilityDurations[abilityEnum] = csp.GetModiferValue(tempLevel);
            }
            else if (csp.GetStat() == CoffeeStat.ability_cooldown) {
                SaveData.Instance.abilityCooldowns[abilityEnum] = csp.GetModiferValue(tempLevel);
            }
            else {
                float value = csp.GetModiferValue(tempLevel);
                StatController.UpdatePlayerStat(csp.GetStat(), abilityEnum, value);
            }
        }

        // Fires after the stats are applied, so the unleash_boutique handler runs with the
        // ability's own modifiers already in place.
        OnAbilityActive(abilityDataToUse.AbilityEnum);

        RecordsController.IncrementRecord(CoffeeRecord.CaptainAbilitiesUses);
    }

    private void CheckAbilityActivated(AbilityEnum abilityActivated)
    {
        if (abilityActivated == AbilityEnum.unleash_boutique) {
            EquipRandomWearablesToEmployees();
        }
    }

    private void CheckAbilityCooldown(AbilityEnum abilityActivated)
    {
        if (abilityActivated == AbilityEnum.unleash_boutique) {
            ResetRandomWearablesToEmployees();
        }
    }

    public void EquipRandomWearablesToEmployees()
    {
        GameScreen gs = GameScreen.Instance;
        List<CharacterView> employees = gs.GetAllEmployees();

        // Clears the employee-outfit modifiers before adding the random wearables' mods under
        // unleash_boutique. EndDuration later removes those mods.
        StatController.RemoveAllStatModifiersForOrigin(WearableSource.EmployeeOutfit);
        foreach (CharacterView ch in employees) {
            // Random.Range with int bounds excludes the upper value, so every index in the
            // wearable list can be picked. Several employees can get the same wearable.
            WearableData wearableData = WearableGameBalance.Instance.wearableData[Random.Range(0, WearableGameBalance.Instance.wearableData.Count)];

            // Add mods to employee to reflect 
            foreach (CoffeeStatPair csp in WearableManager.GetWearableData(wearableData.name).mods) {
                StatController.UpdatePlayerStat(csp.GetStat(), AbilityEnum.unleash_boutique, csp.value);
            }
            ch.SetupSingleWearable(wearableData.name);
        }
    }

    public void ResetRandomWearablesToEmployees()
    {
        GameScreen gs = GameScreen.Instance;
        gs.RefreshEmployeeOutfits();
    }

    public static Sprite GetAbilityIcon(AbilityEnum a)
    {
        return SpriteDataMapping<AbilityIcons>.Instance.GetIcon(a);
    }
}
