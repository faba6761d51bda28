// Stand-in for RedBlueGames TextTyper (the game's modified copy): types a text into the TMP_Text on
// its object one character per print delay on the frame loop, rich-text tags printed whole, so the
// text ends as the full string; then raises PrintCompleted.
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace RedBlueGames.Tools.TextTyper
{
    public class TextTyper : MonoBehaviour
    {
        [SerializeField]
        float printDelaySetting = 0.02f;

        [SerializeField]
        UnityEvent printCompleted = new UnityEvent();

        string fullText = "";
        int printedLength;
        float printDelay;
        float untilNext;
        bool typing;

        /// <summary>The delay between characters used when TypeText gets none (or one of 0 or less).</summary>
        public float PrintDelaySetting
        {
            set => printDelaySetting = value;
        }

        public UnityEvent PrintCompleted => printCompleted;

        public TMP_Text TextComponent => GetComponent<TMP_Text>();

        public void TypeText(string text, float printDelay = -1f)
        {
            fullText = text ?? "";
            this.printDelay = printDelay > 0f ? printDelay : printDelaySetting;
            printedLength = 0;
            untilNext = 0f;
            typing = true;
            var textComponent = TextComponent;
            if (textComponent != null)
            {
                textComponent.text = "";
            }
        }

        /// <summary>Stops typing and clears the text.</summary>
        public void Clean()
        {
            typing = false;
            fullText = "";
            printedLength = 0;
            var textComponent = TextComponent;
            if (textComponent != null)
            {
                textComponent.text = "";
            }
        }

        void Update()
        {
            if (!typing)
            {
                return;
            }
            untilNext -= Time.deltaTime;
            while (typing && untilNext <= 0f)
            {
                printedLength = NextEnd(fullText, printedLength);
                var textComponent = TextComponent;
                if (textComponent != null)
                {
                    textComponent.text = fullText.Substring(0, printedLength);
                }
                if (printedLength >= fullText.Length)
                {
                    typing = false;
                    printCompleted.Invoke();
                    return;
                }
                untilNext += printDelay;
            }
        }

        /// <summary>The end of the printed part after one more visible character; tags around it come whole.</summary>
        static int NextEnd(string text, int from)
        {
            int i = SkipTags(text, from);
            if (i < text.Length)
            {
                i++;
            }
            return SkipTags(text, i);
        }

        static int SkipTags(string text, int i)
        {
            while (i < text.Length && text[i] == '<')
            {
                int close = text.IndexOf('>', i + 1);
                int nextOpen = text.IndexOf('<', i + 1);
                if (close < 0 || (nextOpen >= 0 && nextOpen < close))
                {
                    break;
                }
                i = close + 1;
            }
            return i;
        }
    }
}
