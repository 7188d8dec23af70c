/*
 * Slides a UI element from its current anchored position toward another RectTransform's local
 * position over animDuration seconds, with separate animation curves shaping the X and Y progress.
 * With autoStart set, the move starts whenever the component is enabled; starting it again
 * restarts it.
 * With destroyOnEnd, the element is handed to PoolsManager at the end, which returns it to its
 * pool or destroys it. Its pooling listener callbacks do nothing.
 */
using TORVEVIK.UnityToolkit.Pooling;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit.UI {
    public class UIMoveToTarget : MonoBehaviour, PooledObjectListener {

        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private RectTransform target;

        [SerializeField] public float initialDelay;
        [SerializeField] private float animDuration;
        [SerializeField] private AnimationCurve xCurve;
        [SerializeField] private AnimationCurve yCurve;

        [SerializeField] private bool destroyOnEnd;

        [SerializeField] private bool autoStart = true;

        private Coroutine moveRoutine;

        private void Start() {
            rectTransform = this.GetRequiredComponent<RectTransform>();
            if (autoStart) {
                StartMove();
            }

        }

        public void StartMove() {
            if (moveRoutine != null) {
                StopCoroutine(moveRoutine);
            }
            moveRoutine = StartCoroutine(MoveAnim());
        }

        private IEnumerator MoveAnim() {

            // Ensure animations all started
            yield return new WaitForEndOfFrame();

            // initialDelay uses scaled time, so it stretches with Time.timeScale and stalls while
            // that is zero.
            yield return new WaitForSeconds(initialDelay);

            float duration = animDuration;

            Vector2 initialPos = rectTransform.anchoredPosition;

            Vector2 targetPos = target.localPosition;
            // Both start and target positions are read after the delay, so any move made during
            // the wait is taken into account.
            Vector2 delta = targetPos - initialPos;

            Vector2 position = initialPos;
            while (duration > 0) {
                duration -= Time.deltaTime;

                // t rises from 0 to 1; for example, animDuration 0.5 with 0.2 s elapsed leaves
                // duration 0.3 and gives t 0.4. On the last frame duration can drop below zero, so
                // t can slightly exceed 1 and the curves are evaluated just past their end.
                float t = 1-duration / animDuration;

                float ax = xCurve.Evaluate(t);
                // A curve value of 1 puts this axis exactly on the target, and values above 1
                // overshoot it.
                position.x = initialPos.x + ax * delta.x;

                float ay = yCurve.Evaluate(t);
                position.y = initialPos.y + ay * delta.y;

                rectTransform.anchoredPosition = position;

                yield return new WaitForEndOfFrame();

            }

            if (destroyOnEnd) {
                PoolsManager.ReleaseObject(gameObject);
            }

            yield return null;
        }

        public void OnEnable() {
            if (autoStart) {
                StartMove();
            }
        }

        public void OnRelease() {
          
        }

        public void OnReset() {
         
        }
    }
}
