using System;
using System.Collections.Generic;

namespace Mai
{
    /// <summary>
    /// Blocked while any owner holds it; each owner sets and unsets only its own hold, so
    /// several systems can block the same thing independently.
    /// </summary>
    [Serializable]
    public class Blocker<TOwner>
    {
        private readonly HashSet<TOwner> owners = new HashSet<TOwner>();

        /// <summary>
        /// Called with (isBlocked, wasBlocked) when the blocked state flips.
        /// </summary>
        public event Action<bool, bool> OnChange;

        public bool IsBlocked => owners.Count > 0;

        public void Set(TOwner owner)
        {
            Toggle(owner, true);
        }

        public void Unset(TOwner owner)
        {
            Toggle(owner, false);
        }

        public void Toggle(TOwner owner, bool toBlock)
        {
            var wasBlocked = IsBlocked;
            if (toBlock)
            {
                owners.Add(owner);
            }
            else
            {
                owners.Remove(owner);
            }

            if (wasBlocked != IsBlocked)
            {
                OnChange?.Invoke(IsBlocked, wasBlocked);
            }
        }
    }
}
