/*
 * Drives a scripted contact's chat replies. While enabled it listens for photos, emojis and fridge
 * events, starts Yarn dialogue nodes named after the current level, and otherwise picks canned
 * lines from localized CSV pools. Photo replies pass through an ordered chain of rules in
 * GenerateReply. A rule returns only when a line was actually sent, so an exhausted pool falls
 * through to the next rule. A plated photo or the eating view starts a final-evaluation coroutine,
 * and only one such coroutine runs at a time. randomReplyPossibility starts at 1 and is pulled
 * toward the 0.1–0.25 range by each random reply or silence.
 */
using Cooking.Serving;
using FMODUnity;
using I2.Loc;
using Mai.Extensions;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

namespace Cooking.MobileSim
{
    public class NainaiAI : MonoSingleton<NainaiAI>
    {
        [SerializeField] protected MessageApp messageApp;
        [SerializeField] protected ServingViewManager servingView;

        [SerializeField] protected CSVFile randomReplies;
        [SerializeField] protected CSVFile randomEmojiReplies;
        [SerializeField] protected CSVFile whatsThatReplies;
        [SerializeField] protected CSVFile stillRawReplies;
        [SerializeField] protected CSVFile needOilReplies;
        [SerializeField] protected CSVFile dirtyReplies;
        [SerializeField] protected CSVFile tooMuchSoySauceReplies;
        [SerializeField] protected CSVFile smallSizeReplies;
        [SerializeField] protected CSVFile addOilInPanReplies;
        [SerializeField] protected CSVFile finalNotBadReplies;
        [SerializeField] protected CSVFile didYouFinishedTheDishReplies;
        [SerializeField] protected CSVFile howTasteReplies;

        [SerializeField] protected FoodPlacer wokPlacer;
        [SerializeField] protected FoodPlacer boardPlacer;
        [SerializeField] FoodPlacer servePlacer;

        [SerializeField] InMemoryVariableStorage yarnMemoryVariableStore;

        /// <summary>
        /// Used to build node names such as "Level2-Fridge".
        /// </summary>
        protected int CurrentLevelIndex => LevelManager.Instance.CurrentLevelIndex;

        /// <summary>
        /// Guards RunCR so that only one of its coroutines runs at a time.
        /// </summary>
        protected bool isInCR;
        protected bool serveMessageSent;
        protected bool hasOpenedFridge;
        protected bool treePhotoTalked;
        /// <summary>
        /// Starts at 1, so the first random-reply attempt always succeeds and the silence branch in
        /// GenerateReply is skipped.
        /// </summary>
        protected float randomReplyPossibility = 1;

        public bool isTalkingFinished
        {
            get
            {
                // A variable missing from the Yarn store is logged as a warning and read as false.
                if (yarnMemoryVariableStore.TryGetValue("$talkingFinished", out bool value))
                {            
                    return value;
                }
                else
                {
                    Debug.LogWarning("talkingFinished is not defined.");
                    return false;
                }
            }
        }


        public bool isCookingFinished
        {
            get
            {
                if (yarnMemoryVariableStore.TryGetValue("$cookingFinished", out bool value))
                {
                    return value;
                }
                else
                {
                    Debug.LogWarning("cookingFinished is not defined.");
                    return false;
                }
            }
        }

        void Start()
        {
            // GetNextLine needs every pool loaded, and each pool is shuffled here if it is set to
            // randomize.
            randomReplies.Load();
            randomEmojiReplies.Load();
            whatsThatReplies.Load();
            stillRawReplies.Load();
            needOilReplies.Load();
            dirtyReplies.Load();
            tooMuchSoySauceReplies.Load();
            smallSizeReplies.Load();
            addOilInPanReplies.Load();
            finalNotBadReplies.Load();
            didYouFinishedTheDishReplies.Load();
            howTasteReplies.Load();
        }

        void OnEnable()
        {
            GameManager.Events.onReceivePhoto += HandleReceivePhoto;
            GameManager.Events.onOpenFridge += HandleOpenFridge;
            GameManager.Events.onCloseFridge += HandleCloseFridge;
            GameManager.Events.onReceiveEmoji += HandleReceiveEmoji;
        }

        void OnDisable()
        {
            GameManager.Events.onReceivePhoto -= HandleReceivePhoto;
            GameManager.Events.onOpenFridge -= HandleOpenFridge;
            GameManager.Events.onCloseFridge -= HandleCloseFridge;
            GameManager.Events.onReceiveEmoji -= HandleReceiveEmoji;
        }

