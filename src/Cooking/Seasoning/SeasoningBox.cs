/*
 * A draggable seasoning container that tilts, pours particles and plays sounds while it is held.
 * Each frame, Update first recomputes the lean angle from the input mode the manager has set
 * (axis, button or none). It then drives the particle system and pour sounds from that angle, and
 * plays the open or close clip when leaning starts or stops. The dragging manager writes
 * isAxisLeaning, isButtonLeaning, axisLean and MinLean, and OnEndDragging clears them and hands
 * the box to its placer.
 */
using FMODUnity;
using UnityEngine;
using Cooking.Audio;
using RedBlueGames.Tools.TextTyper;
using Mai;
using Mai.Extensions;
using Cooking.Classes;

namespace Cooking.Seasoning
{
	[SelectionBase]
	public class SeasoningBox : MonoBehaviour, IDraggable, IHighlightable
	{
		public SeasoningType seasoningType;
    public Transform outputPoint;
    [SerializeField]
    protected Transform model;
    [SerializeField]
    protected Behaviour outline;
    [SerializeField]
    protected LiftShakingHelper liftShakingHelper;
    public Transform rotateCenter;
    [SerializeField]
    protected float maxLean = 100;
    public bool isButtonLeaning;
    public bool isAxisLeaning;
    public float axisLean;
    public Vector3 Position => transform.position;
    [SerializeField]
    protected AnimationCurve leanSpeedByAngle;
    [SerializeField]
    protected AnimationCurve leanAngleByAxis;

    /// <summary>
    /// Becomes true once currLean reaches 90; a change in this flag starts or stops the particles
    /// and plays a pour sound.
    /// </summary>
    protected CachedValue<bool> isEmiting = new CachedValue<bool>();
    protected float minLean;
    protected float currLean;
    [SerializeField]
    protected ParticleSystem ps;
    protected ParticleSystem.MainModule psMain;
    protected ParticleSystem.EmissionModule psEmit;
    protected Vector3 psInitialSize;
    /// <summary>
    /// With these default curves the factor is 0.01 upright and 0.7 at 180 degrees. Because two-key
    /// curves built this way have flat tangents, the factor is 0.355 at 90 degrees.
    /// </summary>
    [SerializeField]
    protected AnimationCurve psSizeCurve = new(new Keyframe(0f, 0.01f), new Keyframe(180f, 0.7f));
    [SerializeField]
    protected AnimationCurve psEmitCurve = new(new Keyframe(0f, 0.01f), new Keyframe(180f, 0.7f));
    protected float psInitialRate;
    public float flowRate;
    [SerializeField, EventRef]
    string pickUpSound;
    [SerializeField, EventRef]
    string putBackSound;
    [SerializeField, EventRef]
    string pourStartSound;
    [SerializeField, EventRef]
    string pourEndSound;
    protected CachedValue<bool> isLeaning = new CachedValue<bool>();
    [SerializeField]
    protected TextTyper enTextTyper;
    [SerializeField]
    protected Annotation annotation;

    public float MinLean
    {
      set
      {
        minLean = value;
      }
    }

    protected Animation animation;

    void Awake()
    {
      // The Animation component may be absent; Update checks for null before playing the Open or
      // Close clip.
      animation = GetComponent<Animation>();

      // The module structs are cached so that later writes to their multipliers reach the particle
      // system. The initial size and rate are kept as the baselines that the curves scale.
      psMain = ps.main;
      psEmit = ps.emission;
      psInitialSize = new(psMain.startSizeXMultiplier, psMain.startSizeYMultiplier, psMain.startSizeZMultiplier);
      psInitialRate = psEmit.rateOverTimeMultiplier;
      // The system is stopped at start; after that, only a change in isEmiting starts it.
      ps.Stop();
    }

