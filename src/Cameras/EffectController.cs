/*
 * Drives camera post-processing for focus and tasting moments. SetBlurWithFocus tweens a 0–1 blur
 * progress, and Update maps it each frame onto the depth-of-field focal length and the vignette
 * roundness while the focus camera also renders the requested layers. SetExclusiveFocus moves a
 * smooth damper toward 1 or 0, and Update turns its value into extra field of view on the active
 * virtual camera plus a fade amount. Tasting prepares the taste effect, plays the eat effect, then
 * shows the taste swarms after eatingDuration.
 */
using System;
using Cinemachine;
using Cooking;
using DG.Tweening;
using Mai;
using Mai.Runtime.Render;
using Range = Mai.Range;
using Swarm;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using QFSW.QC;

namespace Cameras
{
  public class EffectController : MonoSingleton<EffectController>
  {
    public Camera focusCam;

    [SerializeField] protected float eatingDuration = 0.8f;
    protected readonly Range blurRange = new Range(1, 300);
    protected readonly Range vignetteRoundnessRange = new Range(0.6f, 0.9f);

    [SerializeField] protected TasteParticle tasteParticle;
    [SerializeField] protected TasteEffectController tasteEffectController;
    [SerializeField] protected CameraFader cameraFader;
    [SerializeField] protected LayerMask focusDefaultMask;
    protected float blurProgress;

    public PostProcessProfile postProfile;

    protected Tweener blurTween;
    protected DepthOfField depthOfField;
    protected Vignette vignette;
    protected CinemachineVirtualCamera focusingVCam;
    protected float focusingVCamFOV = 36;
    [SerializeField] float focusFOVIncrease = 5;
    protected SmoothDamper fovDamper;

    void Awake()
    {
      focusCam.cullingMask = focusDefaultMask;
      fovDamper = new SmoothDamper(0.3f);
    }


    void Start()
    {
      // Both settings are fetched once here and reused by Update, OnDisable and SetBlurWithFocus.
      if (!postProfile.TryGetSettings<DepthOfField>(out depthOfField))
      {
        Debug.LogError("Didn't get depthOfField Setting");
      }
      if (!postProfile.TryGetSettings<Vignette>(out vignette))
      {
        Debug.LogError("Didn't get vignette Setting");
      }
    }

    void Update()
    {
      var deltaTime = Time.deltaTime;
      // Depth of field and vignette follow the blur progress every frame once a blur has started,
      // so the tween's end value is written too.
      if (blurTween != null)
      {

        depthOfField.focalLength.Override(blurRange.LerpUnclamped(blurProgress));
        vignette.roundness.Override(vignetteRoundnessRange.LerpUnclamped(blurProgress));
      }

      // This branch writes to focusingVCam, which is assigned only in SetExclusiveFocus when focus
      // is enabled.
      if (!fovDamper.IsCompleted)
      {
        var curr = fovDamper.Update();
        // With the default increase of 5, a damper value of 0.5 on a 36-degree lens gives 38.5
        // degrees and a fade of 0.4.
        focusingVCam.m_Lens.FieldOfView = focusingVCamFOV + curr * focusFOVIncrease;
        cameraFader.fade = curr * 0.8f;

      }

      tasteEffectController.Update(deltaTime);

    }

    void OnDisable()
    {
      // Puts the shared profile back to its zero-progress values, so the blur does not linger once
      // this component is disabled.
      depthOfField.active = false;
      depthOfField.focalLength.Override(blurRange.LerpUnclamped(0));
      vignette.roundness.Override(vignetteRoundnessRange.LerpUnclamped(0));
    }

    public void SetBlurWithFocus(bool toEnable, float duration, int focusLayerMask = Physics.DefaultRaycastLayers)
    {
      var toProgress = toEnable ? 1 : 0;

      // Kill(false) stops the old tween without completing it, so a pending fade-out callback
      // cannot reset the mask and turn off depth of field after a new blur has started.
      if (blurTween != null && blurTween.IsActive())
      {
        blurTween.Kill(false);
      }
      blurTween = DOTween.To(() => blurProgress, x => blurProgress = x, toProgress, duration);

      if (toEnable)
      {

        depthOfField.active = true;

        // The focus camera sees its default layers plus the requested ones; with the default
        // argument, every default raycast layer is added.
        focusCam.cullingMask = LayerMaskHelper.Add(focusDefaultMask, (LayerMask)focusLayerMask);
      }
      else
      {
        // When disabling, the extra layers and depth of field stay on until the tween reaches 0,
        // so the blur visibly fades out first.
        blurTween.OnComplete(() =>
        {
          focusCam.cullingMask = focusDefaultMask;
          depthOfField.active = false;
        });
      }
    }

    public void SetExclusiveFocus(bool toEnable)
    {
      if (toEnable)
      {
        // The cast requires the brain's active virtual camera to be a CinemachineVirtualCamera;
        // its current FOV becomes the base that Update adds to.
        focusingVCam = (CinemachineVirtualCamera)CamerasManager.Brain.ActiveVirtualCamera;
        focusingVCamFOV = focusingVCam.m_Lens.FieldOfView;
        fovDamper.Target = 1;
      }
      else
      {
        fovDamper.Target = 0;
      }
    }

    public bool IsTasting() => tasteEffectController.IsTasting;

    public void PlayEatEffect()
    {
      tasteEffectController.PlayEatEffect();
    }

    public void StartTasting(FoodController[] foodControllers, Vector3 tastePos)
    {
      tasteEffectController.PrepareTasteEffect(foodControllers);
      tasteEffectController.PlayEatEffect();

      // The swarms start only after eatingDuration, which gives the eat effect time to play;
      // EndTasting is passed to ShowEatTasteSwarms as a callback.
      Timer.Register(eatingDuration, () =>
      {
        tasteEffectController.ShowEatTasteSwarms(EndTasting);
      });
    }

    public void EndTasting()
    {
    }

  }
}
