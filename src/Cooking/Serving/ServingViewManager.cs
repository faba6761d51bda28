/*
 * Runs the serving and eating sequence. A state machine watches the food placer: once food appears
 * it moves to Started, and once more food groups than foodCountToFinish are placed it enters Half,
 * which turns on steam and slides the chopsticks in. Activating the view evaluates the food and
 * starts AutoEatCO. That coroutine moves the dish to the eating view and consumes rice and food in
 * random order. It then opens photo selection, and after the photo is placed it loads the next
 * level.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using Cooking.MobileSim;
using Cooking.Phone;
using Cooking.Seasoning;
using Cooking.Audio;
using RedBlueGames.LiteFSM;
using Cameras;
using Mai;
using Mai.Runtime.Prototype;

namespace Cooking.Serving
{
	public class ServingViewManager : BaseView
	{
    [SerializeField]
    protected GameObject servingResult;
    [SerializeField]
    protected GameObject screenshotUI;
    
    [SerializeField]
    protected TMP_Text servingResultTextComp;
		[SerializeField]
		protected FoodPlacer foodPlacer;
    [SerializeField]
    protected int foodCountToFinish = 10;
    [SerializeField]
    protected GameObject ricePotSteam;
    [SerializeField]
    protected GameObject riceBowlSteam;
    [SerializeField]
    protected GameObject foodPlateSteam;

		protected FoodEvaluation lastEvaluation;

		protected StateMachine<ServingState> state;

    [SerializeField]
    protected GameObject chopsticks;

    [SerializeField]
    protected Transform eatingPlate;
    [SerializeField]
    protected Transform ricePlate;
    [SerializeField]
    protected GameObject[] rices;
    [SerializeField]
    protected NainaiAI nainaiAI;
    [SerializeField]
    protected Mai.Range foodEatTimesRange;
    [SerializeField]
    protected Mai.Range eatDurationRange;

    public Color[] colors;

    protected Coroutine runningCO;

    public FoodEvaluation LastEvaluation
    {
      get
      {
				// The evaluation is computed lazily on first read. OnSetActive overwrites it with
				// a fresh evaluation each time the view turns on.
				return lastEvaluation != null ? lastEvaluation : (lastEvaluation = foodPlacer.Evaluate());
      }
    }

    protected override void OnSetActive(bool toActive)
    {
      if (toActive)
      {
        // A still-running sequence is stopped first so that a second one does not run alongside
        // it.
        if (runningCO != null)
        {
          StopCoroutine(runningCO);
        }
        lastEvaluation = foodPlacer.Evaluate();
        runningCO = StartCoroutine(AutoEatCO());
      }
    }

		void Start()
		{
			state = new(new State<ServingState>[]
			{
				new State<ServingState>(ServingState.Idle, update: Idle_Update),
				new State<ServingState>(ServingState.Started, update: Started_Update),
				new State<ServingState>(ServingState.Half, enter: Half_Enter, update: Half_Update),
        new State<ServingState>(ServingState.Done, update: Done_Update),
			}, ServingState.Idle);
		}

		void Update()
		{
			state.Update();
		}

		void Idle_Update()
		{
			if (foodPlacer.HasFood)
			{
				state.ChangeState(ServingState.Started);
			}
		}

		void Started_Update()
		{
			// The comparison is strictly greater: with the default of 10, Half starts when the
			// 11th group is placed.
			if (foodPlacer.CurrentFoodGroups.Count > foodCountToFinish)
			{
				state.ChangeState(ServingState.Half);
			}
		}

		void Half_Enter(ServingState prevState)
		{
			NainaiAI.Instance.OnHalfServed();

      ricePotSteam.SetActive(true);
      riceBowlSteam.SetActive(true);
      foodPlateSteam.SetActive(true);
      chopsticks.SetActive(true);
      var pos = chopsticks.transform.position;
      // From() starts the chopsticks 0.4 units lower on z and tweens them back to their placed
      // position over 2 seconds.
      chopsticks.transform.DOMoveZ(pos.z - 0.4f, 2f).From();
    }

		void Half_Update()
		{
		}

    void Done_Update()
    {
    }

    protected IEnumerator EatCO()
    {
      InteractionManager.Instance.isInEatingMode = true;
      while (foodPlacer.HasFood || InteractionManager.Instance.FoodMovingManager.IsDragging)
      {
        yield return null;
        yield return null;
      }
      yield return new WaitForSeconds(1f);
      PhoneController.Instance.OpenPhotoSelectApp((photo) =>
      {
        Debug.Log("Selected");
        ViewsManager.Instance.ChangeView(ViewsManager.Instance.refrigeratorViewManager, false);
        Timer.Register(1f, () =>
        {
          PhotoPrinter.Instance.PrintPhoto(photo);
        });
      });
    }

    protected IEnumerator AutoEatCO()
    {
      // All interaction is blocked for the sequence; the photo callback sets the blocker again
      // before leaving the view.
      InteractionManager.Instance.allBlocker.Set(this);
      var foodMoveTween = foodPlacer.transform.DOBlendableLocalMoveBy(new Vector3(0, 0, -0.5f), 1f).SetEase(Ease.OutSine)
        .OnComplete(() =>
        {
          foodPlacer.gameObject.SetActive(false);
        });
      yield return foodMoveTween.WaitForCompletion();
      ViewsManager.Instance.ChangeView(ViewsManager.Instance.eatingViewManager, false);

      // The dish is moved onto the eating plate while hidden, and the plate itself is hidden so
      // only the placed food shows.
      foodPlacer.transform.position = eatingPlate.position;
      eatingPlate.gameObject.SetActive(false);

      yield return new WaitForSeconds(0.5f);
      foodPlacer.gameObject.SetActive(true);
      ricePlate.gameObject.SetActive(true);
      // Both plates slide in from 0.6 units along local x, with the rice starting 0.3 seconds
      // later.
      ricePlate.DOBlendableLocalMoveBy(new Vector3(0.6f, 0, 0), 1f).From().SetEase(Ease.OutSine).SetDelay(0.3f);
      foodPlacer.transform.DOBlendableLocalMoveBy(new Vector3(0.6f, 0, 0), 1f).From().SetEase(Ease.OutSine);

      yield return new WaitForSeconds(2.5f);


      var foodList = foodPlacer.CurrentFoodGroups.ToArray();

      var riceLength = rices.Length;
      var foodLength = foodList.Length;
      int currentRiceIndex = 0;
      int currentFoodIndex = 0;
      var eatTimes = RandomHelper.Range(foodEatTimesRange);
      var riceRate = riceLength / (eatTimes + riceLength);
      // Each bite takes at least one group. With 12 groups and 4 eat times each bite takes 3; with
      // 7 groups and 4 eat times it takes 1.
      var foodCountPerEat = Mathf.Max(1, Mathf.FloorToInt(foodLength / eatTimes));
      Debug.Log($"Food Count: {foodLength}, eatTimes: {eatTimes}, perEat: {foodCountPerEat}, rice rate: {riceRate}");


      // Each step eats either one rice object or a batch of food groups, chosen by a roll against
      // riceRate. Once food runs out, the remaining rice is eaten one per step. Once rice runs
      // out, only food is eaten.
      while (currentFoodIndex < foodLength || currentRiceIndex < riceLength)
      {
        var isRiceRolled = RandomHelper.GetRandomRateResult(riceRate);
        bool hasRiceLeft = currentRiceIndex < riceLength;
        if (currentFoodIndex >= foodLength || (hasRiceLeft && isRiceRolled))
        {
          EatFood(rices[currentRiceIndex]);
          currentRiceIndex++;
        }
        else
        {
          // The last batch is capped by what is left: 7 groups at 3 per bite are eaten as 3, 3 and
          // 1.
          var eatCount = Mathf.Min(foodLength - currentFoodIndex, foodCountPerEat);
          GameObject[] toEat = new GameObject[eatCount];
          for (int i = 0; i < eatCount; i++)
          {
            // Each stored group must be a FoodController, or the cast throws and the coroutine
            // stops.
            toEat[i] = ((FoodController)foodList[currentFoodIndex]).gameObject;
            currentFoodIndex++;
          }
          EatFood(toEat);
        }
        // Steam stops on the bowl or the plate as soon as its pool is empty.
        if (currentRiceIndex == riceLength)
        {
          riceBowlSteam.GetComponent<ParticleSystem>().Stop();
        }
        if (currentFoodIndex == foodLength)
        {
          foodPlateSteam.GetComponent<ParticleSystem>().Stop();
        }
        yield return new WaitForSeconds(RandomHelper.Range(eatDurationRange));
      }
      yield return new WaitForSeconds(1f);

      // Photo selection waits until the AI has finished talking.
      yield return new WaitUntil(() =>
      {
        return nainaiAI.isTalkingFinished;
      });
      yield return new WaitForSeconds(2f);
      PhoneController.Instance.OpenPhotoSelectApp((photo) =>
      {
        Debug.Log("Selected");

        InteractionManager.Instance.allBlocker.Set(this);
        ViewsManager.Instance.ChangeView(ViewsManager.Instance.refrigeratorViewManager, false);
        Timer.Register(1f, () =>
        {
          PhotoPrinter.Instance.PrintPhoto(photo);
          // The handler is subscribed only after printing. HandlePhotoPlaced unsubscribes itself,
          // so the next level loads once.
          PhotoPrinter.Instance.onPhotoPlaced += HandlePhotoPlaced;
        });
      });
    }

    protected void EatFood(GameObject obj)
    {
      EffectController.Instance.PlayEatEffect();
      obj.UniversalDestroy();
    }

    protected void EatFood(GameObject[] objs)
    {
      // One eat effect plays per bite, however many objects the batch holds.
      EffectController.Instance.PlayEatEffect();
      foreach (var item in objs)
      {
        item.UniversalDestroy();
      }
    }

    protected void HandlePhotoPlaced()
    {
      PhotoPrinter.Instance.onPhotoPlaced -= HandlePhotoPlaced;
      LevelManager.Instance.LoadNextLevel();
    }

    protected IEnumerator ScreenshotCO()
    {
    
      var fileName = $"NainaisRecipe_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.png";
      var path = Path.Combine(Application.persistentDataPath, fileName);
      // The UI is hidden for a frame before capture so it does not appear in the screenshot, then
      // restored after the folder opens.
      screenshotUI.SetActive(false);
      yield return null;
      ScreenCapture.CaptureScreenshot(path);
      yield return null;
      OpenInFileBrowser.Open(Application.persistentDataPath);
      screenshotUI.SetActive(true);
    }

	}

}
