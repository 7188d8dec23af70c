/*
 * Enumerations that configure analytics tracker triggers: how conditions combine, which lifecycle
 * event fires, the comparison operator and the trigger type. Each sets its first member to zero,
 * and the rest follow in order.
 */
namespace UnityEngine.Analytics.Experimental.Tracker {
    public enum TriggerBool {
        All = 0,
        Any,
        None
    }
    public enum TriggerLifecycleEvent {
        None = 0,
        Awake,
        Start,
        OnEnable,
        OnDisable,
        OnApplicationPause,
        OnApplicationUnpause,
        OnDestroy
    }
    public enum TriggerOperator {
        Equals = 0,
        DoesNotEqual,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsBetween,
        IsBetweenOrEqualTo
    }
    public enum TriggerType {
        Lifecycle = 0,
        External,
        Timer,
        ExposedMethod
    }
}
