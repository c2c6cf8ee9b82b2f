/*
 * Builds a fixed table of named tween settings once, on the static class's first use. PresetNames
 * is taken from the same dictionary, so each name has an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public static class DOTweenPresetsData {
    public static string[] PresetNames;
    public static Dictionary<string, DOTweenPreset> Presets;

    static DOTweenPresetsData() {
        Dictionary<string, DOTweenPreset> dict = new Dictionary<string, DOTweenPreset>();
        // "none" maps to null, so a lookup can succeed and still return no preset.
        dict.Add("none", null);
        // Yoyo with two loops scales down to 0.9 and back, returning to the original size after
        // 0.2 seconds.
        dict.Add("ButtonDepress", new DOTweenPreset {
            tween = DOTweenAnimationType.Scale,
            duration = 0.1f,
            ease = Ease.Linear,
            loop = LoopType.Yoyo,
            loopCount = 2,
            uniformScale = true,
            targetType = typeof(float),
            floatTarget = 0.9f
        });
        // Ease is not set here or in QuickPop, so both keep the field default of OutQuad.
        dict.Add("Pop", new DOTweenPreset {
            tween = DOTweenAnimationType.Scale,
            duration = 0.5f,
            loop = LoopType.Yoyo,
            loopCount = 2,
            uniformScale = true,
            targetType = typeof(float),
            floatTarget = 1.4f
        });
        dict.Add("QuickPop", new DOTweenPreset {
            tween = DOTweenAnimationType.Scale,
            duration = 0.15f,
            loop = LoopType.Yoyo,
            loopCount = 2,
            uniformScale = true,
            targetType = typeof(float),
            floatTarget = 1.25f
        });
        Presets = dict;
        PresetNames = Presets.Keys.ToArray<string>();
    }
}

[Serializable]
public class DOTweenPreset {
    public DOTweenAnimationType tween = DOTweenAnimationType.Scale;
    public float duration = 1;
    public Ease ease = Ease.OutQuad;
    public bool autoPlay;
    public bool autoKill;
    public bool ignoreTimeScale;
    public float delay;
    public LoopType loop;
    public int loopCount = 1;
    public bool tweenFrom;
    public bool uniformScale;
    public bool relative;
    /// <summary>
    /// The presets pair typeof(float) with floatTarget and leave v3Target unset.
    /// </summary>
    public Type targetType;
    public float floatTarget;
    public Vector3 v3Target;
}
