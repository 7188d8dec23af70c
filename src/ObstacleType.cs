/*
 * Declares a serializable enum of three obstacle kinds, numbered from zero in declaration order.
 */
using System;
using TMPro;
using UnityEngine.Events;
using UnityEngine;
using TORVEVIK.UnityToolkit.Pooling;

[Serializable]
public enum ObstacleType {
    SIMPLE,
    MOVING,
    DOUBLE
}
