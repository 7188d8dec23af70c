/*
 * Scene singleton that looks up the current platform in its RatingConf and opens the matching
 * store rating URL.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit {
    public class RatingManager : UniqueInstance<RatingManager> {
        [SerializeField] private RatingConf conf;

        /// <summary>
        /// Open the conf rating page for the current platform
        /// </summary>
        public bool OpenRating() {
            // This compares against Application.platform, so a run inside the editor matches only
            // an entry for the editor's platform value. conf must be assigned for the lookup to
            // work.
            RatingPlatformConf platformConf = conf.platformsConf.Find((rpc) => rpc.platform == Application.platform);
            if (platformConf != null) {
                Application.OpenURL(platformConf.ratingUrl);
                return true;
            } else {
                Debug.LogError("OpenRating called but no conf defined for current platform.");
                return false;
            }
        }

        public static void TryOpenRating() {
            if (RatingManager.Instance == null) {
                Debug.LogError("TryOpenRating but there is not RatingManager instance in the scene.");
                return;
            }
            // The result of OpenRating is dropped, so a missing platform entry is only logged.
            RatingManager.Instance.OpenRating();
        }
    }
}
