/*
 * Loads a localized CSV text asset whose first row holds language codes and whose later rows each
 * hold one line in every language. It then hands those lines out one at a time in the current
 * language. Load must run before GetNextLine. Rows may be shuffled once at load, and when the rows
 * run out the read position either wraps or stops, depending on loop.
 */
using System.Collections.Generic;

using I2.Loc;

using UnityEngine;

namespace Cooking.MobileSim
{
    [System.Serializable]
    public class CSVFile
    {
        public TextAsset file;
        public bool loop;
        public bool randomize = true;

        protected Dictionary<string, int> langToIndex;
        protected string[][] lines;
        protected int currentIndex;
        
        public void Load()
        {
            langToIndex = new Dictionary<string, int>();
            var rows = LocalizationReader.ReadCSV(file.text);
            var headers = rows[0];

            for (int i = 0; i < headers.Length; i++)
            {
                // Maps each header cell to its column index, so the current language code can pick
                // a column in GetNextLine.
                langToIndex[headers[i]] = i;
            }

            lines = new string[rows.Count - 1][];
            for (int i = 1; i < rows.Count; i++)
            {
                lines[i - 1] = rows[i];
            }

            if (randomize) RandomHelper.Shuffle(lines);
        }

        public string GetNextLine()
        {
            if (currentIndex >= lines.Length)
            {
                if (loop) currentIndex %= lines.Length;
                else return null;
            }

            var line = lines[currentIndex++];
            var langCode = LocalizationManager.CurrentLanguageCode;
            if (!langToIndex.ContainsKey(langCode))
            {
                Debug.LogError($"{langCode} is not supported in {file.name}");
                return "ERROR, unknown language";
            }
            // A row shorter than the header would leave this column missing.
            return line[langToIndex[langCode]];
        }
    }
}
