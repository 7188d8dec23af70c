/*
 * Runs the game loop: Reset clears instances, reseeds the level generator and spawns and wires a
 * character and camera, while Go resets, starts the generator and scorer and queues a first jump.
 * Each Update extends level generation up to the character and sets Time.timeScale to the current
 * zone's gameSpeed times a ratio easing toward a target, or the ratio alone before start. Pausing
 * forces time scale 0 and resuming restores lastTimeScaleRatio; the character's death stops
 * scoring, freezes GameTime and ends the game.
 */
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;
using TORVEVIK.UnityToolkit;

public class CoreGameController : MonoBehaviour
{
  public PauseController pauseController;

  [SerializeField]
  public CoreGameDef def;
  [SerializeField]
  private CamFollowCharacter cam;

  [SerializeField]
  public Character characterPrefab;
  [SerializeField]
  public Transform instanceCont;
  [SerializeField]
  public LevelDef levelDef;
  [SerializeField]
  private LevelGenerator levelGenerator;

  [Header("Events")]
  [HideInInspector]
  public UnityEvent onGameEnded;
  [HideInInspector]
  public UnityEvent onGameStarted;

  public bool Started { get; private set; }
  public bool GameOver { get; private set; }

  public Character Character { get; private set; }
  public float GameTime
  {
    get
    {
      // Unscaled time keeps GameTime independent of time-scale changes; after game over it stays
      // at the recorded span.
      if(GameOver)
      {
        return timeEnd - timeStart;
      }

      return Time.unscaledTime - timeStart;
    }
  }

  /// Fields
  float timeStart;
  float timeEnd;

  float timeScaleRatio;
  float targetTimeScale;
  float prevTimeScale;
  float timeScaleChangeTime;

  System.Random random;
  float lastTimeScaleRatio;
  bool jumpNextFrame;

  public void Start()
  {
    pauseController.onGamePaused.AddListener(OnGamePaused);
    pauseController.onGameResumed.AddListener(OnGameResumed);

    Reset(true);
  }

  public void Quit()
  {
    pauseController.StopGame();
  }

  public bool Playable()
  {
    return !GameOver && !pauseController.Paused;
  }

  private void OnGamePaused()
  {
    Time.timeScale = 0.0f;
  }

  private void OnGameResumed()
  {
    Time.timeScale = lastTimeScaleRatio;
  }

  public void Clean()
  {
    PoolsManager.ReleaseAllPooledChildren(instanceCont);

    // Release all normal object
    foreach(Transform child in instanceCont)
    {
      PoolsManager.ReleaseObject(child.gameObject);
    }
  }

  public void Reset(bool warmup = true)
  {
    GameOver = false;
    Started = false;

    Clean();

    random = new System.Random();
    levelGenerator.Setup(random.Next(), levelDef, instanceCont);

    // Character
    Character = PoolsManager.InstantiatePrefab(characterPrefab, instanceCont, Vector3.zero, default(Quaternion), false);
    Character.gameObject.SetActive(true);
    // Removing before adding leaves one listener each when a pooled character is reused across
    // resets.
    Character.onDie.RemoveListener(onCharacDie);
    Character.onDie.AddListener(onCharacDie);
    Character.scorer.onBonusScore.RemoveListener(OnScore);
    Character.scorer.onBonusScore.AddListener(OnScore);
    Character.Setup(def, levelDef);

    cam.Reset(Character, levelDef);

    if(warmup)
    {
      levelGenerator.UpdateGenerationUpTo(Vector3.zero);
    }

    Time.timeScale = 1.0f;
    // Before start the world runs at warmupTimeScale; Go then eases the ratio from it to 1.
    lastTimeScaleRatio = def.warmupTimeScale;
    timeScaleRatio = def.warmupTimeScale;
    targetTimeScale = def.warmupTimeScale;
  }

  private void OnScore(int score, bool perfect, bool newZone, Transform scorer)
  {
    if(newZone)
    {
      // A new zone drops the ratio to newZoneTimeScale at once and eases back to 1;
      // targetTimeScale is set first so SetTargetTimeScale sees a change and records the start.
      timeScaleRatio = def.newZoneTimeScale;
      targetTimeScale = def.newZoneTimeScale;
      lastTimeScaleRatio = def.newZoneTimeScale;
      SetTargetTimeScale(1.0f);
    }
  }

  public void Go()
  {
    Reset(false);

    SetTargetTimeScale(1.0f);

    onGameStarted.Invoke();

    Started = true;
    levelGenerator.Go(Character.transform.position);

    levelGenerator.UpdateGenerationUpTo(Character.transform.position);

    Character.scorer.Go();
    pauseController.StartGame();

    timeStart = Time.unscaledTime;

    // Deferred to the next Update, so the click that started the game also makes the first jump.
    jumpNextFrame = true;
  }

  public void TryJump()
  {
    if(!Started)
    {
      Go();
    }
    else
    {
      Character.TryJump();
    }
  }

  private void onCharacDie()
  {
    timeEnd = Time.unscaledTime;

    Character.scorer.Stop();

    GameOver = true;
    onGameEnded.Invoke();
    Started = false;
    pauseController.StopGame();
  }

  public void Update()
  {
    if(pauseController.Paused)
    {
      return;
    }

    levelGenerator.UpdateGenerationUpTo(Character.transform.position);

    UpdateTimeScaleRatio();
    if (Started)
    {
      Time.timeScale = Character.tileHandler.LastTile.difficultyZone.gameSpeed * timeScaleRatio;
    }
    else
    {
      Time.timeScale = timeScaleRatio;
    }

    if(jumpNextFrame)
    {
      Character.TryJump();
      jumpNextFrame = false;
    }
  }

  private void SetTargetTimeScale(float target)
  {
    if(target != targetTimeScale)
    {
      prevTimeScale = timeScaleRatio;
      timeScaleChangeTime = Time.unscaledTime;
      targetTimeScale = target;
    }
  }

  private void UpdateTimeScaleRatio()
  {
    if(targetTimeScale != timeScaleRatio)
    {
      var diffTime = Time.unscaledTime - timeScaleChangeTime;
      // alpha is the elapsed fraction of timeScaleChangeDuration; e.g. easing 0.3 to 1 over 2 s
      // gives 0.65 after 1 s.
      var alpha = diffTime / def.timeScaleChangeDuration;
      if(alpha >= 1.0f)
      {
        timeScaleRatio = targetTimeScale;
      }
      else
      {
        timeScaleRatio = Mathf.Lerp(prevTimeScale, targetTimeScale, alpha);
      }
    }
  }
}
