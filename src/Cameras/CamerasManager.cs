/*
 * Singleton that holds the scene's main camera, focus camera and Cinemachine brain, and exposes
 * them through static properties that read the single Instance. Awake records the main camera's
 * starting culling mask so that SetCullMaskToDefault can restore it later. Projection changes
 * apply to the main camera and to every camera in syncCameras.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;
using Mai;

namespace Cameras
{
    public class CamerasManager : MonoSingleton<CamerasManager>
    {
        [SerializeField] protected Camera mainCam;
        [SerializeField]  protected Camera focusCamera;
        [SerializeField]  protected CinemachineBrain brain;

        public static Camera MainCam => Instance.mainCam;
        public static Camera FocusCamera => Instance.focusCamera;
        public static CinemachineBrain Brain => Instance.brain;

        /// <summary>
        /// Cameras listed here only follow projection changes, not culling mask changes.
        /// </summary>
        public List<Camera> syncCameras = new List<Camera>();

        protected LayerMask defaultLayerMask;

        void Awake()
        {
            defaultLayerMask = mainCam.cullingMask;
        }

        public void ChangeCamProjection(bool isOrthographic)
        {
            mainCam.orthographic = isOrthographic;
            foreach (var cam in syncCameras)
            {
                cam.orthographic = isOrthographic;
            }
        }

        public void SetCullMask(LayerMask layerMask) => mainCam.cullingMask = layerMask;
        public void SetCullMaskToDefault() => mainCam.cullingMask = defaultLayerMask;
    }
}
