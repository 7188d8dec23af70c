/*
 * Counts rendered frames and, every refreshRate seconds, writes the average frames per second into
 * a TextWrapper, rounded to a whole number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit {
    public class FpsCounter : MonoBehaviour {
        public float refreshRate = 1;

        public TextWrapper targetText;

        private int frameCount;

        private float accum;

        private string lastFpsValueStr;

        void Start() {
            accum = 0;
            frameCount = 0;
        }

        void Update() {
            // We count frames here and not in OnGUI to lower overhead
            frameCount++;

            // Unscaled time keeps the reading correct while Time.timeScale is changed or set to
            // zero.
            accum += Time.unscaledDeltaTime;

            if (accum > refreshRate) {
                // For example, 61 frames over 1.02 s gives 59.8, which is shown as "60".
                lastFpsValueStr =(frameCount / accum).ToString("0");

                frameCount = 0;
                accum = 0;

                targetText.text = lastFpsValueStr;
            }
        }
    }
}
