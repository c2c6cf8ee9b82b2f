// Stand-in for the Coffee UIEffect plugin (Coffee.UIExtensions): effect components that keep what is set on them; nothing is drawn.
using Newtonsoft.Json;
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIEffect : MonoBehaviour
    {
        [SerializeField, JsonProperty("effectColor")] Color m_EffectColor = Color.white;
        [SerializeField, JsonProperty("toneLevel")] float m_ToneLevel = 1f;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public float toneLevel { get { return m_ToneLevel; } set { m_ToneLevel = Mathf.Clamp01(value); } }

        // The game's own addition to the effect: set while a shared fade waits for alpha to reach zero.
        public bool WaitforZeroAlpha { get; set; }
    }

    public class UIShiny : MonoBehaviour
    {
        [SerializeField, JsonProperty("location")] float m_Location;

        public float location { get { return m_Location; } set { m_Location = Mathf.Clamp01(value); } }
    }

    public class UIShadow : MonoBehaviour { }
}

// Imported by the game only; each namespace holds one placeholder type so the import resolves.
namespace Coffee.UIEffects
{
    internal static class ImportedOnly { }
}

namespace Coffee.UIParticleExtensions
{
    internal static class ImportedOnly { }
}
