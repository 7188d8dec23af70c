/*
 * Lays out a bonus wall as three boxes across the game width: a perfect zone of
 * diffZone.perfectWidth centred at a chosen x, with left and right zones filling the rest out to
 * each edge. A static wall takes that x from randomState in [0,1] once, while a moving wall
 * ping-pongs it between the two extremes in FixedUpdate until the sibling Bonus reports Scored.
 */
using UnityEngine;

public class BonusWall : MonoBehaviour
{
  [SerializeField]
  private BonusZone left;
  [SerializeField]
  private BonusZone right;
  [SerializeField]
  private BonusZone perfect;

  private Bonus bonus;
  private bool moving;
  private LevelDef level;
  private DifficultyZone diffZone;

  private float xMin;
  private float xMax;
  private float startTime;
  private float pingPongDuration;
  private float timeAdd;
  private float timeRatio = 1.0f;

  public void Setup(LevelDef level, DifficultyZone diffZone, bool moving, float randomState)
  {
    bonus = GetComponent<Bonus>();
    this.level = level;
    this.diffZone = diffZone;
    this.moving = moving;

    // Largest centre x that keeps the perfect zone inside the game width; e.g. width 10 and
    // perfect width 2 give 4.
    var perfectXMax = level.gameWidth * 0.5f - diffZone.perfectWidth * 0.5f;
    if (moving)
    {
      SetupMoving(perfectXMax, randomState);
    }
    else
    {
      // x [-gameWidth * 0.5f, gameWidth * 0.5f]
      var perfectX = -perfectXMax + randomState * (perfectXMax * 2.0f);

      SetPosition(perfectX);
    }
  }

  private void SetupMoving(float perfectXMax, float randomState)
  {
    startTime = Time.time;

    xMin = -perfectXMax;
    xMax = perfectXMax;

    var speed = level.movingBonusSpeed;
    var pingPongLength = xMax - xMin;
    if (speed != 0.0f)
    {
      pingPongDuration = pingPongLength / speed;
    }
    else
    {
      pingPongDuration = 1.0f;
    }

    // timeRatio turns elapsed seconds into sweeps of the unit ping-pong range and timeAdd shifts
    // the phase by randomState; with zero length both keep their defaults of 1 and 0.
    if (pingPongLength > 0.0f)
    {
      timeRatio = speed / pingPongLength;
      timeAdd = 2.0f * randomState * pingPongDuration;
    }
  }

  private void SetPosition(float perfectX)
  {
    var z = level.bonusDepth * 0.5f - level.wallTopZ;

    // Perfect
    var perfectXMin = perfectX - diffZone.perfectWidth * 0.5f;
    var perfectXMax = perfectX + diffZone.perfectWidth * 0.5f;
    perfect.transform.localScale = new Vector3(diffZone.perfectWidth, level.bonusHeigth, level.bonusDepth);
    perfect.transform.localPosition = new Vector3(perfectX, 0.0f, z);

    // Left
    var leftX = level.gameWidth * 0.5f + perfectXMin;
    // The left box runs from the left edge at -gameWidth/2 to perfectXMin, so leftX is its width
    // and its centre sits half that width left of perfectXMin; e.g. width 10 and perfectXMin 1
    // give width 6 centred at -2.
    var leftPosX = perfectXMin - leftX * 0.5f;
    left.transform.localScale = new Vector3(leftX, level.bonusHeigth, level.bonusDepth);
    left.transform.localPosition = new Vector3(leftPosX, 0.0f, z);

    // Right
    var rightX = level.gameWidth * 0.5f - perfectXMax;
    var rightPosX = perfectXMax + rightX * 0.5f;
    right.transform.localScale = new Vector3(rightX, level.bonusHeigth, level.bonusDepth);
    right.transform.localPosition = new Vector3(rightPosX, 0.0f, z);
  }

  public void FixedUpdate()
  {
    if(moving)
    {
      if(bonus.Scored)
      {
        moving = false;
        return;
      }

      var delta = Time.time - startTime;
      // ratio must be [0,1]
      var ratio = Mathf.PingPong(delta * timeRatio + timeAdd, 1.0f);
      var perfectX = Mathf.Lerp(xMin, xMax, ratio);

      SetPosition(perfectX);
    }
  }
}
