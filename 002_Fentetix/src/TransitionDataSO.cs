/*
 * Stores named UI transition definitions, each a list of tweens plus an optional paired transition
 * name, and looks them up by name. OnInit fills an instance dictionary from the inspector array
 * and, once, a static array of names. RefreshDataNames discards both and rebuilds them.
 * TransitionHolder keeps only a target name and resolves it through the singleton on each call.
 * The Show methods of TransitionTween drive Odin ShowIf attributes, so the inspector shows only
 * the fields that fit the chosen animation and ease.
 */
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "ScriptableObject/TransitionDataSO", fileName = "TransitionDataSO")]
public class TransitionDataSO : Fentetix.ScriptableSingleton<TransitionDataSO>
{
    public TransitionData[] transitionData;

    /// <summary>
    /// Keyed by TransitionData.name and filled only by OnInit.
    /// </summary>
    private Dictionary<string, TransitionData> m_data = new Dictionary<string, TransitionData>();

    /// <summary>
    /// Static, so every instance shares it, and it is rebuilt only when it is null, which
    /// RefreshDataNames forces.
    /// </summary>
    private static string[] _TransitionDataNames;
    public static string[] TransitionDataNames
    {
        get
        {
            return _TransitionDataNames;
        }
    }

    [Button]
    public void RefreshDataNames()
    {
        _TransitionDataNames = null;
        m_data = new Dictionary<string, TransitionData>();
        // Rebuilds through Instance rather than through this object, after clearing the static
        // names so they are computed again.
        Instance.OnInit();
    }

    protected override void OnInit()
    {
        base.OnInit();

        // Clearing first lets OnInit run again without Add failing on names that are already
        // present.
        m_data.Clear();

        for (int i = 0; i < transitionData.Length; i++)
        {
            // Two transitions with the same name make Add throw, which leaves the dictionary
            // partly filled and the names array unbuilt.
            m_data.Add(transitionData[i].name, transitionData[i]);
        }

        if (_TransitionDataNames == null)
        {
            _TransitionDataNames = new string[transitionData.Length];
            for (int i = 0; i < transitionData.Length; i++)
            {
                _TransitionDataNames[i] = transitionData[i].name;
            }
        }
    }

    public TransitionData GetTransition(string s)
    {
        // An unknown or renamed transition returns null, so callers have to check the result.
        if (m_data.ContainsKey(s))
        {
            return m_data[s];
        }
        return null;
    }

    [System.Serializable]
    public class TransitionData
    {
        public string name;
        public TransitionTween[] tweens;

        public string pairedTransition;
    }

    [System.Serializable]
    public class TransitionTween
    {
        public TransitionAnimationType animationType;
        public float delay;

        /// <summary>
        /// Odin finds the condition member by this string, so renaming a Show method without
        /// updating the string breaks the link.
        /// </summary>
        [ShowIf("ShowFloat", true)]
        public float startValueFloat;
        [ShowIf("ShowVector3", true)]
        public Vector3 startValueV3;
        [ShowIf("ShowVector2", true)]
        public Vector2 startValueV2;
        [ShowIf("ShowTransform", true)]
        public Transform startValueTransform;

        [ShowIf("ShowFloat", true)]
        public float endValueFloat;
        [ShowIf("ShowVector3", true)]
        public Vector3 endValueV3;
        [ShowIf("ShowVector2", true)]
        public Vector2 endValueV2;
        [ShowIf("ShowTransform", true)]
        public Transform endValueTransform;

        public Ease easeType = Ease.OutQuad;
        public float duration = 0.3f;

        /// <summary>
        /// Shown only for Back eases, as ShowOvershoot below decides.
        /// </summary>
        [ShowIf("ShowOvershoot", true)]
        public float overshoot = 1.70158f;

        [ShowIf("ShowColor", true)]
        public Color startValueColor = new Color(1f, 1f, 1f, 1f);
        [ShowIf("ShowString", true)]
        public string startValueString = string.Empty;
        [ShowIf("ShowRect", true)]
        public Rect startValueRect = new Rect(0F, 0F, 0F, 0F);

        [ShowIf("ShowColor", true)]
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        [ShowIf("ShowString", true)]
        public string endValueString = string.Empty;
        [ShowIf("ShowRect", true)]
        public Rect endValueRect = new Rect(0F, 0F, 0F, 0F);

        private bool ShowOvershoot()
        {
            switch (easeType)
            {
                case Ease.InBack:
                case Ease.OutBack:
                case Ease.InOutBack:
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Vector3 values appear only for LocalMove and float values only for Fade. The remaining
        /// Show methods return false, which keeps those fields hidden.
        /// </summary>
        private bool ShowVector3()
        {
            switch (animationType)
            {
                case TransitionAnimationType.LocalMove:
                    return true;
            }
            return false;
        }

        private bool ShowFloat()
        {
            switch (animationType)
            {
                case TransitionAnimationType.Fade:
                    return true;
                case TransitionAnimationType.LocalMove:
                    return false;
                default:
                    return false;
            }
        }

        private bool ShowVector2()
        {
            return false;
        }

        private bool ShowColor()
        {
            return false;
        }

        private bool ShowString()
        {
            return false;
        }

        private bool ShowRect()
        {
            return false;
        }

        private bool ShowTransform()
        {
            return false;
        }
    }
}

[System.Serializable]
public class TransitionHolder
{
    public string targetName;

    /// <summary>
    /// Resolves targetName through the singleton on every call and returns null when no transition
    /// has that name.
    /// </summary>
    public TransitionDataSO.TransitionData GetTransition()
    {
        return TransitionDataSO.Instance.GetTransition(targetName);
    }
}
