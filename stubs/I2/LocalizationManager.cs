// Stand-in for I2 Localization (I2.Loc): the current language and the translations read from the
// CSV the game ships (Data/Localization.csv, columns Key,en-US,zh-CN); a change raises OnLocalizeEvent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        static readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        static readonly List<string> languageNames = new List<string>();
        static readonly List<string> languageCodes = new List<string>();
        static bool loaded;
        static string currentLanguage;
        static string currentLanguageCode;

        public static readonly List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        public static event OnLocalizeCallback OnLocalizeEvent;

        public static string CurrentLanguage
        {
            get
            {
                EnsureLoaded();
                return currentLanguage;
            }
            set
            {
                EnsureLoaded();
                int index = languageNames.IndexOf(value);
                if (index >= 0)
                {
                    SetLanguage(index);
                }
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                EnsureLoaded();
                return currentLanguageCode;
            }
            set
            {
                EnsureLoaded();
                int index = languageCodes.IndexOf(value);
                if (index >= 0)
                {
                    SetLanguage(index);
                }
            }
        }

        public static CultureInfo CurrentCulture
        {
            get
            {
                try
                {
                    return CultureInfo.GetCultureInfo(CurrentLanguageCode ?? "");
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }

        // Null when the term is unknown; an empty cell falls back to the first language that has text.
        public static string GetTranslation(string Term)
        {
            EnsureLoaded();
            if (Term == null || !terms.TryGetValue(Term, out var row))
            {
                return null;
            }
            int index = languageCodes.IndexOf(currentLanguageCode);
            if (index >= 0 && !string.IsNullOrEmpty(row[index]))
            {
                return row[index];
            }
            foreach (var text in row)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            return null;
        }

        public static bool HasLanguage(string Language)
        {
            EnsureLoaded();
            return languageNames.Contains(Language);
        }

        public static List<string> GetAllLanguages()
        {
            EnsureLoaded();
            return new List<string>(languageNames);
        }

        // Replaces each {[NAME]} by the first value a registered parameter manager gives for NAME.
        public static void ApplyLocalizationParams(ref string translation)
        {
            if (string.IsNullOrEmpty(translation))
            {
                return;
            }
            int start = translation.IndexOf("{[", StringComparison.Ordinal);
            while (start >= 0)
            {
                int end = translation.IndexOf("]}", start + 2, StringComparison.Ordinal);
                if (end < 0)
                {
                    break;
                }
                string name = translation.Substring(start + 2, end - start - 2);
                string value = null;
                foreach (var manager in ParamManagers)
                {
                    value = manager.GetParameterValue(name);
                    if (value != null)
                    {
                        break;
                    }
                }
                if (value != null)
                {
                    translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                    start = translation.IndexOf("{[", start + value.Length, StringComparison.Ordinal);
                }
                else
                {
                    start = translation.IndexOf("{[", end + 2, StringComparison.Ordinal);
                }
            }
        }

        /// <summary>
        /// Nothing is stored here. I2 Localization also saves the chosen language so it comes back
        /// on the next start.
        /// </summary>
        static void SetLanguage(int index)
        {
            if (languageCodes[index] == currentLanguageCode && languageNames[index] == currentLanguage)
            {
                return;
            }
            currentLanguage = languageNames[index];
            currentLanguageCode = languageCodes[index];
            OnLocalizeEvent?.Invoke();
        }

        /// <summary>
        /// Reads the file only once. In I2 Localization the terms come from LanguageSource assets
        /// instead.
        /// </summary>
        static void EnsureLoaded()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "Localization.csv");
            if (!File.Exists(path))
            {
                Debug.LogWarning("I2 Localization: no translations at " + path);
                return;
            }
            var rows = LocalizationReader.ReadCSV(File.ReadAllText(path).Replace("\r\n", "\n"));
            if (rows.Count == 0)
            {
                return;
            }
            // Header: Key, then one column per language, either "en-US" or "English [en-US]".
            var header = rows[0];
            for (int i = 1; i < header.Length; i++)
            {
                string column = header[i].Trim();
                int bracket = column.IndexOf('[');
                if (bracket > 0 && column.EndsWith("]"))
                {
                    languageNames.Add(column.Substring(0, bracket).Trim());
                    languageCodes.Add(column.Substring(bracket + 1, column.Length - bracket - 2));
                }
                else
                {
                    languageNames.Add(column);
                    languageCodes.Add(column);
                }
            }
            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                if (row.Length == 0 || string.IsNullOrEmpty(row[0]))
                {
                    continue;
                }
                var texts = new string[languageCodes.Count];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = i + 1 < row.Length ? row[i + 1] : "";
                }
                terms[row[0]] = texts;
            }
            // Starts in the first language column. I2 Localization instead restores a saved choice
            // or picks one from the device language.
            if (languageCodes.Count > 0)
            {
                currentLanguage = languageNames[0];
                currentLanguageCode = languageCodes[0];
            }
        }
    }
}
