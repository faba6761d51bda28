using System;
using Cooking.Classes;
using DG.Tweening;
using Mai;
using Mai.Extensions;
using RedBlueGames.LiteFSM;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Manages printed photos through a three-state machine: Printed waits for a hover-and-click,
    /// Dragging follows the drag point until a click lands on the fridge, and Placed saves the
    /// photo and raises onPhotoPlaced. Update runs the machine only after PrintPhoto has set
    /// isActivated, and each PrintPhoto restarts it in Printed with a new photo in hand. Start
    /// separately rebuilds every saved photo on the fridge.
    /// </summary>
    public class PhotoPrinter : MonoSingleton<PhotoPrinter>
    {
        [SerializeField] protected bool isActivated;
        [SerializeField] protected Transform photoHandTrans;
        [SerializeField] protected Transform photoFridgeTrans;
        [SerializeField] protected DraggingHelper draggingHelper;
        
        [SerializeField] protected GameObject photoPrefab;
        
        public Action onPhotoPlaced;
        
        protected GameObject currentPhoto;
        protected Texture2D currentPhotoTexture;
        [SerializeField] protected float rotationSpeed = 20;
        private static readonly int _MainTex = Shader.PropertyToID("_MainTex");

        #region Cache
        protected MaterialPropertyBlock matPropBlock;
        #endregion

        #region State
        protected CachedValue<bool> isHighlighting = new();
        protected CachedValue<bool> isDragging = new();
        protected StateMachine<PhotoState> state = new();
        #endregion

        #region Unity

        private void Awake()
        {
            // Printed and Dragging have per-frame handlers, and Placed has only an enter handler,
            // so a placed photo stays idle until the next print.
            state = new StateMachine<PhotoState>(new State<PhotoState>[]
            {
                new(PhotoState.Printed, Printed_Update),
                new(PhotoState.Dragging, Dragging_Enter, null, Dragging_Update),
                new(PhotoState.Placed, Placed_Enter),
                
            });
            
            matPropBlock = new MaterialPropertyBlock();
        }

        private void Start()
        {
            // Spawn all exist photos
            int count = 0;
            foreach (var photoData in GameManager.DataManager.GetCurrentSlot().photos)
            {
                var photo = CreatePhoto(photoData.LoadTexture(), photoFridgeTrans);
                // Each later photo is pushed 0.0001 further along local -Z so overlapping photos
                // do not share a depth. The third photo, with count 2, gets -0.0002.
                photo.transform.localPosition = photoData.localPosition.GetAddZ(-0.0001f * count);
                photo.transform.localRotation = photoData.localRotation;
                // remove collider of the photo
                GeneratorHelper.UniversalDestroy(photo.GetComponent<Collider>());
                count++;
            }
        }

        private void Update()
        {
            if (!isActivated)
            {
                return;
            }
            state.Update();
        }

        #endregion

        #region State Methods

        private void Printed_Update()
        {
            bool highlight = NainaiCursorManager.I.CheckIsHovering(currentPhoto, false);
            
            isHighlighting.Change(highlight);
            
            // Dragging starts only when the cursor is over the current photo on the same frame the
            // drag button is pressed.
            if (highlight && CookInput.Player.GetButtonDown(CookInput.Drag))
            {
                state.ChangeState(PhotoState.Dragging);
                return;
            }

        }

        private void Dragging_Enter(PhotoState prevState)
        {
            // The photo moves under the fridge transform so the local pose saved on placement is
            // relative to the fridge.
            currentPhoto.transform.parent = photoFridgeTrans;
            currentPhoto.transform.forward = Vector3.forward;
        }

        private void Dragging_Update()
        {
            bool valid = draggingHelper.GetDragPosition(out var pos);
            if (valid)
            {
                currentPhoto.transform.position = pos;
                // If click, try to put the photo on the fridge
                if (CookInput.Player.GetButtonDown(CookInput.Drag) &&
                    Physics.Raycast(pos, Vector3.forward, out var hit, 1, 1 << Layers.Fridge))
                {
                    currentPhoto.transform.position = hit.point + Vector3.back * 0.0016f;
                    state.ChangeState(PhotoState.Placed);
                    return;
                }
            }
            // The Z angle turns by the rotate axis times rotationSpeed on every update, even
            // without a valid drag point. An axis value of 0.5 gives -10 degrees per update.
            currentPhoto.transform.eulerAngles = currentPhoto.transform.eulerAngles.GetAddZ(
                -CookInput.Player.GetAxis(CookInput.Rotate) * rotationSpeed);
        }

        private void Placed_Enter(PhotoState prevState)
        {
            // The texture and the local pose under the fridge are stored in the save slot,
            // matching what Start reads back to rebuild the photo.
            GameManager.DataManager.GetCurrentSlot().AddPhoto(currentPhotoTexture,
                currentPhoto.transform.localPosition, currentPhoto.transform.localRotation);
            GameManager.DataManager.Save();
            onPhotoPlaced?.Invoke();
        }
        #endregion


        /// <summary>
        /// Put photo on hands
        /// </summary>
        /// <param name="photo"></param>
        public void PrintPhoto(Texture2D photo)
        {
            currentPhoto = CreatePhoto(photo, photoHandTrans);

            // The new photo rises to local height 0.16 under the hand over one second.
            currentPhoto.transform.DOLocalMoveY(0.16f, 1f);
            currentPhotoTexture = photo;
            // Each print starts over in Printed, so a photo after a placed one can be dragged too.
            state.ChangeState(PhotoState.Printed);
            isActivated = true;
        }

        private GameObject CreatePhoto(Texture2D image, Transform parent)
        {
            var photo = photoPrefab.GenFromPrefab(parent, Vector3.zero);
            // The texture goes on the first child's renderer, so the prefab must keep its visible
            // mesh as child 0.
            photo.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = image;
            return photo;
        }
    }
}
