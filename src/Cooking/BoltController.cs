/*
 * Clickable stove knob. While the cursor hovers over it, the outline shows, the HUD's left
 * operation prompt offers Ignite or Off, and a Pick press flips isOn. Each change to isOn rotates
 * the model to 135 degrees on Y, or back to its starting rotation, over 0.4 seconds, and refreshes
 * the prompt.
 */
using Cooking.Audio;
using DG.Tweening;
using FMODUnity;
using Mai;
using UnityEngine;

namespace Cooking
{
  public class BoltController : MonoBehaviour
  {
    [SerializeField] protected Behaviour outline;

    public Transform model;
    public CachedValue<bool> isOn;

    Vector3 initialRotation;

    protected CachedValue<bool> isHighlighting = new CachedValue<bool>();

    void Awake()
    {
      // The starting rotation is captured once, so turning off always returns to the authored
      // pose.
      initialRotation = model.localEulerAngles;

      isOn.onChange += (on, _) =>
      {
        var rotation = initialRotation;
        if (on)
        {
          rotation.y = 135;
        }
        model.DOLocalRotate(rotation, 0.4f);
      };

      isHighlighting.onChange += SetHighlight;

      isOn.onChange += (_, __) => UpdateOperation();
    }

    void Update()
    {
      if (BaseCursorManager.Instance.CheckIsHovering(gameObject))
      {
        isHighlighting.Change(true);

        if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
        {
          HandleClick();
        }
      }
      else
      {
        isHighlighting.Change(false);
      }
    }

    void SetHighlight(bool enable, bool _)
    {
      if (outline)
      {
        outline.enabled = enable;
      }

      UpdateOperation();
    }

    void UpdateOperation()
    {
      HudController.Instance.SetOperation(OperationButton.Left, isHighlighting.Curr, this, isOn.Value ? "Off" : "Ignite");
    }

    void HandleClick()
    {
      isOn.Change(!isOn.Value);
    }
  }
}
