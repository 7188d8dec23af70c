/*
 * One trigger box of a bonus wall: when a Character enters it, it reports the hit with its perfect
 * and new-zone flags to the Bonus on a parent, then hides itself and plays a break effect.
 */
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine;

public class BonusZone : MonoBehaviour
{
  [SerializeField]
  private bool isPerfect;
  [SerializeField]
  private bool isNewZone;
  [SerializeField]
  private FX breakFx;

  private Bonus bonus;

  private void Awake()
  {
    bonus = GetComponentInParent<Bonus>();
  }

  private void OnTriggerEnter(Collider other)
  {
    var charac = other.gameObject.GetComponent<Character>();
    if(charac != null)
    {
      if (bonus != null)
      {
        bonus.OnHit(charac, isPerfect, isNewZone);
      }
      Explode();
    }
  }

  public void Explode()
  {
    gameObject.SetActive(false);
    if (breakFx != null)
    {
      var fx = breakFx.PlayInstance(transform, transform.parent.parent);
      var parts = fx.particles.GetComponentsInChildren<ParticleSystem>();
      foreach (var part in parts)
      {
        var shape = part.shape;
        // Each particle shape takes this box's scale so the burst matches the zone's size.
        shape.radius = 0.5f;
        shape.scale = transform.localScale;
      }
    }
  }
}
