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

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        public string Name => name;

        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;

        public bool IsValid => !(this == null);

        public bool PreviousStateIsValid { get; set; }

        public abstract CameraState State { get; }

        public abstract Transform LookAt { get; set; }

        public abstract Transform Follow { get; set; }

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

        public override Transform LookAt
        {
            get => m_LookAt;
            set => m_LookAt = value;
        }

        public override Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        public CinemachineComponentBase GetCinemachineComponent(CinemachineCore.Stage stage)
        {
            foreach (var c in GetComponents<CinemachineComponentBase>())
            {
                if (c.Stage == stage)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            foreach (var c in GetComponents<CinemachineComponentBase>())
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>Adds the component to the pipeline, replacing the one of the same stage.</summary>
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            var added = gameObject.AddComponent<T>();
            foreach (var c in GetComponents<CinemachineComponentBase>())
            {
                if (c != added && c.Stage == added.Stage)
                {
                    Destroy(c);
                }
            }
            return added;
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

        public Transform FollowTarget
        {
            get
            {
                var vcam = VirtualCamera;
                return vcam == null ? null : vcam.Follow;
            }
        }

        public Transform LookAtTarget
        {
            get
            {
                var vcam = VirtualCamera;
                return vcam == null ? null : vcam.LookAt;
            }
        }

        public abstract bool IsValid { get; }

        public abstract CinemachineCore.Stage Stage { get; }

        public abstract void MutateCameraState(ref CameraState curState, float deltaTime);
    }
}
