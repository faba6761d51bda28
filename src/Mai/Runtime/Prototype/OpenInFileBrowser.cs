using System;
using System.Diagnostics;

namespace Mai.Runtime.Prototype
{
    public static class OpenInFileBrowser
    {
        /// <summary>
        /// Shows the folder (or file) at path in the system's file browser.
        /// </summary>
        public static void Open(string path)
        {
            try
            {
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning($"Can't open {path}: {e.Message}");
            }
        }
    }
}
