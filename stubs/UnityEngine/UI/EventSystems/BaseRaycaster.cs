// Stand-in for Unity UI (UnityEngine.EventSystems.BaseRaycaster): enabled raycasters register
// themselves; the EventSystem asks each of them what lies under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        static readonly List<BaseRaycaster> raycasters = new List<BaseRaycaster>();

        public abstract Camera eventCamera { get; }

        public virtual int sortOrderPriority => int.MinValue;

        public virtual int renderOrderPriority => int.MinValue;

        public BaseRaycaster rootRaycaster
        {
            get
            {
                BaseRaycaster root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var r = t.GetComponent<BaseRaycaster>();
                    if (r != null)
                    {
                        root = r;
                    }
                }
                return root;
            }
        }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        /// <summary>The raycasters that are active and enabled, in the order they were enabled.</summary>
        internal static List<BaseRaycaster> Active()
        {
            raycasters.RemoveAll(r => r == null);
            return raycasters.FindAll(r => r.isActiveAndEnabled);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!raycasters.Contains(this))
            {
                raycasters.Add(this);
            }
        }

        protected override void OnDisable()
        {
            raycasters.Remove(this);
            base.OnDisable();
        }
    }
}
