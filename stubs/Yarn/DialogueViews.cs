// Stand-in for Yarn Spinner 2 (Yarn.Unity dialogue views): the view base the runner hands lines and
// options to, the localized line and the option it presents.
using System;
using UnityEngine;
using Yarn.Markup;

namespace Yarn.Unity
{
    public class LocalizedLine
    {
        public string CharacterName;
        public MarkupParseResult TextWithoutCharacterName;
    }

    public class DialogueOption
    {
        public int DialogueOptionID;
        public LocalizedLine Line;
        public bool IsAvailable;
    }

    public abstract class DialogueViewBase : MonoBehaviour
    {
        public virtual void DialogueStarted()
        {
        }

        public virtual void RunLine(LocalizedLine dialogueLine, Action onDialogueLineFinished)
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
    }
}
