/*
 * Keeps one on-screen guide per operation button, each claimed by an owner object. Changes are
 * debounced: every accepted change restarts the timer, and LateUpdate re-renders all slots once no
 * change has arrived for debounce seconds.
 */
using System;
using UnityEngine;
using Yarn.Unity;

namespace Cooking{
    public class HudController : MonoSingleton<HudController>{
        [SerializeField] protected SerializedDictionary<OperationButton, OperationGuideGroup> operations;
        [SerializeField] protected float debounce = 0.1f;
        protected float dirtyTimeout;

        [SerializeField] protected I2.Loc.LocalizedString holdText;
        
        #region Method Start
        void Awake(){
            // All guide roots start hidden until the first render.
            foreach(var kvp in operations){
                kvp.Value.root.SetActive(false);
            }
        }
        
        #endregion

        #region Update Start
        void LateUpdate(){
            if(dirtyTimeout > 0){
                dirtyTimeout -= Time.deltaTime;
                if(dirtyTimeout <= 0){
                    RenderOperations();
                }
            }
        }

        public void SetOperation(OperationButton button, bool toEnable, object user, string guide){
            var group = operations[button];
            // Hide requests from anyone other than the current owner are ignored.
            if(!toEnable && user != group.user){
                return;
            }
            
            // Already same
            if(user == group.user && toEnable == group.isEnabled && guide == group.guide){
                    return;
            }
            
            group.isEnabled = toEnable;
            group.guide = guide;
            group.user = user;
            
            // Restarting the timer on each change collapses a burst of changes into a single
            // render.
            dirtyTimeout = debounce;
        }

        private void RenderOperations(){
            foreach(var kvp in operations){
                var buttonType = kvp.Key;
                var operation = kvp.Value;
                // A slot is shown only when it is enabled and has a non-empty guide; LeftHold and
                // LeftDrag get the localized hold text in front of the guide.
                bool toEnable = operation.isEnabled && !String.IsNullOrEmpty(operation.guide);
                if(toEnable){
                    if(buttonType == OperationButton.LeftHold || buttonType == OperationButton.LeftDrag){
                        operation.textComp.text = string.Format("{0}: {1}", holdText, operation.guide);
                    }
                    else{
                        operation.textComp.text =  operation.guide;
                    }
                }
                operation.root.SetActive(toEnable);
            }
        }

        public static void SetOpt(OperationButton button, bool toEnable, object user, string guide){
            Instance.SetOperation(button, toEnable, user, guide);
        }
        #endregion
    }
}
