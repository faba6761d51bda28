/*
 * Cinemachine Aim-stage component that turns the virtual camera toward the cursor's screen
 * position. Each call eases the tracked position toward the cursor's invisible screen position
 * (the screen centre outside play mode) and normalizes it by the screen size. It then maps the
 * result linearly onto the left–right yaw and bottom–top pitch ranges, applied relative to the
 * parent's rotation.
 */
using DG.Tweening;
using UnityEngine;
using Cinemachine;
using Mai;
using Cooking;

namespace Cooking
{
    public class CMScreenBasedRotation : CinemachineComponentBase
    {

        [SerializeField] private bool revertHorizontal;
        [SerializeField] private float speed = 5;
        [SerializeField] private float left = -10;
        [SerializeField] private float right = 10;
        [SerializeField] private float bottom = -10;
        [SerializeField] private float top = 10;
        [SerializeField] bool revertVertical = true;
        [SerializeField] protected float horizontalDistance;
        [SerializeField] protected float verticalDistance;


        protected bool screenSizeDirty = true;
        protected Vector2 targetScreenPosition;
        protected Vector2 currentScreenPosition;
        protected float screenWidth;
        protected float screenHeight;

        /// <summary>
        /// The spans are recomputed only on inspector edits, and MutateCameraState relies on the
        /// serialized spans matching the bounds.
        /// </summary>
        void OnValidate()
        {
            horizontalDistance = right - left;
            verticalDistance = top - bottom;
        }

        public override void MutateCameraState(ref CameraState curState, float deltaTime)
        {
            if (!IsValid)
                return;

            screenWidth = Screen.width;
            screenHeight = Screen.height;

            if (Application.isPlaying)
            {
                this.Watch("invisibleScreenPosition", BaseCursorManager.invisibleScreenPosition);
                targetScreenPosition = BaseCursorManager.invisibleScreenPosition;
                // The lerp factor is deltaTime × speed: at 60 fps with speed 5, each frame closes
                // about 8% of the remaining gap.
                currentScreenPosition = Vector2.Lerp(currentScreenPosition, targetScreenPosition, deltaTime * speed);
            }
            else
            {
                currentScreenPosition = targetScreenPosition = new Vector2(screenWidth / 2, screenHeight / 2);
            }

            this.Watch(nameof(deltaTime), deltaTime);
            this.Watch(nameof(targetScreenPosition), targetScreenPosition);
            this.Watch(nameof(currentScreenPosition), currentScreenPosition);



            // With a -10 to 10 range (span 20), x = 480 on a 1920-wide screen gives t = 0.25 and a
            // yaw of -10 + 20 × 0.25 = -5; because vertical is inverted by default, the top of the
            // screen maps to the bottom angle.
            float horizontalT = currentScreenPosition.x / screenWidth;
            float verticalT = currentScreenPosition.y / screenHeight;
            if (revertHorizontal)
            {
                horizontalT = 1 - horizontalT;
            }
            if (revertVertical)
            {
                verticalT = 1 - verticalT;
            }
            var horizontalAngle = left + horizontalDistance * horizontalT;
            var verticalAngle = bottom + verticalDistance * verticalT;
            this.Watch(nameof(horizontalDistance), horizontalAngle);
            this.Watch(nameof(verticalDistance), verticalAngle);
            // Pitch goes on X and yaw on Y, with no roll.
            var rot = Quaternion.Euler(verticalAngle, horizontalAngle, 0);


            var parent = VirtualCamera.transform.parent;
            if (parent != null)
            {
                Debug.DrawLine(parent.position, parent.position + rot * parent.forward, Color.blue);
                rot = parent.rotation * rot;
            }
            else
            {
                // Without a parent, the rotation is aligned to the state's reference up instead.
                rot *= Quaternion.FromToRotation(Vector3.up, curState.ReferenceUp);
            }
            curState.RawOrientation = rot;
        }

        public override bool IsValid => enabled;

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Aim;
    }
}
