/*
 * Shows an integer with a prefix and animates the displayed number toward a target. Init sets the
 * number instantly. SetTargetValue records where and when a change began and fires an Increment or
 * Decrement trigger. Update waits delay seconds, then interpolates and finally snaps to the
 * target.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit.UI
{
    public class UIIncrementableCounter : MonoBehaviour {
        [SerializeField]
        private float delay;
        [SerializeField]
        private float incDuration;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private TextWrapper text;
        [SerializeField, TextArea]
        private string prefix;

		// Value graphically shown. Updated progressively over time
        private int targetValue;
        /// <summary>
        /// Value currently written to the text.
        /// </summary>
        private int currentValue;

        // Time where the target accu was last changed
        private float lastTargetChangeTime;
		/// <summary>
		/// Displayed value at the moment of the last target change, used as the start of
		/// interpolation.
		/// </summary>
		private int lastTargetChangeValue;

        /// <summary>
        /// Sets both values with no animation or triggers.
        /// </summary>
        public void Init(int value) {
            SetCurrentValue(value);
            targetValue = value;
        }

        public void SetTargetValue(int value)
        {
            if (value != targetValue)
            {
                if (animator != null && animator.gameObject.activeSelf)
                {
                    if (value > targetValue)
                    {
                        // The opposite trigger is cleared so only the latest direction stays
                        // pending.
                        animator.ResetTrigger("Decrement");
                        animator.SetTrigger("Increment");
                    }
                    else if (value < targetValue)
                    {
                        animator.ResetTrigger("Increment");
                        animator.SetTrigger("Decrement");
                    }
                }

                targetValue = value;
                lastTargetChangeTime = Time.unscaledTime;
                // Interpolation starts from what is on screen, so a change mid-animation continues
                // smoothly instead of jumping back.
                lastTargetChangeValue = currentValue;
            }
        }

        private void Awake()
        {
        }

        private void Update()
        {
            if(currentValue != targetValue) {
                float dt = Time.unscaledTime - lastTargetChangeTime;
                // Once delay plus incDuration has passed, the target is shown exactly, so
                // truncation never leaves the count one short.
                if(dt >= incDuration + delay) {
                    SetCurrentValue(targetValue);
                } else if(dt >= delay) {
                    float progress = (dt - delay) / incDuration;
                    // Progress counts from the end of the delay. The cast truncates toward zero,
                    // and Lerp clamps progress to [0, 1]. For example, with delay 0 and
                    // incDuration 1, going from 0 to 100 shows 50 at 0.5 s.
                    int gaugedValue = (int) Mathf.Lerp(lastTargetChangeValue, targetValue, progress);
                    SetCurrentValue(gaugedValue);
                }
            }
        }

        /// <summary>
        /// Updates the text only when a text target is assigned; the value is stored either way.
        /// </summary>
        private void SetCurrentValue(int value) {
            currentValue = value;
            string str = prefix + value.ToString();
            if(text != null)
                text.text = str;
        }
    }
}
