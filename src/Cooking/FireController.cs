/*
 * Burner for one stove, driven by the bolt knob's isOn changes. SetFire sets the temperature to
 * onTemperature or 0, starts or stops the fire sound and shows the fire. Turning off hides the
 * fire and plays the off sound after 0.12 seconds. Turning on again cancels that pending timer, so
 * a quick toggle cannot hide a lit fire.
 */
using Cooking.Audio;
using FMOD.Studio;
using UnityEngine;

namespace Cooking
{
  public class FireController : MonoBehaviour
  {
    public float temperature;
    public float onTemperature = 200;

    public GameObject fire;

    public BoltController bolt;

    public bool isOn;

    protected EventInstance fireAudio;

    protected Timer fireOffTimer;

    void Start()
    {
      // Applies the serialized state without the off sound.
      SetFire(isOn, true);

      bolt.isOn.onChange += (on, _) => SetFire(on);
    }

    public void ToggleFire()
    {
      SetFire(!isOn);
    }
    public void SetFire(bool on, bool silent = false)
    {
      if (on)
      {
        temperature = onTemperature;

        fireOffTimer?.Cancel();
        fireAudio.stop(STOP_MODE.ALLOWFADEOUT);
        fireAudio = AudioManager.Play(FMODConstants.Events.Frying.FireOn, transform);
        fire.SetActive(true);
      }
      else
      {
        temperature = 0;

        fireAudio.stop(STOP_MODE.ALLOWFADEOUT);

        fireOffTimer = Timer.Register(0.12f, () =>
        {
          if (!silent)
          {
            AudioManager.Play(FMODConstants.Events.Frying.FireOff, transform);
          }
          fire.SetActive(false);
        });
      }
      isOn = on;

      this.Watch("Fire", (isOn ? "On" : "Off") + ", " + temperature + "°C");
    }

    void OnDestroy()
    {
      fireAudio.stop(STOP_MODE.IMMEDIATE);
    }
  }
}
