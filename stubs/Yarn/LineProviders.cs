// Stand-in for Yarn Spinner 2 (Yarn.Unity line providers): a line's text in the chosen language.
// The base text comes from the dialogue file; another language comes from Data/Dialogue-<code>.csv
// (a Yarn strings table: header with "id" and "text" columns) when the game ships one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Yarn.Markup;

namespace Yarn.Unity
{
    public abstract class LineProviderBehaviour : MonoBehaviour
    {
        public YarnProject YarnProject { get; set; }

        public abstract LocalizedLine GetLocalizedLine(Line line);
    }

    public class TextLineProvider : LineProviderBehaviour
    {
        public string textLanguageCode = "en";

        readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

        public override LocalizedLine GetLocalizedLine(Line line)
        {
            string raw = null;
            var table = GetTable(textLanguageCode);
            if (table == null || !table.TryGetValue(line.ID, out raw))
            {
                if (YarnProject == null || !YarnProject.baseStrings.TryGetValue(line.ID, out raw))
                {
                    raw = line.ID;
                }
            }
            string text = raw;
            var substitutions = line.Substitutions ?? new string[0];
            for (int i = 0; i < substitutions.Length; i++)
            {
                text = text.Replace("{" + i + "}", substitutions[i]);
            }
            // "Name: text" names the character (the first unescaped colon).
            string character = null;
            string withoutCharacter = text;
            int colon = text.IndexOf(':');
            if (colon > 0)
            {
                character = text.Substring(0, colon).Trim();
                withoutCharacter = text.Substring(colon + 1).TrimStart();
            }
            return new LocalizedLine
            {
                CharacterName = character,
                TextWithoutCharacterName = new MarkupParseResult(withoutCharacter)
            };
        }

        Dictionary<string, string> GetTable(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            if (tables.TryGetValue(code, out var table))
            {
                return table;
            }
            // Yarn Spinner's TextLineProvider takes localized text from the Yarn Project's
            // localizations, but this stub reads Data/Dialogue-<code>.csv beside the program
            // instead. It caches the result for each code, so a missing or empty file is stored as
            // null and is never read again.
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "Dialogue-" + code + ".csv");
            if (File.Exists(path))
            {
                var rows = ReadCsv(File.ReadAllText(path).Replace("\r\n", "\n"));
                if (rows.Count > 0)
                {
                    int id = rows[0].IndexOf("id");
                    int textColumn = rows[0].IndexOf("text");
                    table = new Dictionary<string, string>();
                    for (int r = 1; r < rows.Count && id >= 0 && textColumn >= 0; r++)
                    {
                        if (rows[r].Count > Math.Max(id, textColumn))
                        {
                            table[rows[r][id]] = rows[r][textColumn];
                        }
                    }
                }
            }
            tables[code] = table;
            return table;
        }

        static List<List<string>> ReadCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',' || c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == '\n')
                    {
                        rows.Add(row);
                        row = new List<string>();
                    }
                }
                else
                {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