        private const string nainai = "Nainai";

        public void OnHalfServed()
        {
            // The after-cooking node starts after a random delay of 1 to 5 seconds.
            Timer.Register(Random.Range(1f, 5f), () =>
            {
                messageApp.StartDialogue($"Level{CurrentLevelIndex}-AfterCooking");
                serveMessageSent = true;
            });
        }

        void HandleReceivePhoto(PhotoInfo photoInfo)
        {
            // In level 0 the first photo starts the tree dialogue once and gets no generated
            // reply.
            if (CurrentLevelIndex == 0 && !treePhotoTalked)
            {
                messageApp.StartDialogue("Level0-Tree");
                treePhotoTalked = true;
                return;
            }

            GenerateReply(photoInfo);
        }

        void HandleReceiveEmoji(string emoji)
        {
            TryRandomReply(randomEmojiReplies);
        }

        void HandleOpenFridge()
        {
            messageApp.StartDialogue($"Level{CurrentLevelIndex}-Fridge");
            hasOpenedFridge = true;
        }

        void HandleCloseFridge()
        {
            if (hasOpenedFridge)
                messageApp.StartDialogue($"Level{CurrentLevelIndex}-Cooking");
        }

        void GenerateReply(PhotoInfo photoInfo)
        {
            // && binds tighter than ||. Evaluation starts either when the serving plate fills over
            // 20% of the photo and holds food, or whenever the eating view is current.
            if (photoInfo.servePlatePercent > 0.2f && servePlacer.HasFood || ViewsManager.Instance.CurrentView == ViewsManager.Instance.eatingViewManager)
            {
                StartEvaluation();
                return;
            }

            // Silence is possible only after the possibility has dropped below 0.9. Then a 10%
            // roll skips the reply and moves the possibility 20% of the way toward 0.1, for
            // example 0.7 + (0.1 - 0.7) * 0.2 = 0.58.
            if (randomReplyPossibility < 0.9f)
            {
                if (RandomHelper.GetRandomRateResult(0.1f))
                {
                    Debug.Log("Nainai AI choose to be silent");
                    randomReplyPossibility = Mathf.Lerp(randomReplyPossibility, 0.1f, 0.2f);
                    return;
                }
            }

            // Random reply
            if (RandomHelper.GetRandomRateResult(0.11f) &&
                TrySendMessage(randomReplies.GetNextLine()))
            {
                return;
            }

            // Has less food
            if (photoInfo.FOV < 14 && photoInfo.foodCount < 3 &&
                TrySendMessage(whatsThatReplies.GetNextLine()))
            {
                return;
            }

            // Has extra food in non-food place
            if (photoInfo.noPlateFoodCount >= 4 &&
                RandomHelper.GetRandomRateResult(0.5f) &&
                TrySendMessage(dirtyReplies.GetNextLine()))
            {
                return;
            }

            // More than 30% of the photo on the wok or board counts as food there.
            var hasFoodOnWok = photoInfo.wokPercent > 0.3f;
            var hasFoodOnBoard = photoInfo.cuttingBoardPercent > 0.3f;

            if (hasFoodOnWok || hasFoodOnBoard)
            {
                // Wok remarks are tried 60% of the time. A null from either evaluation falls
                // through to the later rules.
                if (RandomHelper.GetRandomRateResult(0.6f) &&
                    TrySendMessage(WokEvaluation(photoInfo)))
                {
                    return;
                }

                if (TrySendMessage(BoardEvaluation(photoInfo)))
                {
                    return;
                }
            }

            // Has food in shape and it's very small
            if (photoInfo.smallSizeCount > 20 &&
                TrySendMessage(smallSizeReplies.GetNextLine()))
            {
                return;
            }

            // The last resort goes through TryRandomReply, so it also lowers
            // randomReplyPossibility.
            TryRandomReply(randomReplies);
        }

        void StartEvaluation()
        {
            // A photo arriving while an evaluation is running is dropped by RunCR, not queued.
            StartCoroutine(RunCR(FinalEvaluationCR));
        }

