/*
 * Data for one button's HUD slot: its UI root and text, plus the enabled flag, guide and owner
 * that HudController tracks.
 */
using Rewired.Dev;
using UnityEngine;

namespace Cooking{
    [System.Serializable]
    public class OperationGuideGroup{
        public GameObject root;
        public TMPro.TMP_Text textComp;

        public bool isEnabled;
        public string guide;
        public object user;
    }
}
