/*
 * Declares the callback signature for a video ad and its three possible outcomes.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Ads {
    public delegate void VideoAdCallback(VideoAdResult result);

    public enum VideoAdResult {
        Finished,
        Skipped,
        Failed
    }
}