        private System.Collections.IEnumerator FinalEvaluationCR()
        {
            var evaluation = servingView.LastEvaluation;
            var seriousProblemReply = NainaiSeriousProblemReply(evaluation);
            // A raw-food or missing-oil remark replaces the generic "not bad" line.
            if (!string.IsNullOrEmpty(seriousProblemReply))
            {
                yield return messageApp.SendMessage(nainai, seriousProblemReply);
            }
            else
            {
                yield return messageApp.SendMessage(nainai, finalNotBadReplies.GetNextLine());
            }
            yield return messageApp.SendMessage(nainai, didYouFinishedTheDishReplies.GetNextLine());

            var selectedYes = false;
            // With only one option, selectedYes becomes true whenever the callback reports index
            // 0.
            yield return messageApp.RunOptions(new[] {
                T("Yes"),
            }, i => selectedYes = i == 0, false);
            if (selectedYes)
            {
                yield return messageApp.SendMessage(nainai, howTasteReplies.GetNextLine());
                yield return PlayerEvaluationCR(evaluation);
                messageApp.StartDialogue($"Level{CurrentLevelIndex}-AfterServing");
            }
        }

        string NainaiSeriousProblemReply(FoodEvaluation evaluation)
        {
            // Raw food is checked before oil. If the raw pool is exhausted it returns empty and
            // the check falls through to the oil rule.
            if (evaluation.ripe <= 0.2f)
            {
                var line = stillRawReplies.GetNextLine();
                if (!string.IsNullOrEmpty(line)) return line;
            }

            if (evaluation.oil <= 0.1f)
            {
                var line = needOilReplies.GetNextLine();
                if (!string.IsNullOrEmpty(line)) return line;
            }

            // Null means neither threshold was hit or the matching pools had no lines left.
            return null;
        }

        private System.Collections.IEnumerator PlayerEvaluationCR(FoodEvaluation evaluation)
        {
            // An opening pair of choices whose selection is not used.
            yield return messageApp.RunOptions(new[]
            {
                T("I call it:"),
                T("It's a little different:")
            });

            // The two result lists are read by the same index, so right must be at least as long
            // as left.
            var (left, right) = evaluation.FormatResult(FoodEvaluation.FormatType.Dish);
            // Each pair is shown in random order. Empty entries are removed, so a pair may offer a
            // single choice.
            for (int i = 0; i < left.Count; i++)
            {
                var options = new string[2];
                if (RandomHelper.GetRandomRateResult(0.5f))
                {
                    options[0] = left[i];
                    options[1] = right[i];
                }
                else
                {
                    options[0] = right[i];
                    options[1] = left[i];
                }

                options = options.Filter(o => !string.IsNullOrEmpty(o)).ToArray();

                yield return messageApp.RunOptions(options);
            }
        }

        string WokEvaluation(PhotoInfo info)
        {
            var eval = wokPlacer.Evaluate();

            if (wokPlacer.HasFood)
            {
                // Too much soy sauce is reported before low oil, and neither is checked unless the
                // wok holds food.
                if (eval.soySauce > 0.5f)
                {
                    return tooMuchSoySauceReplies.GetNextLine();
                }

                if (eval.oil < 0.1f)
                {
                    return addOilInPanReplies.GetNextLine();
                }
            }

            return null;
        }

        string BoardEvaluation(PhotoInfo info)
        {
            return null;
        }

        bool TryRandomReply(CSVFile randomReplies)
        {
            // A hit moves the possibility 30% toward 0.25 (1 becomes 0.775). A miss moves it 30%
            // toward 0.1 (0.5 becomes 0.38). A hit returns true even if the pool had no line left.
            if (RandomHelper.GetRandomRateResult(randomReplyPossibility))
            {
                TrySendMessage(randomReplies.GetNextLine());
                randomReplyPossibility = Mathf.Lerp(randomReplyPossibility, 0.25f, 0.3f);
                return true;
            }
            else
            {
                Debug.Log("Nainai AI decide to not use random reply");
                randomReplyPossibility = Mathf.Lerp(randomReplyPossibility, 0.1f, 0.3f);
                return false;
            }
        }

        string T(string term)
        {
            // Every term is looked up under the "NainaiAI/" category.
            return LocalizationManager.GetTranslation($"NainaiAI/{term}");
        }

        bool TrySendMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }

            // The send is not waited on here, unlike in FinalEvaluationCR, so the caller carries
            // on at once.
            messageApp.SendMessage(nainai, message);
            return true;
        }

        System.Collections.IEnumerator RunCR(System.Func<System.Collections.IEnumerator> coroutine)
        {
            // While another coroutine is running, a new request ends immediately without running
            // its body.
            if (isInCR) yield break;

            isInCR = true;
            yield return coroutine();
            isInCR = false;
        }
    }

}
