/*
 * Base for the phone's apps. Setting IsActivated shows or hides the root object, then runs the
 * subclass hook OnSetActivated, then invokes the onSetActivated callback, always in that order.
 */
using System;
using UnityEngine;

namespace Cooking.MobileSim
{
    public abstract class BaseApp : MonoBehaviour
    {
        [SerializeField]
        protected GameObject root;

        public Color background = Color.black;
        public Color foreground = Color.white;

        private bool isActivated;

        public bool IsActivated
        {
            get => isActivated;
            set
            {
                isActivated = value;
                root.SetActive(value);
                OnSetActivated(value);
                this.onSetActivated?.Invoke(value);
            }
        }

        public Action<bool> onSetActivated;
        
        protected virtual void Awake()
        {
            // isActivated is not serialized and starts false, so Awake hides root without firing
            // either hook.
            root.SetActive(isActivated);
        }

        protected virtual void OnSetActivated(bool toActive)
        {
            
        }
    }
}
