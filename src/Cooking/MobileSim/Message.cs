using System;
using UnityEngine;

namespace Cooking.MobileSim
{
    /// <summary>
    /// One chat message: who sent it, its text, and an optional photo.
    /// </summary>
    [Serializable]
    public class Message
    {
        /// <summary>
        /// Sender name of the player's own messages.
        /// </summary>
        public const string Me = "Me";

        public string sender;
        public string text;
        public Texture2D photo;

        public bool IsFromMe => sender == Me;
    }
}
