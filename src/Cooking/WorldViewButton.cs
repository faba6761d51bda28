/*
 * A clickable object in the scene that switches to targetView through ViewsManager, passing
 * keepPhoneState along. Awake resolves target through the overridable GetTarget, which by default
 * returns the button's own GameObject. SetHighlight toggles the outline only when one is assigned.
 */
using System;
using Cooking.BetterOutline;
using UnityEngine;

namespace Cooking
{
  public class WorldViewButton : MonoBehaviour
  {
    [SerializeField]
    public bool isActivated = true;

    [SerializeField]
    public BaseView targetView;

    [SerializeField]
    protected OutlineComponent outline;

    [NonSerialized]
    public GameObject target;

    [SerializeField]
    public InteractableData interactable;

    [SerializeField]
    protected bool keepPhoneState = false;


    [TextArea(2, 3)]
    [SerializeField]
    protected string note;

    protected virtual void Awake()
    {
      target = GetTarget();
    }

    protected virtual GameObject GetTarget()
    {
      return gameObject;
    }

    /// <summary>
    /// Subclasses such as ServingViewButton override this to add conditions before switching.
    /// </summary>
    public virtual void HandleClick()
    {
      ViewsManager.Instance.ChangeView(targetView, keepPhoneState);
    }

    public virtual void SetHighlight(bool enable)
    {
      if (outline)
      {
        outline.enabled = enable;
      }
    }
  }
}
