// Stand-in for I2 Localization (I2.Loc.LocalizationReader): CSV text to rows of fields.
using System.Collections.Generic;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationReader
    {
        // Rows end at '\n' only ('\r' is kept as text); quoted fields may hold separators, newlines
        // and "" for a quote. A blank line gives a row with one empty field; a final newline adds no row.
        public static List<string[]> ReadCSV(string Text)
        {
            var rows = new List<string[]>();
            var fields = new List<string>();
            var field = new StringBuilder();
            bool inQuotes = false;
            bool rowOpen = false;
            for (int i = 0; i < Text.Length; i++)
            {
                char c = Text[i];
                rowOpen = true;
                if (inQuotes)
                {
                    if (c == '"')
                    {
                        if (i + 1 < Text.Length && Text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    inQuotes = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                    rows.Add(fields.ToArray());
                    fields.Clear();
                    rowOpen = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            if (rowOpen)
            {
                fields.Add(field.ToString());
                rows.Add(fields.ToArray());
            }
            return rows;
        }
    }
}