    void Update()
    {
      UpdateLean();
      UpdateParticleSystem();
      if (isLeaning.HasUnhandledChangeThenHandleIt)
      {
        var isLeaning = this.isLeaning.Curr;
        if (animation != null)
        {
          animation.Play(isLeaning ? "Open" : "Close");
        }
      }
    }

    void UpdateLean()
    {
      // Axis mode maps the axis value straight to an angle. Button mode tilts at a speed read from
      // the current angle. With neither mode set, the box falls back 1.5 times as fast.
      if (isAxisLeaning)
      {
        currLean = leanAngleByAxis.Evaluate(axisLean);
      }
      else if (isButtonLeaning)
      {
        currLean += Time.deltaTime * leanSpeedByAngle.Evaluate(currLean);
      }
      else
      {
        currLean -= Time.deltaTime * leanSpeedByAngle.Evaluate(currLean) * 1.5f;
      }
      // The angle is clamped to [minLean, maxLean]. While the box is held away from a placer the
      // manager sets minLean to 20, so the box rests at 20 degrees. That already counts as leaning
      // (above 1) and plays the Open clip, but pouring waits for 90.
      currLean = Mathf.Clamp(currLean, minLean, maxLean);

      isEmiting.Change(currLean >= 90);
      isLeaning.Change(currLean > 1f);

      model.SetLocalRotateAround(rotateCenter.localPosition, rotateCenter.forward, currLean);
    }

    void UpdateParticleSystem()
    {
      if (isEmiting.HasUnhandledChangeThenHandleIt)
      {
        var isEmiting = this.isEmiting.Curr;
        if (isEmiting)
        {
          ps.Play();
        }
        else
        {
          ps.Stop();
        }
        AudioManager.Play(isEmiting ? pourStartSound : pourEndSound, transform);
      }
      var currSizeFactor = psSizeCurve.Evaluate(currLean);
      psMain.startSizeXMultiplier = psInitialSize.x * currSizeFactor;
      psMain.startSizeYMultiplier = psInitialSize.y * currSizeFactor;
      psMain.startSizeZMultiplier = psInitialSize.z * currSizeFactor;
      var currRate = psInitialRate * psEmitCurve.Evaluate(currLean);
      psEmit.rateOverTimeMultiplier = currRate;
      // flowRate multiplies the size and rate factors. At 90 degrees with the default curves it is
      // about 0.355 × 0.355 × psInitialRate, roughly 0.126 times the initial rate.
      flowRate = currSizeFactor * currRate;
    }

    public void SetHighlight(bool enable)
    {
      outline.enabled = enable;
      if (annotation)
      {
        annotation.SetActive(enable);
      }
    }


    public void OnStartDragging()
    {
      liftShakingHelper.Shake(transform, true);
      AudioManager.Play(pickUpSound, transform);
    }

    public void OnEndDragging(IFoodPlacer placer, RaycastHit rayHit)
    {
      // Clearing the lean inputs and the floor of 0 lets the box swing back upright once it is set
      // down.
      isAxisLeaning = false;
      isButtonLeaning = false;
      axisLean = 0;
      minLean = 0;
      placer.OnPlaceFood(this, rayHit);
      liftShakingHelper.Shake(transform, false);
      AudioManager.Play(putBackSound, transform);
    }

    public void SetBottomPosition(Vector3 pos)
		{
      transform.position = pos;
		}

    public void SetContainer(Transform container)
    {
      transform.parent = container;
    }

    public void ChangeView(FoodViewState state)
    {
    }

    public static SeasoningType GetSeasoningType(string tag)
    {
      switch (tag)
      {
        case "Oil":
          {
            return SeasoningType.Oil;
          }
        case "Salt":
          {
            return SeasoningType.Salt;
          }
        case "Water":
          {
            return SeasoningType.Water;
          }
        case "SoySauce":
          {
            return SeasoningType.SoySauce;
          }
      }
      // Any unmatched tag, including null, falls back to Water.
      return SeasoningType.Water;
    }
  }
}
