/*
 * Turns an object's outline on and off with the component's enabled state. Awake gathers every
 * child Renderer once, leaving out those on excludeLayers. OnEnable registers each renderer's
 * GameObject with OutlineCamera, and OnDisable unregisters them.
 */
using System.Linq;
using Mai;
using Mai.Extensions;
using UnityEngine;

namespace Cooking.BetterOutline
{
    public class OutlineComponent : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField]
        private LayerMask excludeLayers;
        #endregion

        #region Private Fields
        private Renderer[] renderers;

        private bool isHighlighting;
        #endregion

        #region Unity Cycle
        private void Awake()
        {
            renderers = GetComponentsInChildren<Renderer>();
            
            // When the mask is empty, filtering is skipped and every child renderer is kept.
            if(excludeLayers != LayerMaskHelper.Nothing)
            {
                renderers = renderers.Filter(r =>
                    !LayerMaskHelper.HasLayer(excludeLayers, r.gameObject.layer)).ToArray();
            }
        }

        void OnEnable()
        {
            foreach(var r in renderers)
            {
                OutlineCamera.Instance.SetOutline(r.gameObject, true);
            }

            isHighlighting = true;
        }

        void OnDisable()
        {
            isHighlighting = false;
            
            // Unity's null check on the singleton covers the case where the OutlineCamera object
            // is already gone while this component is being disabled.
            if(!OutlineCamera.Instance)
                return;
            
            foreach(var r in renderers)
            {
                OutlineCamera.Instance.SetOutline(r.gameObject, false);
            }
        }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// The new array is used from the next OnEnable or OnDisable onward. Objects already
        /// registered with OutlineCamera are not touched here.
        /// </summary>
        public void ResetRenders(Renderer[] renderers)
        {
            this.renderers = renderers;
        }
        #endregion
        
        
    }
}
