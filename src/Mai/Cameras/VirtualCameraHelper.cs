using System;
using Cinemachine;
using UnityEngine;

namespace Mai.Cameras
{
    /// <summary>
    /// Switches a virtual camera on and off and eases its position toward a target each Update.
    /// </summary>
    [Serializable]
    public class VirtualCameraHelper
    {
        public CinemachineVirtualCamera vCam;
        public float smoothTime = 0.2f;

        private Vector3 targetPosition;
        private Vector3 velocity;

        public Vector3 CurrentPosition => vCam.transform.position;

        /// <summary>
        /// Takes the camera's current position as the target.
        /// </summary>
        public void Initialize()
        {
            targetPosition = CurrentPosition;
            velocity = Vector3.zero;
        }

        public void SetActive(bool toActive)
        {
            vCam.gameObject.SetActive(toActive);
        }

        /// <summary>
        /// Switches the camera and places it at position, which also becomes the target.
        /// </summary>
        public void SetActive(bool toActive, Vector3 position)
        {
            vCam.transform.position = position;
            targetPosition = position;
            velocity = Vector3.zero;
            SetActive(toActive);
        }

        public void SetTargetPosition(Vector3 position)
        {
            targetPosition = position;
        }

        public void Update()
        {
            vCam.transform.position = Vector3.SmoothDamp(CurrentPosition, targetPosition, ref velocity, smoothTime, Mathf.Infinity, Time.deltaTime);
        }
    }
}
