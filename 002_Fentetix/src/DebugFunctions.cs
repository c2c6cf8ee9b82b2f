/*
 * Declares an empty class deriving from SingletonBehaviour with itself as the type argument; it
 * adds no members of its own.
 */
using Coffee.UIExtensions;
using DG.Tweening;
using Fentetix;
using M8;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using M8.Animator;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class DebugFunctions : SingletonBehaviour<DebugFunctions>
{

}
