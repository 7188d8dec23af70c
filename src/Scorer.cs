/*
 * Keeps the score as the sum of a distance part, taken from the highest y this object reaches, and
 * a bonus part built from a combo of perfect pickups. Points are counted only between Go and Stop.
 */
using UnityEngine;
using UnityEngine.Events;

using TORVEVIK.UnityToolkit;

public class Scorer : MonoBehaviour
{
    private CoreGameDef def; //description de la difficultée
    private int distanceScore;
    private int bonusScore;

    private int combo;

    private bool canScore;

    [HideInInspector]
    public ScoreEvent onBonusScore = new ScoreEvent();

    public int Score { get { return distanceScore + bonusScore; } }

    public bool OnFire { get { return combo >= def.fireCombo; } }

    public void Setup(CoreGameDef def)
    {
        this.def = def;
        distanceScore = 0;
        bonusScore = 0;
        combo = 0;
    }

    public void Go()
    {
        canScore = true;
    }

    public void Stop()
    {
        canScore = false;
    }

    /// <summary>
    /// A perfect pickup raises the combo, capped by maxCombo when that is positive, except in a new
    /// zone where the combo is kept. A non-perfect pickup resets it. Example: combo 2 plus a
    /// perfect pickup gives combo 3 and 4 points, a miss gives combo 0 and 1 point, and a new zone
    /// gives newZoneScore.
    /// </summary>
    public void ScoreBonus(Transform obj, bool perfect, bool newZone)
    {
        if (!canScore)
        {
            return;
        }

        if (perfect)
        {
            if (!newZone)
            {
                if (def.maxCombo > 0)
                {
                    combo = Mathf.Min(def.maxCombo, combo + 1);
                }
                else
                {
                    combo += 1;
                }
            }
        }
        else
        {
            combo = 0;
        }

        int score = newZone ? def.newZoneScore : combo + 1;
        bonusScore += score;

        onBonusScore.Invoke(score, perfect, newZone, obj);
    }

    // Update is called once per frame
    public void Update()
    {
        if (!canScore)
        {
            return;
        }

        // Truncates to whole points and only ever raises distanceScore, so moving back down loses
        // nothing.
        int newScore = (int)(transform.position.y * def.distanceScoreMultiplier);
        if (newScore > distanceScore)
        {
            distanceScore = newScore;
        }
    }

    public class ScoreEvent : UnityEvent<int, bool, bool, Transform> { } //score, perfect, newZone, transform
}
