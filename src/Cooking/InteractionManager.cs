/*
 * Decides each LateUpdate which of the food moving, seasoning box, food placer and world click
 * managers may act, so one drag keeps the others idle. Blockers let callers switch them off. It
 * also exposes whether everything is idle and whether knife clicks are allowed.
 */
using Cooking.Seasoning;
using Mai.Utils;
using QFSW.QC;
using UnityEngine;

namespace Cooking
{
    public class InteractionManager : MonoSingleton<InteractionManager>
    {
        [SerializeField] protected bool debug;

        [SerializeField] protected FoodMovingManager foodMovingManager;
        public FoodMovingManager FoodMovingManager => foodMovingManager;
        [SerializeField] protected SeasoningBoxManager seasoningBoxManager;
        [SerializeField] protected WorldClickManager worldClickManager;
        [SerializeField] protected FoodPlacerMovingManager foodPlacerMovingManager;

        public Mai.Blocker<Component> allBlocker = new();
        public Mai.Blocker<Component> foodMovingBlocker = new();
        public Mai.Blocker<Component> seasoningBoxBlocker = new();
        public Mai.Blocker<Component> worldClickBlocker = new();
        public Mai.Blocker<Component> foodPlacerBlocker = new();

        public bool isInEatingMode;
        public bool isKnifeClickEnabled = true;

        bool isWaiting = true;
        public bool IsWaiting => isWaiting;

        protected bool appQuit;

        private void OnEnable()
        {
            SetActive(true);
        }

        /// <summary>
        /// During application quit it skips pushing deactivation into the managers.
        /// </summary>
        private void OnDisable()
        {
            if (appQuit == true) return;

            SetActive(false);
        }
        private void OnApplicationQuit()
        {
            appQuit = true;
        }

        private void LateUpdate()
        {
                // Food counts as busy even when only highlighted, since IsInteracting covers
                // highlighting as well.
                bool isFoodDragging = foodMovingManager.IsInteracting;
                bool isSeasoningBoxDragging = seasoningBoxManager.IsDragging;
                bool isFoodPlacerDragging = foodPlacerMovingManager.IsDragging;

                // Idle only when nothing is dragged or highlighted and no global block is set.
                isWaiting = !isFoodDragging && !isSeasoningBoxDragging && !isFoodPlacerDragging && !allBlocker.IsBlocked;

                // Each manager is on unless the global blocker or its own blocker is set, or
                // another manager is dragging; a manager's own activity never switches it off.
                foodMovingManager.SetActive(!allBlocker.IsBlocked && !foodMovingBlocker.IsBlocked && !isSeasoningBoxDragging && !isFoodPlacerDragging);
                seasoningBoxManager.SetActive(!allBlocker.IsBlocked && !seasoningBoxBlocker.IsBlocked && !isFoodDragging && !isFoodPlacerDragging);
                worldClickManager.SetActive(!allBlocker.IsBlocked && !worldClickBlocker.IsBlocked && !isFoodDragging && !isSeasoningBoxDragging && !isFoodPlacerDragging);
                foodPlacerMovingManager.SetActive(!allBlocker.IsBlocked && !foodPlacerBlocker.IsBlocked && !isSeasoningBoxDragging && !isFoodDragging);
                // Knife clicks follow the same rule as world clicks.
                isKnifeClickEnabled = allBlocker.IsBlocked == false && worldClickBlocker.IsBlocked == false && isFoodDragging == false && isSeasoningBoxDragging == false && isFoodPlacerDragging == false;
        }

        protected void SetActive(bool toActive)
        {
                seasoningBoxManager.SetActive(toActive);
                foodMovingManager.SetActive(toActive);
                worldClickManager.SetActive(toActive);
                foodPlacerMovingManager.SetActive(toActive);
        }
    }
}
