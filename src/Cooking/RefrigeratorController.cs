/*
 * Runs the fridge as a four-state machine. Clicking the door enters ToOpen, which starts the door
 * animation and camera and reaches Open after 0.3 seconds. Clicking again, or SetActive(false),
 * enters ToClose, which ends the visit and reaches Close after one second. While Open, the food
 * select helper sends hovers to HandleHighlightFood and clicks to HandleClickFood. These move
 * foods between the fridge and free slots of a randomly chosen hand template, keeping
 * selectedFoods and hasSelected in step. Ending the visit copies each selected food onto its plate
 * and resets the selection.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using Mai;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Serialization;

namespace Cooking
{
    public class RefrigeratorController : WorldViewButton
    {
        private static readonly int _DoorOpen = Animator.StringToHash("DoorOpen");

        [SerializeField] protected Animator animator;
        [SerializeField] protected GameObject door;
        [SerializeField] protected CinemachineVirtualCamera openVCam;
        [SerializeField] protected Transform fridgeContainer;
        [SerializeField] protected Transform foodContainer;
        [SerializeField] protected LayerMask openedCullingMask;

        [FormerlySerializedAs("activeObjectsWhenOpen")] [SerializeField]
        protected GameObject[] activeObjectsWhenReady;

        [SerializeField] protected GameObject foodSelectionRoot;
        [SerializeField] protected FoodSelectHelper<IRefrigeratorFood> foodSelectHelper;
        [SerializeField] protected RefrigeratorHandHelper refrigeratorHandHelper;
        [SerializeField] protected Transform stomachSpriteTrans;
        [SerializeField] protected AnnotationHelper annotationHelper;

        protected StateMachine<RefrigeratorState> state;

        /// <summary>
        /// Holds the foods currently in hand slots, in pick order. ExitFridge plates each one and
        /// then empties the list.
        /// </summary>
        protected List<IRefrigeratorFood> selectedFoods = new List<IRefrigeratorFood>();
        /// <summary>
        /// Stays true while selectedFoods is non-empty. Open_Update reads it to set isActivated and
        /// to show the ready objects.
        /// </summary>
        protected CachedValue<bool> hasSelected = new CachedValue<bool>();
        /// <summary>
        /// Null between visits. It is filled on the first pick of a visit with a clone, so the
        /// serialized templates never get a slot marked used.
        /// </summary>
        [SerializeReference] protected HandSlotTemplate currentHandTemplate;

        [SerializeField] protected InteractableData doorClosedInteractable;
        [SerializeField] protected InteractableData doorOpenedInteractable;
        [SerializeField] protected InteractableData foodChooseInteractable;
        protected bool IsOpen => state.IsNow(RefrigeratorState.Open);

        public void SetActive(bool toActive)
        {
            if (!toActive)
            {
                // Deactivating while already closed asks for Close again instead of starting a
                // close sequence. Any other state goes through ToClose, which plates the selected
                // foods.
                state.ChangeState(state.IsNow(RefrigeratorState.Close) ? RefrigeratorState.Close : RefrigeratorState.ToClose);
            }

            isActivated = toActive;
        }

        protected override void Awake()
        {
            base.Awake();
            state = new StateMachine<RefrigeratorState>(new State<RefrigeratorState>(RefrigeratorState.Close, Close_Enter),
                new State<RefrigeratorState>(RefrigeratorState.Open, Open_Enter, Open_Exit, Open_Update),
                new State<RefrigeratorState>(RefrigeratorState.ToClose, ToClose_Enter),
                new State<RefrigeratorState>(RefrigeratorState.ToOpen, ToOpen_Enter));

            // Parenting the food container under the fridge container makes the foods follow the
            // fridge's transform.
            foodContainer.parent = fridgeContainer;
            foodSelectHelper.onClick = HandleClickFood;
            foodSelectHelper.onHighlightChange = HandleHighlightFood;
            // Raycast hits become foods through the IRefrigeratorFood on the hit collider, so both
            // single foods and food groups qualify.
            foodSelectHelper.getComponent = h => h.collider.GetComponent<IRefrigeratorFood>();
        }

        private void Start()
        {
            state.Start(RefrigeratorState.Close);
        }

        protected void Update()
        {
            state.Update();
        }


        protected override GameObject GetTarget()
        {
            return door;
        }

        public override void HandleClick()
        {
            ToggleDoor();
        }

        public override void SetHighlight(bool isHighlighting)
        {
            base.SetHighlight(isHighlighting);
            // The cursor prompt follows the door state: opened data while Open, and closed data
            // otherwise, including during either transition.
            interactable = IsOpen ? doorOpenedInteractable : doorClosedInteractable;
        }


        private void ToOpen_Enter(RefrigeratorState prevState)
        {
            foodSelectionRoot.SetActive(true);
            // isActivated stays false through the opening; Open_Update later sets it from
            // hasSelected.
            isActivated = false;
            animator.SetBool(_DoorOpen, true);
            openVCam.gameObject.SetActive(true);

            Timer.Register(0.3f, () => { state.ChangeState(RefrigeratorState.Open); });
        }


        private void ToClose_Enter(RefrigeratorState prevState)
        {
            foodSelectionRoot.SetActive(false);
            animator.SetBool(_DoorOpen, false);
            openVCam.gameObject.SetActive(false);
            // Plating happens at the start of closing, before the one-second delay that leads to
            // Close.
            ExitFridge();
            Timer.Register(1f, () => { state.ChangeState(RefrigeratorState.Close); });
        }

        private void Open_Enter(RefrigeratorState prevState)
        {
            foodSelectHelper.isActive = true;
            GameManager.Events.onOpenFridge?.Invoke();
        }

        private void Open_Exit(RefrigeratorState nextState)
        {
            foodSelectHelper.isActive = false;
            foodSelectHelper.Update();
            foreach (var go in activeObjectsWhenReady)
            {
                go.SetActive(false);
            }
        }

        private void Open_Update()
        {
            foodSelectHelper.Update();
            // isActivated mirrors hasSelected each frame, so it turns false again once the last
            // food is put back.
            isActivated = hasSelected.Curr;
            // The ready objects are toggled only when the value changes, not every frame.
            if (hasSelected.HasUnhandledChangeThenHandleIt)
            {
                foreach (var go in activeObjectsWhenReady)
                {
                    go.SetActive(hasSelected.Curr);
                }
            }
        }

        private void HandleClickFood(IRefrigeratorFood food)
        {
            var config = food.GetFoodConfig();
            // A food with no slot is being picked; a food already in a slot is being put back.
            if (food.GetCurrentSlot() == null)
            {
                var foodSlotType = food.GetSlotType();
                if (currentHandTemplate == null)
                {
                    // Cloning gives this visit its own slots, all with isUsed cleared.
                    currentHandTemplate = refrigeratorHandHelper.Choose().Clone();
                }
                var handSlot = currentHandTemplate.FindSlot(foodSlotType);
                if (handSlot == null)
                {
                    // If no free slot matches the type or anything along its fallback chain, the
                    // exception stops the pick before the food moves or is added to the list.
                    throw new Exception($"Can't find proper slot for {foodSlotType}");
                }
                food.MoveToSlot(handSlot);
                selectedFoods.Add(food);
                hasSelected.Change(true);
                Audio.AudioManager.Play(config.plateSfx, food.GetTransform());
            }
            else
            {
                food.MoveBack();
                selectedFoods.Remove(food);
                hasSelected.Change(selectedFoods.Count > 0);
                Audio.AudioManager.Play(config.boardSfx, food.GetTransform());
            }

            // The stomach bar widens by a third per food: 0 foods gives 0, 2 gives about 0.67, 3
            // gives 1 and 4 gives about 1.33, with an overshooting ease.
            stomachSpriteTrans.DOScaleX(selectedFoods.Count / 3f, 0.3f).SetEase(Ease.OutBack);
        }

        private void HandleHighlightFood(IRefrigeratorFood curr, IRefrigeratorFood prev)
        {
            if (prev != null)
            {
                prev.SetHighlight(false);
                // The previous food's prompt is exited before the new one is entered, so moving
                // straight from one food to another swaps the prompts.
                CursorUIController.Instance.ExitInteractable(foodChooseInteractable);
            }

            if (curr != null)
            {
                curr.SetHighlight(true);
                // The guide says what a click will do: pick the food from the fridge or put back a
                // food already in hand.
                foodChooseInteractable.interactGuide = curr.GetCurrentSlot() == null ? "Choose" : "Put back";
                CursorUIController.Instance.EnterInteractable(foodChooseInteractable);
                var foodConfig = curr.GetFoodConfig();
                annotationHelper.ShowText(curr.GetCollider(), $"{foodConfig.localizedName}");
            }
            else
            {
                annotationHelper.HideText();
            }
        }


        private void Close_Enter(RefrigeratorState prevState)
        {
            GameManager.Events.onCloseFridge?.Invoke();
        }


        public void ToggleDoor()
        {
            // Every state other than Open, including both transitions, is sent toward ToOpen.
            state.ChangeState(IsOpen ? RefrigeratorState.ToClose : RefrigeratorState.ToOpen);
        }

        private void ExitFridge()
        {
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.globalViewManager, false);
            foreach (var f in selectedFoods)
            {
                f.MoveToPlate();
            }

            selectedFoods.Clear();
            // Dropping the template makes the next visit's first pick choose and clone a new one.
            currentHandTemplate = null;
            hasSelected.Change(false);
            refrigeratorHandHelper.handTrans.ClearChildren();
        }
    }
}
