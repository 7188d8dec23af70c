/*
 * Editor-created asset describing level geometry and content: game and wall dimensions, prefabs
 * and materials, obstacle and bonus sizing and speeds, safe heights, the tile list and a list of
 * difficulty zones. Each DifficultyZone carries its own ranges for obstacle spacing and widths,
 * weighted obstacle pools, player up and jump speeds, bonus settings and a game speed that the
 * character and controller read from the current tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDef", menuName = "WallJump/New Level Def")]
public class LevelDef : ScriptableObject
{
  public float gameWidth;
  public float tilesHeight;
  public float wallWidth;
  public float wallDepth;
  public float wallTopZ;
  public float bottomWallDX;
  public float topWallDepth;
  public float topWallHeightAddMin;
  public float topWallHeightAddMax;

  public WallBlock borderBlockPrefab;
  public WallBlock pointePrefab;

  public Material wallMatA;
  public Material wallMatB;
  public Material obstacleMat;
  
  [Space]
  public float movingObstacleSpeed;

  public Bonus bonusPrefab;
  public float bonusDepth;
  public float bonusHeigth;
  public float bonusWallSafeSpace;
  public float bonusDeltaX;
  public float movingBonusSpeed;

  [Space]
  public float initialSafeHeight;
  public float zoneChangeSafeHeight;

  [Space]
  public Transform zonePortalPrefab;

  public List<TileDef> allTiles;
  public List<DifficultyZone> difficultyZones;
}

[Serializable]
public class TileDefElem : TORVEVIK.UnityToolkit.RandomPoolElement<TileDef>
{
}

[Serializable]
public class DifficultyPoolElement : TORVEVIK.UnityToolkit.RandomPoolElement<int>
{
}

[Serializable]
public class ObstacleTypePoolElem : TORVEVIK.UnityToolkit.RandomPoolElement<ObstacleType>
{
}


[Serializable]
public class DifficultyZone
{
  public string description;
  public int height;
  
  [Space]
  public float minObstacleDelta;
  public float maxObstacleDelta;

  [Space]
  public float minObstacleWidth;
  public float maxObstacleWidth;

  [Space]
  public float minMovingObsWidth;
  public float maxMovingObsWidth;

  [Space]
  public float minDoubleObsWidth;
  public float maxDoubleObsWidth;

  [Space]
  public List<ObstacleTypePoolElem> obstaclesPools;

  [Space]
  public float playerUpSpeed;
  public float playerJumpSpeed;

  [Space]
  public float movingBonusChance;
  /// <summary>
  /// Width of a bonus wall's perfect box; BonusWall keeps its centre within half this of each game
  /// edge.
  /// </summary>
  public float perfectWidth;

  [Space]
  public float gameSpeed = 1.0f;
}
