using UnityEngine;
using System.Collections.Generic;

namespace I2.Loc
{
    public class ToggleLanguage : MonoBehaviour
    {
        void Start()
        {
            // Invoke finds the method by name, so renaming test stops the loop.
            Invoke("test", 3);
        }

        void test()
        {
            List<string> Languages = LocalizationManager.GetAllLanguages();  // Get All the languages
            int index = Languages.IndexOf(LocalizationManager.CurrentLanguage);  // Look for current index
            if (index < 0) 	// If not found, use the first one
                index = 0;
            else
                index = (index + 1) % Languages.Count;  // Get the next one or the first if at the end
            LocalizationManager.CurrentLanguage = Languages[index];

            // Reschedules itself, repeating every 3 seconds.
            Invoke("test", 3);
        }
    }

}
