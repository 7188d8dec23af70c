/*
 * Editor-created asset of game-wide tuning: re-jump permission, scoring and combo values, and the
 * warm-up, new-zone and easing times the controller applies to time scale.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CoreDef", menuName = "WallJump/New Core Game Def")]
public class CoreGameDef : ScriptableObject
{
  public bool playerCanReJump;

  [Header("Scoring")]
  public float distanceScoreMultiplier;
  public int bonusScore;
  public int newZoneScore;
  public int maxCombo;
  public int fireCombo;
  public float perfectDuration;

  [Header("Time")]
  public float warmupTimeScale;
  public float newZoneTimeScale;
  public float timeScaleChangeDuration;
}
