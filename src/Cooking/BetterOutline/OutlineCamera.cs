/*
 * Draws outlines around chosen objects as a post-process on the camera it is attached to. Objects
 * registered through SetOutline are kept in two parallel lists, together with the layer each had
 * when registered. During OnRenderImage they are moved onto the target layer for the frame. A
 * hidden copy of the camera renders only that layer with a replacement shader into a
 * low-resolution single-channel texture. outlineMaterial then blends that mask over the scene
 * using a Gaussian kernel built in Start, and the original layers are put back. Start must have
 * run before any frame with outlined objects, because it creates outlineCam and rt.
 */
using Cameras;
using Mai;
using Mai.Ranimation;
using UnityEngine;
using System;
using System.Collections.Generic;
namespace Cooking.BetterOutline
{
    public class OutlineCamera : MonoSingleton<OutlineCamera>
    {
        #region Serialized Fields

        [SerializeField]
        protected Material outlineMaterial;

        [SerializeField]
        protected Color outlineColor = Color.white;

        [SerializeField]
        protected Vector2 outlineBlurAlphaRange = new Vector2(0.03f, 0.08f);

        [SerializeField]
        protected Shader shaderToRenderWith;

        [SerializeField]
        protected Layer targetLayer;

        /// <summary>
        /// Kept in step with outlineLayers by index: entry i of outlineLayers holds the layer
        /// outlineObjects[i] had when it was registered.
        /// </summary>
        [SerializeField]
        protected List<GameObject> outlineObjects = new List<GameObject>();
        protected List<int> outlineLayers = new List<int>();
        #endregion

        #region Protected Fields
        protected Camera cam;
        protected Camera outlineCam;

        protected RenderTexture rt;

        /// <summary>
        /// Gaussian weights with kernelSize entries, built once in Start from sigma.
        /// </summary>
        protected float[] kernel;

        [SerializeField]
        protected int kernelSize = 30;

        [SerializeField]
        protected float sigma = 10;
        #endregion

        #region Static Fields

        /// <summary>
        /// Property IDs are cached once so the per-frame material calls avoid string lookups.
        /// </summary>
        private static readonly int _SceneTex = Shader.PropertyToID("_SceneTex");
        private static readonly int _OutlineColor = Shader.PropertyToID("_OutlineColor");
        private static readonly int _Kernel = Shader.PropertyToID("_Kernel");
        private static readonly int _KernelWidth = Shader.PropertyToID("_KernelWidth");
        private static readonly int _AlphaStart = Shader.PropertyToID("_AlphaStart");
        private static readonly int _AlphaEnd = Shader.PropertyToID("_AlphaEnd");
        #endregion

        #region Unity Cycle

        private void Awake()
        {
            cam = GetComponent<Camera>();
        }

        private void Start()
        {
            // Created as a child, so the outline camera follows this camera's transform.
            var outlineCamGo = GeneratorHelper.GenGameObject("OutlineCam", transform);

            outlineCam = outlineCamGo.AddComponent<Camera>();
            // Copying the main camera's settings makes the mask line up pixel for pixel with the
            // scene view.
            outlineCam.CopyFrom(cam);
            
            // Clearing to black leaves every pixel not covered by an outlined object at zero in
            // the R8 mask.
            outlineCam.backgroundColor = Color.black;
            outlineCam.clearFlags = CameraClearFlags.SolidColor;

            outlineCam.cullingMask = targetLayer.Mask;
            // Left disabled so it draws only when RenderWithShader is called inside OnRenderImage.
            outlineCam.enabled =  false; // We'll render manually.

            // Height is capped at 600 and width keeps the screen's aspect. For example, 1920x1080
            // gives height 600 and width 1920*600/1080 = 1066 after integer division.
            var height = Mathf.Min(Screen.height, 600);
            var width = Screen.width * height / Screen.height;
            
            // R8 with no depth buffer: only a one-channel mask is needed, not colour or depth.
            rt = new RenderTexture(width, height, 0, RenderTextureFormat.R8)
            {
                name = "OutlineRenderTexture"
            };
            outlineCam.targetTexture = rt;
            
            kernel = CalculateKernel(sigma, kernelSize);

            // These uniforms are set only once. Changing sigma, kernelSize or the alpha range
            // after Start does not reach the material.
            outlineMaterial.SetFloatArray(_Kernel, kernel);
            outlineMaterial.SetInt(_KernelWidth, kernel.Length);
            outlineMaterial.SetFloat(_AlphaStart, outlineBlurAlphaRange.x);
            outlineMaterial.SetFloat(_AlphaEnd, outlineBlurAlphaRange.y);

            CamerasManager.Instance.syncCameras.Add(outlineCam);
        }

        void OnPreCull()
        {
        }
        
        #endregion

        #region Unity Cycle

        public void Update()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Enabling adds a new entry every time, even for an object already listed. Disabling
        /// removes only the first match. The layer saved is whatever the object had at that moment.
        /// </summary>
        public void SetOutline(GameObject gameObject, bool enabled)
        {
            if(enabled)
            {
                outlineObjects.Add(gameObject);
                outlineLayers.Add(gameObject.layer);
            }
            else
            {
                var index = outlineObjects.IndexOf(gameObject);
                if(index >= 0)
                {
                    outlineObjects.RemoveAt(index);
                    outlineLayers.RemoveAt(index);
                }
            }
        }

        #endregion

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            // With nothing registered, the frame is copied through unchanged and the extra camera
            // render is skipped.
            if(outlineObjects.Count == 0)
            {
                Graphics.Blit(src, dest);
                //Return early - nothing to outline here
                return;
            }
            
            // Value is what gets assigned to GameObject.layer, while the culling mask in Start
            // used targetLayer.Mask.
            var layer = targetLayer.Value;
            
            foreach(var go in outlineObjects)
            {
                go.layer = layer;
            }
            
            // With an empty replacement tag, every object the camera sees is drawn with
            // shaderToRenderWith.
            outlineCam.RenderWithShader(shaderToRenderWith, "");

            // The untouched scene goes in as _SceneTex, while Blit supplies the mask rt as the
            // material's main texture.
            outlineMaterial.SetTexture(_SceneTex, src);
            outlineMaterial.SetColor(_OutlineColor, outlineColor);

            Graphics.Blit(rt, dest, outlineMaterial);

            // Layers are restored by index from the saved list, relying on the two lists staying
            // aligned.
            for(int i = 0, l = outlineObjects.Count; i < l; ++i)
                outlineObjects[i].layer = outlineLayers[i];
        }
        

        /// <summary>
        /// Samples a Gaussian at integer offsets from the middle index. For size 30, half is 15,
        /// offsets run from -15 to 14, and index 15 has the peak weight: with sigma 10 that is
        /// 1/(sqrt(2π)*10) ≈ 0.0399.
        /// </summary>
        public static float[] CalculateKernel(double sigma, int size)
        {
            float[] kernel = new float[size];
            double sum = 0;
            int half = size / 2;
            for(int x = 0; x < size; ++x)
            {
                kernel[x] = (float)((1 / (Math.Sqrt(2 * Math.PI) * sigma)) * Math.Exp(-(x - half) * (x - half) / (2 * sigma * sigma)));
                sum += kernel[x];
            }
            return kernel;
        }
    }
}
