/*
 * Declares the two axes, horizontal and vertical, along which a gauge can run.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TORVEVIK.UnityToolkit.UI {
    public enum GaugeDirection {
        HORIZONTAL,
        VERTICAL
    }
}
