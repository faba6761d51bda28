/*
 * Replaces the {PLAYER_COLOR} placeholder in the main translation with the translated "Color/Red"
 * text, skipping empty translations.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CallbackNotification : MonoBehaviour
	{
		public void OnModifyLocalization()
		{
			if (string.IsNullOrEmpty(Localize.MainTranslation))
				return;

			string PlayerColor = LocalizationManager.GetTranslation("Color/Red"); 
			Localize.MainTranslation = Localize.MainTranslation.Replace("{PLAYER_COLOR}", PlayerColor);
		}
	}
}
