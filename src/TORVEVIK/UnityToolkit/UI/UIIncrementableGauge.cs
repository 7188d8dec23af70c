/*
 * Animates a gauge that holds a value from 0 to 1 within a numbered level. While the target level
 * differs, Update drives the gauge to full (going up) or empty (going down), steps the level by
 * one and restarts at the opposite end. Once the levels match, it moves to the target value at
 * incSpeed or decSpeed. SetRawValue is the single place where the value reaches the UI, through
 * rect anchors and/or image fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit.UI
{
    public class UIIncrementableGauge : MonoBehaviour {

        // Return Current value [0, 1];
        public float CurrentValue { get; private set; }

        // Gauge speed for /1 gauge/ when increasing value
        [SerializeField]
        private float incSpeed;
        // Gauge speed when decreasing value
        [SerializeField]
        private float decSpeed;
        // Gauge speed when level changing
        [SerializeField]
        private float levelincSpeed;

        [SerializeField]
        private RectTransform gaugeRect;
        [SerializeField]
        private Image gaugeImage;

        /// <summary>
        /// When set, SetRawValue drives gaugeRect.anchorMax.x.
        /// </summary>
        [SerializeField]
        private bool x;
        /// <summary>
        /// When set, SetRawValue drives gaugeRect.anchorMax.y.
        /// </summary>
        [SerializeField]
        private bool y;

        [SerializeField]
        private bool smoothLevelUp;
        [SerializeField]
        private bool smoothLevelDown;

        private int currentLevel;
        private int targetLevel;
        private float targetValue;
        [SerializeField]
        private float imageMaxFillRatio = 1f;

        private void Awake() {
            currentLevel = 0;
            CurrentValue = 0f;
            targetValue = 0f;

            SetRawValue(0f);
        }

        // Set value and hold it
        public void SetTargetValue(float value, int level) {
            if(value != this.targetValue || level != this.targetLevel) {
                // The value is clamped to [0, 1]; the level is taken as given.
                this.targetValue = Mathf.Clamp01(value);
                this.targetLevel = level;
            }
        }

        /// <summary>
        /// Jumps straight to an empty gauge at the given level with no animation.
        /// </summary>
        public void QuickResetToLevel(int level) {
            currentLevel = level;
            targetValue = 0f;
            targetLevel = level;
            SetRawValue(0f);
        }

        // Transition
        // Return true if target reached
        private bool IncValueToTarget(float target, float speed) {
            // Unity's Mathf.Sign returns 1 for zero. When already at the target, the step
            // overshoots and is clamped back, and the target is reported as reached.
            float dir = Mathf.Sign(target - CurrentValue);
            bool targetReached = false;
            // Speed is in whole gauges per second, using scaled time. For example, from 0.2 toward
            // 0.5 at speed 2 with 0.1 s frames, the value reaches 0.4 and then is clamped to 0.5.
            float newGauge = CurrentValue + dir * Time.deltaTime * speed;

            if(dir == 1f) {
                if(newGauge >= target) {
                    newGauge = target;
                    targetReached = true;
                }
            } else if (dir == -1f) {
                if(newGauge <= target) {
                    newGauge = target;
                    targetReached = true;
                }
            }

            SetRawValue(newGauge);

            return targetReached;
        }

        private void LevelTransition(bool smooth, int deltaLevel, float target, float afterValue) {
            if(smooth) {
                    // Going from level 1 at 0.7 to level 3 at 0.4 fills to 1, becomes level 2 at
                    // 0, fills again, becomes level 3 at 0, and then rises to 0.4.
                    if(IncValueToTarget(target, levelincSpeed)) {
                        currentLevel += deltaLevel;
                        SetRawValue(afterValue);
                    }
            } else {
                    // Without smoothing, the level moves by one per frame and the gauge shows the
                    // target value directly.
                    currentLevel += deltaLevel;
                SetRawValue(targetValue);
            }
        }

        private void Update() {
            if(targetLevel == currentLevel) {
                if(targetValue > CurrentValue) {
                    IncValueToTarget(targetValue, incSpeed);
                }
                else if(targetValue <= CurrentValue) {
                    // This branch also runs when the value is already at the target, which leaves
                    // it unchanged.
                    IncValueToTarget(targetValue, decSpeed);
                }
            }
            else {
                // The difference is non-zero here, so dir is exactly 1 or -1.
                float dir = Mathf.Sign(targetLevel - currentLevel);
                if(dir == 1f) {
                    LevelTransition(smoothLevelUp, 1, 1f, 0f);
                }
                else if(dir == -1f) {
                    LevelTransition(smoothLevelDown, -1, 0f, 1f);
                }
            }
        }

        // Apply value to UI
        private void SetRawValue(float value) {
            // The unclamped value is stored, but only the clamped one is displayed.
            CurrentValue = value;
            float clamped = Mathf.Clamp01(CurrentValue);
            if(gaugeRect) {
                var v = gaugeRect.anchorMax;
                if(x) v.x = clamped;
                if(y) v.y = clamped;
                gaugeRect.anchorMax = v;
            }
            if(gaugeImage) {
                // For example, 0.5 with a ratio of 0.8 fills 40% of the image.
                gaugeImage.fillAmount = imageMaxFillRatio * clamped;
            }
        }
    }


}
