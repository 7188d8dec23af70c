/*
 * An abstract provider that is a MonoBehaviour, so a concrete provider can be assigned in the
 * inspector; VideoAdsController checks Ready before each show.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Ads
{
    public abstract class IVideoAdsProvider : MonoBehaviour
    {
        public abstract bool Ready();
        public abstract void ShowVideoAd(VideoAdCallback callback);
        public abstract void ShowRewardedAd(VideoAdCallback callback);
    }
}
