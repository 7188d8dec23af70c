/*
 * Collects hits reported by its BonusZone children and, once no hit has arrived for hitDuration
 * seconds, scores the bonus through the hitting character's scorer, shattering every zone if any
 * hit was perfect.
 */
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine;
using UnityEngine.Assertions;

public class Bonus : MonoBehaviour
{
  [SerializeField]
  private float hitDuration;

  private bool hit;
  private Character charac;
  private bool perfect;
  private bool newZone;
  private float lastHitTime;
  private bool moving;

  public bool Scored { get; private set; }

  public void Awake()
  {
    hit = false;
    perfect = false;
    Scored = false;
  }

  public void Setup(LevelDef def, bool moving)
  {
    this.moving = moving;
  }

  public void OnHit(Character charac, bool perfect, bool newZone)
  {
    if(Scored)
    {
      return;
    }

    this.charac = charac;
    if(perfect)
    {
      this.perfect = true;
    }
    if(newZone)
    {
      this.newZone = true;
    }
    this.lastHitTime = Time.time;
  }

  public void Update()
  {
    // Each hit resets lastHitTime, so scoring waits until hitDuration has passed since the latest
    // hit; Scored then blocks repeat scoring and later hits.
    if(!Scored && charac != null && Time.time > lastHitTime + hitDuration)
    {
      Scored = true;
      charac.scorer.ScoreBonus(transform, perfect, newZone);

      if (perfect)
      {
        // Break all
        var allZones = GetComponentsInChildren<BonusZone>();
        foreach(var zone in allZones)
        {
          zone.Explode();
        }
      }
    }
  }
}
