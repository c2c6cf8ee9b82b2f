/*
 * Picks random looks for generated characters through one lazily created instance reached via the
 * instance property. Normal skin tones are drawn without repeats until all five have been used,
 * after which the cycle starts over. Zombie skins and genders are drawn uniformly on each call.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

public class SkinToneController
{
    private List<CharacterSkin> characterSkinsAlreadyRolled = new List<CharacterSkin>();

    private static List<CharacterSkin> characterSkinsToBeRolled = new List<CharacterSkin>()
        {
            CharacterSkin.LightSkin,
            CharacterSkin.LightMediumSkin,
            CharacterSkin.MediumSkin,
            CharacterSkin.MediumDarkSkin,
            CharacterSkin.DarkSkin
        };

    private static List<CharacterSkin> zombieSkinsToBeRolled = new List<CharacterSkin>()
        {
            CharacterSkin.ZombieGreen,
            CharacterSkin.ZombiePurple
        };

    /// <summary>
    /// Json.NET writes and reads this enum by name rather than by number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CharacterSkin { LightSkin, LightMediumSkin, MediumSkin, MediumDarkSkin, DarkSkin, ZombieGreen, ZombiePurple }

    private static SkinToneController Instance;

    public CharacterSkin GetRandomSkinTone()
    {
        List<CharacterSkin> characterSkins = new List<CharacterSkin>(characterSkinsToBeRolled);

        // Once every tone has been rolled the history clears: after five picks, the sixth may be
        // any tone again.
        if (characterSkinsAlreadyRolled.Count >= characterSkinsToBeRolled.Count)
        {
            characterSkinsAlreadyRolled.Clear();
        }

        foreach (var alreadyrolled in characterSkinsAlreadyRolled)
        {
            characterSkins.Remove(alreadyrolled);
        }

        // UnityEngine's integer Random.Range excludes the maximum, so the index runs from 0 to
        // Count minus one over the tones not yet rolled.
        CharacterSkin skinTone = characterSkins[UnityEngine.Random.Range(0, characterSkins.Count)];

        characterSkinsAlreadyRolled.Add(skinTone);

        return skinTone;
    }

    public CharacterSkin GetRandomZombieSkinTone()
    { 
        CharacterSkin skinTone = zombieSkinsToBeRolled[UnityEngine.Random.Range(0, zombieSkinsToBeRolled.Count)];
        return skinTone;
    }

    public CharacterGender GetRandomGender()
    {
        // Every CharacterGender value has an equal chance, drawn with a new System.Random each
        // call.
        Array values = Enum.GetValues(typeof(CharacterGender));
        System.Random random = new System.Random();
        CharacterGender rolledGender = (CharacterGender)values.GetValue(random.Next(values.Length));

        return rolledGender;
    }

    public static SkinToneController instance
    {
        get
        {
            if (Instance == null)
            {
                Instance = new SkinToneController();
            }
            return Instance;
        }

    }
}
