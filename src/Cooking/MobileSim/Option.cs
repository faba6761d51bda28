using System;

namespace Cooking.MobileSim
{
    /// <summary>
    /// One answer the player can pick; ID is reported back when it is picked.
    /// </summary>
    [Serializable]
    public class Option
    {
        public int ID;
        public string text;

        public Option(int id, string text)
        {
            ID = id;
            this.text = text;
        }
    }
}
