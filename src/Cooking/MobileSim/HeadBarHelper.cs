using System;
using Mai.Prototype;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking.MobileSim
{
    /// <summary>
    /// The phone's status bar: the in-game clock, the unread message badge, and colours taken
    /// from the app on screen. Driven by PhoneOS.
    /// </summary>
    [Serializable]
    public class HeadBarHelper
    {
        [SerializeField] protected Image barBackground;
        [SerializeField] protected TMP_Text clockTextComp;
        [SerializeField] protected GameObject unreadBadge;
        [SerializeField] protected TMP_Text unreadCountTextComp;
        [SerializeField] protected IntervalChecker clockUpdateInterval = new IntervalChecker { interval = 1f };

        protected int messageCount;

        public void Awake()
        {
            messageCount = 0;
            UpdateBadge();
            UpdateClock();
        }

        public void Update(float deltaTime)
        {
            if (clockUpdateInterval.Check(deltaTime))
            {
                UpdateClock();
            }
        }

        /// <summary>
        /// Recolours the bar for app: its background behind, its foreground for the clock.
        /// </summary>
        public void HandleSwitchApp(BaseApp app)
        {
            if (barBackground != null)
            {
                barBackground.color = app.background;
            }
            if (clockTextComp != null)
            {
                clockTextComp.color = app.foreground;
            }
        }

        public void AddMessageCount(int count)
        {
            messageCount += count;
            UpdateBadge();
        }

        public void ResetMessageCount()
        {
            messageCount = 0;
            UpdateBadge();
        }

        protected void UpdateBadge()
        {
            if (unreadBadge != null)
            {
                unreadBadge.SetActive(messageCount > 0);
            }
            if (unreadCountTextComp != null)
            {
                unreadCountTextComp.text = messageCount.ToString();
            }
        }

        /// <summary>
        /// Shows the level's clock (its start time plus the time played), or the real time
        /// outside a level.
        /// </summary>
        protected void UpdateClock()
        {
            if (clockTextComp == null)
            {
                return;
            }
            var time = LevelManager.Instance ? LevelManager.Instance.GetCurrentTime() : DateTime.Now;
            clockTextComp.text = time.ToString("HH:mm");
        }
    }
}
