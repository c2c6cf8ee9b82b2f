// Stand-in for I2 Localization (I2.Loc): terms looked up in the shipped language data, parameters filled in.
//
// Language data: Resources/I2Languages (a TextAsset, e.g. Resources/I2Languages.json), a JSON object whose
// keys are language names, each holding an object of term -> translation.
// The first language is the current one. A term the data lacks (or no data at all) comes back as the term.
// Parameters are written {[NAME]} in a translation and filled from LocalizationParamsManager.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, Dictionary<string, string>> languages;
        private static string currentLanguage;

        private static void EnsureLoaded()
        {
            if (languages != null)
                return;
            languages = new Dictionary<string, Dictionary<string, string>>();
            TextAsset asset = Resources.Load<TextAsset>("I2Languages");
            if (asset != null && !string.IsNullOrEmpty(asset.text))
                languages = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text) ?? languages;
            foreach (string name in languages.Keys)
            {
                currentLanguage = name;
                break;
            }
        }

        public static string GetTranslation(string term)
        {
            if (string.IsNullOrEmpty(term))
                return term;
            EnsureLoaded();
            Dictionary<string, string> terms;
            string text;
            if (currentLanguage != null && languages.TryGetValue(currentLanguage, out terms) && terms != null && terms.TryGetValue(term, out text))
                return text;
            return term;
        }

        public static string ApplyParameters(string text, Dictionary<string, string> parameters)
        {
            if (string.IsNullOrEmpty(text) || parameters == null)
                return text;
            foreach (KeyValuePair<string, string> p in parameters)
                text = text.Replace("{[" + p.Key + "]}", p.Value);
            return text;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term)
        {
            return LocalizationManager.GetTranslation(term);
        }
    }

    /// <summary>Writes its term's translation into the TMP or UI Text on its GameObject.</summary>
    public class Localize : MonoBehaviour
    {
        public string mTerm = "";

        private void OnEnable()
        {
            OnLocalize();
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize(true);
        }

        public void OnLocalize(bool force = false)
        {
            if (!force && (!enabled || !gameObject.activeInHierarchy))
                return;
            if (string.IsNullOrEmpty(mTerm))
                return;

            string text = LocalizationManager.GetTranslation(mTerm);
            foreach (LocalizationParamsManager paramsManager in GetComponents<LocalizationParamsManager>())
                text = LocalizationManager.ApplyParameters(text, paramsManager.Parameters);

            TMPro.TMP_Text tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null)
            {
                tmp.text = text;
                return;
            }
            UnityEngine.UI.Text uiText = GetComponent<UnityEngine.UI.Text>();
            if (uiText != null)
                uiText.text = text;
        }
    }

    /// <summary>Holds {[NAME]} parameter values for the Localize components on its GameObject.</summary>
    public class LocalizationParamsManager : MonoBehaviour
    {
        internal readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

        public void SetParameterValue(string name, string value, bool localize = true)
        {
            Parameters[name] = localize ? LocalizationManager.GetTranslation(value) : value;
            foreach (Localize loc in GetComponents<Localize>())
                loc.OnLocalize();
        }
    }
}
