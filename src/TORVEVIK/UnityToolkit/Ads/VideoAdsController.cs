/*
 * Forwards plain and rewarded ad requests to the assigned provider once CheckProvider passes.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Ads
{
    public class VideoAdsController : MonoBehaviour
    {
        [SerializeField]
        private IVideoAdsProvider provider;

        public void ShowVideoAd(VideoAdCallback callback)
        {
            if (!CheckProvider(callback))
            {
                return;
            }

            provider.ShowVideoAd(callback);
        }

        public void ShowRewardedAd(VideoAdCallback callback)
        {
            if (!CheckProvider(callback))
            {
                return;
            }

            provider.ShowRewardedAd(callback);
        }

        /// <summary>
        /// A missing or unready provider is logged and answered at once with Failed through the
        /// callback, so the caller still gets a result; the provider is not called in that case.
        /// </summary>
        private bool CheckProvider(VideoAdCallback callback)
        {
            if (provider == null)
            {
                Debug.LogError("No video provider defined");
                callback.Invoke(VideoAdResult.Failed);
                return false;
            }
            else if (!provider.Ready())
            {
                Debug.LogError("Video provider not ready");
                callback.Invoke(VideoAdResult.Failed);
                return false;
            }

            return true;
        }
    }
}
