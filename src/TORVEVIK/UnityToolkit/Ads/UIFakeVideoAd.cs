/*
 * Runs a timed ad as a UI panel. Show activates it and restarts the timer, Update fills the gauge
 * and reveals the finish button once duration has passed, and Finish or Skip send the result to
 * the callback and hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit.Ads
{
    public class UIFakeVideoAd : MonoBehaviour
    {
        VideoAdCallback callback;

        [SerializeField]
        private float duration;

        [SerializeField]
        private bool canSkip;

        [SerializeField]
        private Image gaugeImage;

        [SerializeField]
        private GameObject finishButton;

        private float startTime;

        public void Awake()
        {
        }

        public void Show(VideoAdCallback callback)
        {
            gameObject.SetActive(true);
            this.callback = callback;
            // Unscaled time keeps the timer running while the game's time scale is 0.
            startTime = Time.unscaledTime;
            gaugeImage.fillAmount = 0f;
        }

        public void Finish()
        {
            if (callback != null)
                callback.Invoke(VideoAdResult.Finished);
            gameObject.SetActive(false);
        }

        public void Skip()
        {
            // With skipping disabled, the panel stays open and no result is sent.
            if (!canSkip)
            {
                return;
            }

            if (callback != null)
                callback.Invoke(VideoAdResult.Skipped);
            gameObject.SetActive(false);
        }
        
        public void Update()
        {
            float dt = Time.unscaledTime - startTime;
            // Example: duration 5 with 2.5 seconds gone gives a half-filled gauge; the button
            // appears when advance reaches 1.
            float advance = dt / duration;

            if (gaugeImage)
            {
                gaugeImage.fillAmount = advance;
            }

            finishButton.SetActive(advance >= 1 );
        }
    }
}
