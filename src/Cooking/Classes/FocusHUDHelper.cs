/*
 * Drives three text typers for focused food. Show(string) types into the description typer only,
 * while Hide disables and blanks all three so no text is left over.
 */
using System;
using Cooking.Localization;
using RedBlueGames.Tools.TextTyper;
using UnityEngine;

namespace Cooking.Classes {
    [Serializable]
    public class FocusHUDHelper {
        [SerializeField]
        protected TextTyper nameCnTyper;
        [SerializeField]
        protected TextTyper nameEnTyper;
        [SerializeField]
        protected TextTyper descriptionTyper;

        public void Show(FoodConfig foodConfig) {
        }

        public void Show(string text) {
            this.ShowText(this.descriptionTyper, text);
        }

        public void Hide() {
            this.HideText(this.nameCnTyper);
            this.HideText(this.nameEnTyper);
            this.HideText(this.descriptionTyper);
        }

        private void ShowText(TextTyper typer, string text) {
            typer.TextComponent.enabled = true;
            typer.TypeText(text);
        }

        /// <summary>
        /// Disabling the component and emptying its text leaves nothing to reappear when ShowText
        /// later re-enables the component before typing.
        /// </summary>
        private void HideText(TextTyper typer) {
            typer.TextComponent.enabled = false;
            typer.TextComponent.text = "";
        }
    }
}
