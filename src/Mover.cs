/*
 * Moves its object back and forth in local space between two points at a constant speed, timed
 * from the moment Setup is called.
 */
using UnityEngine;

using TORVEVIK.UnityToolkit;

public class Mover : MonoBehaviour, PooledObjectListener
{
    private Vector3 p1;
    private Vector3 p2;

    private float startTime;
    private float pingPongDuration;

    private float timeRatio = 1f;

    public void Setup(Vector3 p1, Vector3 p2, float speed)
    {
        startTime = Time.time;
        this.p1 = p1;
        this.p2 = p2;

        float distance = (p2 - p1).magnitude;
        if (speed != 0f)
        {
            pingPongDuration = distance / speed;
        }
        else
        {
            pingPongDuration = 1f;
        }
        if (distance > 0f)
        {
            // Fraction of the path covered per second. Example: distance 4 at speed 2 gives 0.5,
            // so each leg takes 2 seconds. With zero distance the ratio keeps its value, but both
            // points are equal anyway.
            timeRatio = speed / distance;
        }
    }

    public void Start()
    {
        OnReset();
    }

    public void Update()
    {
        float togo = Time.time - startTime;
        // PingPong folds the elapsed progress into 0 to 1 and back again, and localPosition is
        // overwritten every frame.
        float pct = Mathf.PingPong(togo * timeRatio, 1f);

        Vector3 pos = Vector3.Lerp(p1, p2, pct);
        transform.localPosition = pos;
    }

    #region PoolsManager
    public void OnRelease()
    {

    }

    public void OnReset()
    {

    }
    #endregion
}
