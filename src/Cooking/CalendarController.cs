/*
 * Reveals the calendar's next lines one at a time, 0.3 seconds apart. A pick while the calendar is
 * hovered only reveals them; the next-day button reveals them and then loads a scene. Hover state
 * is cached, and the cursor manager is told of it only when the cached value reports an unhandled
 * change.
 */
using System.Collections;
using Mai;
using Shapes;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking
{
    public class CalendarController : MonoBehaviour
    {
        [SerializeField] protected GameObject[] nextLines;
        
        protected CachedValue<bool> isHighlighting = new CachedValue<bool>();
        public Button nextDayButton;
        private void OnEnable()
        {
            // The listener is removed again in OnDisable, so re-enabling doesn't register it
            // twice.
            nextDayButton.onClick.AddListener(HandleClickNextDay);
        }
        private void OnDisable()
        {
            nextDayButton.onClick.RemoveListener(HandleClickNextDay);
        }

        private void Update()
        {
            isHighlighting.Change(BaseCursorManager.Instance.CheckIsHovering(gameObject, false));

            if (isHighlighting.HasUnhandledChangeThenHandleIt)
            {
                NainaiCursorManager.I.SetHovering(this, isHighlighting.Curr);
            }

            // This path never loads a scene, and each pick starts a fresh reveal coroutine.
            if (isHighlighting.Curr && CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
            {
                StartCoroutine(CheckDay());
            }
        }

        public void HandleClickNextDay()
        {
            StartCoroutine(DoGoNextDay());
        }

        IEnumerator CheckDay()
        {
            foreach (var line in nextLines)
            {
                line.SetActive(true);
                // With three lines the reveal ends after 0.9 s. Lines are only activated here,
                // never hidden.
                yield return new WaitForSeconds(0.3f);
            }
        }

        IEnumerator DoGoNextDay()
        {
            // Yielding the nested enumerator makes the scene load wait until every line has been
            // shown.
            yield return CheckDay();

            yield return LevelManager.Instance.LoadScene();
        }
    }
}
