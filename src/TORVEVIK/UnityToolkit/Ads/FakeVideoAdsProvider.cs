/*
 * Serves ads through two in-game UIFakeVideoAd panels, one for plain and one for rewarded ads. It
 * is ready only when both panels are assigned, and each panel later reports its result through the
 * callback.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Ads
{
    public class FakeVideoAdsProvider : IVideoAdsProvider
    {
        [SerializeField]
        private UIFakeVideoAd fakeVideoAdObj;

        [SerializeField]
        private UIFakeVideoAd fakeRewardedVideoAdObj;

        public override bool Ready()
        {
            return fakeVideoAdObj != null && fakeRewardedVideoAdObj != null;
        }

        public override void ShowRewardedAd(VideoAdCallback callback)
        {
            fakeRewardedVideoAdObj.Show(callback);
        }

        public override void ShowVideoAd(VideoAdCallback callback)
        {
            fakeVideoAdObj.Show(callback);
        }
    }
}
