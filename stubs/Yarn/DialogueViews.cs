// Stand-in for Yarn Spinner 2 (Yarn.Unity dialogue views): the view base the runner hands lines and
// options to, the localized line and the option it presents.
using System;
using UnityEngine;
using Yarn.Markup;

namespace Yarn.Unity
{
    public class LocalizedLine
    {
        public string TextID;
        public string RawText;
        public string[] Substitutions;
        public MarkupParseResult Text;
        public string CharacterName;
        public MarkupParseResult TextWithoutCharacterName;
        public string[] Metadata;
    }

    public class DialogueOption
    {
        public int DialogueOptionID;
        public string TextID;
        public LocalizedLine Line;
        public bool IsAvailable;
    }

    public abstract class DialogueViewBase : MonoBehaviour
    {
        // Set by the runner: a view calls it to cut the current line short.
        public Action requestInterrupt;

        public virtual void DialogueStarted()
        {
        }

        public virtual void RunLine(LocalizedLine dialogueLine, Action onDialogueLineFinished)
        {
            onDialogueLineFinished?.Invoke();
        }

        public virtual void InterruptLine(LocalizedLine dialogueLine, Action onDialogueLineFinished)
        {
            onDialogueLineFinished?.Invoke();
        }

        public virtual void DismissLine(Action onDismissalComplete)
        {
            onDismissalComplete?.Invoke();
        }

        public virtual void RunOptions(DialogueOption[] dialogueOptions, Action<int> onOptionSelected)
        {
        }

        public virtual void DialogueComplete()
        {
        }

        public virtual void UserRequestedViewAdvancement()
        {
        }
    }
}
