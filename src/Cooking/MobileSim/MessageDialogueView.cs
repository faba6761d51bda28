using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Yarn.Unity;

namespace Cooking.MobileSim
{
    /// <summary>
    /// Hands the dialogue to the chat: a time stamp when it starts, each line as a message from
    /// its speaker, the available options as the chat's option buttons.
    /// </summary>
    public class MessageDialogueView : DialogueViewBase
    {
        [SerializeField] protected MessageApp messageApp;

        public override void DialogueStarted()
        {
            messageApp.AddTime();
        }

        public override void RunLine(LocalizedLine dialogueLine, Action onDialogueLineFinished)
        {
            StartCoroutine(RunLineCO(dialogueLine, onDialogueLineFinished));
        }

        public override void RunOptions(DialogueOption[] dialogueOptions, Action<int> onOptionSelected)
        {
            var options = dialogueOptions.Where(o => o.IsAvailable).ToArray();
            messageApp.RunOptions(options.Select(o => o.Line.TextWithoutCharacterName.Text).ToArray(),
                i => onOptionSelected(options[i].DialogueOptionID), true);
        }

        private IEnumerator RunLineCO(LocalizedLine line, Action onFinished)
        {
            yield return messageApp.SendMessage(line.CharacterName, line.TextWithoutCharacterName.Text);
            onFinished();
        }
    }
}
