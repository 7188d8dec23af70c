/*
 * Moves the player up at the current tile's playerUpSpeed each physics step and slides it between
 * the two walls in a coroutine for each accepted jump. The tile handler's LastTile supplies the
 * difficulty values, the scorer's OnFire switches between two trail particle sets, and Die hides
 * the mesh, plays an effect and raises onDie. Setup must run first, as it sets the definitions and
 * caches the trail particles.
 */
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Pooling;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
  [SerializeField]
  public Scorer scorer;
  [SerializeField]
  public TileHandler tileHandler;
  [SerializeField]
  private Transform defaultTrail;
  [SerializeField]
  private Transform fireTrail;
  [SerializeField]
  private FX dieFx;
  [SerializeField]
  private MeshRenderer mesh;

  public bool Jumping { get; private set; }

  public bool IsLeft { get; private set; }

  public bool Alive { get; private set; }

  /// Fields
  private ParticleSystem[] defaultTrailParticles;
  private ParticleSystem[] fireTrailParticles;
  private CoreGameDef coreDef;
  private LevelDef levelDef;
  private Vector3 currentSpeed;

  [HideInInspector]
  public UnityEvent onDie;

  private Coroutine jumpRoutine;
  private bool wasOnFire;

  public void Setup(CoreGameDef def, LevelDef level)
  {
    this.coreDef = def;
    this.levelDef = level;

    scorer.Setup(def);

    transform.position = new Vector3(GetWallPos(1.0f), 0);
    IsLeft = false;
    Alive = true;
    currentSpeed = Vector3.zero;
    mesh.enabled = true;
    Jumping = false;
    jumpRoutine = null;

    defaultTrailParticles = defaultTrail.GetComponentsInChildren<ParticleSystem>();
    fireTrailParticles = fireTrail.GetComponentsInChildren<ParticleSystem>();

    SetOnFire(false);
  }

  public bool TryJump()
  {
    // A jump is refused while one runs unless re-jumping is allowed, and always when dead.
    if(Jumping && !coreDef.playerCanReJump)
    {
      return false;
    }

    if(!Alive)
    {
      return false;
    }

    // Interrupting a jump flips IsLeft so the new jump heads back toward the wall just left, since
    // the stopped coroutine never reaches its own flip.
    if(jumpRoutine != null)
    {
      StopCoroutine(jumpRoutine);
      IsLeft = !IsLeft;
    }

    jumpRoutine = StartCoroutine(DoJump());

    return true;
  }

  private float GetWallPos(float dir)
  {
    // Wall x for dir ±1, half a unit in from each edge; e.g. gameWidth 10 gives ±4.5.
    return dir * (levelDef.gameWidth - 1.0f) * 0.5f;
  }

  private IEnumerator DoJump()
  {
    Jumping = true;

    var jumpSpeed = tileHandler.LastTile.difficultyZone.playerJumpSpeed;

    var dir = IsLeft ? 1.0f : -1.0f;
    var targetWallPosX = GetWallPos(dir);
    // Multiplying by dir lets one test stop the loop once x reaches the target from either side.
    while (dir * transform.position.x < dir * targetWallPosX)
    {
      if(!Alive)
      {
        yield break;
      }
      transform.Translate(dir * jumpSpeed * Time.deltaTime, 0, 0);
      yield return new WaitForFixedUpdate();
    }

    jumpRoutine = null;

    // Snaps exactly onto the wall, since the last step can overshoot.
    var pos = transform.position;
    pos.x = targetWallPosX;
    transform.position = pos;

    IsLeft = !IsLeft;
    Jumping = false;

    yield return null;
  }

  public void FixedUpdate()
  {
    if (Alive)
    {
      if (tileHandler.LastTile != null)
      {
        currentSpeed.y = tileHandler.LastTile.difficultyZone.playerUpSpeed;
        this.transform.Translate(currentSpeed * Time.fixedDeltaTime);
      }
    }
  }

  public void Die()
  {
    if(!Alive)
    {
      return;
    }

    Alive = false;
    onDie.Invoke();

    dieFx.PlayInstance(transform, transform.parent);
    mesh.enabled = false;
  }

  public void Update()
  {
    var onFire = scorer.OnFire;
    // Trails switch only when OnFire changes, tracked by wasOnFire.
    if(onFire != wasOnFire)
    {
      SetOnFire(onFire);
    }
  }

  private void SetOnFire(bool onFire)
  {
    SetParticleActive(fireTrailParticles, onFire);
    SetParticleActive(defaultTrailParticles, !onFire);
    wasOnFire = onFire;
  }

  private void SetParticleActive(ParticleSystem[] part, bool active)
  {
    for(int i = 0; i < part.Length; i++)
    {
      var emit = part[i].emission;
      emit.enabled = active;
    }
  }
}
