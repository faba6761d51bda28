// Stand-in for Cinemachine's CinemachineCore and ICinemachineCamera: the pipeline stages and the
// registry of active virtual cameras (in activation order) from which the brain picks the live one.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
    }

    public sealed class CinemachineCore
    {
        public enum Stage
        {
            Aim
        }

        static CinemachineCore instance;

        public static CinemachineCore Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CinemachineCore();
                }
                return instance;
            }
        }

        readonly List<CinemachineVirtualCameraBase> active = new List<CinemachineVirtualCameraBase>();

        internal void AddActiveCamera(CinemachineVirtualCameraBase vcam)
        {
            active.Remove(vcam);
            active.Add(vcam);
        }

        internal void RemoveActiveCamera(CinemachineVirtualCameraBase vcam)
        {
            active.Remove(vcam);
        }

        /// <summary>Highest Priority among active, enabled vcams; the most recently activated wins ties.</summary>
        internal CinemachineVirtualCameraBase PickLive()
        {
            active.RemoveAll(v => v == null);
            CinemachineVirtualCameraBase best = null;
            foreach (var vcam in active)
            {
                if (vcam.isActiveAndEnabled && (best == null || vcam.Priority >= best.Priority))
                {
                    best = vcam;
                }
            }
            return best;
        }

        /// <summary>Runs the pipeline of each active vcam, once per frame.</summary>
        internal void UpdateAllActiveVirtualCameras(Vector3 worldUp, float deltaTime)
        {
            foreach (var vcam in active.ToArray())
            {
                if (vcam != null && vcam.isActiveAndEnabled && vcam.lastUpdateFrame != Time.frameCount)
                {
                    vcam.lastUpdateFrame = Time.frameCount;
                    vcam.InternalUpdateCameraState(worldUp, deltaTime);
                }
            }
        }
    }
}
