/*
 * Stand-in for I2 Localization's LocalizationManager (I2.Loc): the current language and the term
 * lookup. The first source is read, on first use, from the tab-separated table in the TextAsset
 * "I2Languages" in Resources. The current language starts as the first language of the sources;
 * setting it accepts a language of the sources, also by the start of its name ("English" ->
 * "English (United States)"), and ignores any other value. Everything is read afresh after a frame
 * loop reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static List<LanguageSource> sources;
        private static string currentLanguage;

        static LocalizationManager()
        {
            FrameLoop.OnReset += () =>
            {
                sources = null;
                currentLanguage = null;
            };
        }

        public static List<LanguageSource> Sources
        {
            get
            {
                if (sources == null)
                {
                    var source = new LanguageSource();
                    var table = Resources.Load<TextAsset>("I2Languages");
                    if (table != null)
                    {
                        source.Import_CSV(string.Empty, table.text, eSpreadsheetUpdateMode.Replace, '\t');
                    }
                    else
                    {
                        Debug.LogError("I2 Localization: no I2Languages table in Resources.");
                    }
                    sources = new List<LanguageSource> { source };
                }
                return sources;
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage != null && HasLanguage(currentLanguage))
                {
                    return currentLanguage;
                }
                foreach (LanguageSource source in Sources)
                {
                    if (source.mLanguages.Count > 0)
                    {
                        return source.mLanguages[0].Name;
                    }
                }
                return "";
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                if (HasLanguage(value))
                {
                    currentLanguage = value;
                    return;
                }
                foreach (LanguageSource source in Sources)
                {
                    LanguageData match = source.mLanguages.Find(l => l.Name.StartsWith(value, System.StringComparison.Ordinal));
                    if (match != null)
                    {
                        currentLanguage = match.Name;
                        return;
                    }
                }
            }
        }

        /// <summary>The term's text in the current language, or the term itself where there is none.</summary>
        public static string GetTranslation(string Term)
        {
            if (Term == null)
            {
                return null;
            }
            string language = CurrentLanguage;
            foreach (LanguageSource source in Sources)
            {
                string text = source.GetText(Term, source.GetLanguageIndex(language));
                if (text != null)
                {
                    return text;
                }
            }
            return Term;
        }

        /// <summary>
        /// Refreshes the texts of the scene's Localize components. The game's texts are all set
        /// from code through GetTranslation, so there are none to refresh.
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
        }

        private static bool HasLanguage(string language)
        {
            foreach (LanguageSource source in Sources)
            {
                if (source.GetLanguageIndex(language) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
