// Stand-in for Cinemachine's virtual cameras: CinemachineVirtualCameraBase (Priority, registration
// while enabled) and CinemachineVirtualCamera, whose pipeline starts from its transform and lens
// and runs the CinemachineComponentBase components on its own GameObject by stage.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;

        internal int lastUpdateFrame = -1;

        /// <summary>
        /// Read-only here; Cinemachine's Priority can also be set.
        /// </summary>
        public int Priority
        {
            get => m_Priority;
        }

        public bool PreviousStateIsValid { get; set; }

        public abstract CameraState State { get; }

        public abstract void InternalUpdateCameraState(Vector3 worldUp, float deltaTime);

        protected virtual void OnEnable()
        {
            PreviousStateIsValid = false;
            lastUpdateFrame = -1;
            CinemachineCore.Instance.AddActiveCamera(this);
        }

        protected virtual void OnDisable()
        {
            CinemachineCore.Instance.RemoveActiveCamera(this);
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = LensSettings.Default;

        CameraState m_State = CameraState.Default;

        public override CameraState State => m_State;

        public Transform LookAt
        {
            get => m_LookAt;
        }

        public Transform Follow
        {
            get => m_Follow;
        }

        public override void InternalUpdateCameraState(Vector3 worldUp, float deltaTime)
        {
            if (!PreviousStateIsValid)
            {
                deltaTime = -1;
            }

            var state = CameraState.Default;
            state.Lens = m_Lens;
            state.ReferenceUp = worldUp;
            state.RawPosition = transform.position;
            state.RawOrientation = transform.rotation;

            var pipeline = new List<CinemachineComponentBase>(GetComponents<CinemachineComponentBase>());
            pipeline.Sort((a, b) => a.Stage.CompareTo(b.Stage));
            foreach (var c in pipeline)
            {
                if (c != null && c.IsValid)
                {
                    c.MutateCameraState(ref state, deltaTime);
                }
            }
            m_State = state;

            // As Cinemachine does, the raw pose goes back to the transform only when a target drives it.
            if (Follow != null)
            {
                transform.position = state.RawPosition;
            }
            if (LookAt != null)
            {
                transform.rotation = state.RawOrientation;
            }
            PreviousStateIsValid = true;
        }
    }

    /// <summary>A stage of a virtual camera's pipeline; lives on the virtual camera's GameObject.</summary>
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var vcam = t.GetComponent<CinemachineVirtualCameraBase>();
                    if (vcam != null)
                    {
                        return vcam;
                    }
                }
                return null;
            }
        }

        public abstract bool IsValid { get; }

        public abstract CinemachineCore.Stage Stage { get; }

        public abstract void MutateCameraState(ref CameraState curState, float deltaTime);
    }
}
