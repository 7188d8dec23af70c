/*
 * Editor-created asset listing, for each runtime platform, the store page to open for rating.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit {
    [CreateAssetMenu(fileName = "locale_def", menuName = "TORVEVIK/Rating conf")]
    public class RatingConf : ScriptableObject {
        public List<RatingPlatformConf> platformsConf;
    }

    [System.Serializable]
    public class RatingPlatformConf {
        public RuntimePlatform platform;
        /// <summary>
        /// RatingManager opens this with Application.OpenURL, and only the first entry for a
        /// platform is used.
        /// </summary>
        public string ratingUrl;
    }
}
