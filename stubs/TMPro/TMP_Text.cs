// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro): the text and its
// settings are held, nothing is drawn; sizes are measured with a plain font model (narrow characters 0.55 em, spaces 0.3 em, CJK and emoji 1 em, lines 1.2 em plus
// lineSpacing / 100 em), wrapping at the rect width.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        const float NarrowEm = 0.55f;
        const float SpaceEm = 0.3f;
        const float WideEm = 1f;
        const float LineEm = 1.2f;

        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_lineSpacing;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public float fontSize
        {
            get => m_fontSize;
            set => m_fontSize = value;
        }

        public float lineSpacing
        {
            get => m_lineSpacing;
            set => m_lineSpacing = value;
        }

        /// <summary>The width of the text on one line per paragraph.</summary>
        public float preferredWidth => Measure(GetParsedText(), 0f).x;

        /// <summary>The height of the text wrapped at the rect width.</summary>
        public float preferredHeight => Measure(GetParsedText(), WrapWidth()).y;

        /// <summary>The text without its rich text tags.</summary>
        public string GetParsedText()
        {
            string source = m_text ?? string.Empty;
            var sb = new StringBuilder(source.Length);
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] == '<')
                {
                    int end = source.IndexOf('>', i + 1);
                    if (end > i + 1 && source.IndexOf('<', i + 1, end - i - 1) < 0)
                    {
                        i = end;
                        continue;
                    }
                }
                sb.Append(source[i]);
            }
            return sb.ToString();
        }

        float WrapWidth()
        {
            if (rectTransform == null)
            {
                return 0f;
            }
            return rectTransform.rect.width;
        }

        static bool IsWide(char c)
        {
            return char.IsHighSurrogate(c) || (c >= 0x1100 && (c <= 0x115F || (c >= 0x2E80 && c <= 0xA4CF)
                || (c >= 0xAC00 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F)
                || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6)));
        }

        float Advance(char c)
        {
            if (char.IsLowSurrogate(c))
            {
                return 0f;
            }
            if (c == ' ')
            {
                return SpaceEm * m_fontSize;
            }
            return (IsWide(c) ? WideEm : NarrowEm) * m_fontSize;
        }

        float LineHeight()
        {
            return Mathf.Max(0f, m_fontSize * (LineEm + m_lineSpacing * 0.01f));
        }

        Vector2 Measure(string parsed, float maxWidth)
        {
            if (string.IsNullOrEmpty(parsed))
            {
                return Vector2.zero;
            }
            int lines = CountLines(parsed, maxWidth, out float widest);
            return new Vector2(widest, lines * LineHeight());
        }

        /// <summary>Lines after wrapping at maxWidth (none if 0): a word that does not fit moves to
        /// the next line, wide characters may break anywhere, a word longer than a line breaks.</summary>
        int CountLines(string parsed, float maxWidth, out float widest)
        {
            int lines = 0;
            widest = 0f;
            foreach (string paragraph in parsed.Split('\n'))
            {
                lines++;
                float lineWidth = 0f;
                float runWidth = 0f;
                foreach (char c in paragraph)
                {
                    float w = Advance(c);
                    if (c == ' ' || c == '\t' || c == '\r')
                    {
                        lineWidth += c == '\r' ? 0f : w;
                        runWidth = 0f;
                        continue;
                    }
                    bool wide = IsWide(c);
                    if (wide)
                    {
                        runWidth = 0f;
                    }
                    if (maxWidth > 0f && lineWidth > 0f && lineWidth + w > maxWidth + 0.001f)
                    {
                        widest = Mathf.Max(widest, lineWidth - runWidth);
                        lines++;
                        if (runWidth > 0f && runWidth + w <= maxWidth)
                        {
                            lineWidth = runWidth + w;
                            runWidth += w;
                        }
                        else
                        {
                            lineWidth = w;
                            runWidth = wide ? 0f : w;
                        }
                        continue;
                    }
                    lineWidth += w;
                    runWidth = wide ? 0f : runWidth + w;
                }
                widest = Mathf.Max(widest, lineWidth);
            }
            return lines;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
