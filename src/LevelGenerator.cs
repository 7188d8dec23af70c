/*
 * Builds an endless vertical level as a stack of fixed-height tiles ahead of the player, and
 * releases tiles once they are far behind. Setup seeds the generator and resets state, Go ends the
 * warm-up and fixes the height origin, and UpdateGenerationUpTo is then called with the player
 * position. Each tile finds its difficulty zone from its height above the start and alternates
 * border materials. Outside safe bands, tiles get obstacles at random spacings with at most one
 * bonus in each gap. A zone change switches the ambiance and adds a portal.
 */
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Pooling;
using System.Collections.Generic;
using UnityEngine;
using System;

public class LevelGenerator : MonoBehaviour
{
    [SerializeField]
    private AmbianceController ambianceController;

    /// <summary>
    /// How far above the player's y tiles are generated.
    /// </summary>
    [SerializeField]
    private float yForward;

    /// <summary>
    /// A tile is released once its top edge is below the player's y plus this offset. Setup also
    /// uses it as the bottom of the first tile, so a negative value fills the area behind the
    /// player.
    /// </summary>
    [SerializeField]
    private float yBackward;

    /// <summary>
    /// Seeded in Setup. Every obstacle and bonus draw in this class comes from it, so the same seed
    /// with the same tile sequence reproduces them.
    /// </summary>
    private System.Random random;

    private LevelDef def;
    private Transform spawnCont;

    /// <summary>
    /// Bottom y of the next tile to spawn; it moves up by the tile height after each spawn.
    /// </summary>
    private float nextY;

    /// <summary>
    /// World y that a tile center must reach before the next obstacle. Unlike zone lookups, it is
    /// not measured from startY.
    /// </summary>
    private float nextObstacleY;

    /// <summary>
    /// Flipped after each tile's borders, so consecutive tiles alternate between wallMatA and
    /// wallMatB.
    /// </summary>
    private bool wallBlockState;

    private float nextBonusY;

    /// <summary>
    /// True only while a bonus position is pending between the last obstacle and the next one.
    /// </summary>
    private bool shouldSpawnBonus;

    private AmbianceState currentAmbiance;

    /// <summary>
    /// Null after Setup, so the first tile sets the ambiance without adding a zone portal.
    /// </summary>
    private DifficultyZone lastZone;

    private Dictionary<int, List<TileDefElem>> tilesPoolsByDifficulties;

    private List<TileZone> activeTiles;

    /// <summary>
    /// While true, tiles use the first zone and get only borders.
    /// </summary>
    private bool warmingUp = true;

    private float startY;
    private List<TileZone> tilesToREmove = new List<TileZone>();

    /// <summary>
    /// Resets generation for a new run: the ambiance starts with the first zone, the first tile
    /// begins at yBackward, and warm-up mode stays on until Go.
    /// </summary>
    public void Setup(int randomSeed, LevelDef def, Transform spawnCont)
    {
        this.def = def;
        this.spawnCont = spawnCont;
        random = new System.Random(randomSeed);
        ambianceController.Setup(def.difficultyZones[0].description);
        nextY = yBackward;
        activeTiles = new List<TileZone>();
        nextObstacleY = 20;
        shouldSpawnBonus = false;
        lastZone = null;
        warmingUp = true;

        startY = 0f;
    }

    /// <summary>
    /// Ends the warm-up. From now on tiles get obstacles, bonuses and portals, and their zone comes
    /// from their height above playerPos.y.
    /// </summary>
    public void Go(Vector3 playerPos)
    {
        warmingUp = false;
        startY = playerPos.y;
    }

    /// <summary>
    /// Spawns tiles until one starts above playerPos.y + yForward, then releases old ones. Example:
    /// tiles 10 high, yForward 30, player at 0 and nextY at -10 spawn tiles at -10, 0, 10, 20 and
    /// 30, leaving nextY at 40.
    /// </summary>
    public void UpdateGenerationUpTo(Vector3 playerPos)
    {
        float nextPos = playerPos.y + yForward;

        // zone.height is def.tilesHeight. It must be positive, otherwise nextY never passes
        // nextPos and this loop does not end.
        while (nextPos >= nextY)
        {
            TileZone zone = SpawnTile(new Vector2(0, nextY));
            nextY += zone.height;
        }

        float minY = playerPos.y + yBackward;
        CleanupTiles(minY);
    }

    private void SetZoneAmbiance(DifficultyZone zone)
    {
        currentAmbiance = ambianceController.GetAmbianceState(zone.description);
    }

    /// <summary>
    /// Creates one tile with its bottom edge at pos.y and fills it according to its zone and the
    /// warm-up state; the caller then advances nextY.
    /// </summary>
    private TileZone SpawnTile(Vector2 pos)
    {
        float thisHeight = pos.y - startY;

        float zoneStartHeight;
        DifficultyZone nextZone = null;
        DifficultyZone thisZone = null;

        // During warm-up the lookup height is 0, which resolves to the first zone.
        if (warmingUp) //warm up
        {
            thisZone = GetCurrentDifficultyZone(def, 0, out zoneStartHeight, out nextZone);
        }
        else
        {
            thisZone = GetCurrentDifficultyZone(def, thisHeight, out zoneStartHeight, out nextZone);
        }

        bool mustSpawnZonePortal = false;
        // The ambiance follows each zone change. A portal is added only when a previous zone
        // existed, so never for the first tile after Setup.
        if (thisZone != lastZone)
        {
            SetZoneAmbiance(thisZone);
            if (lastZone != null)
            {
                mustSpawnZonePortal = true;
            }
            lastZone = thisZone;
        }

        // Tile objects are centered, so the center sits half a tile above the bottom edge.
        float realY = pos.y + def.tilesHeight * 0.5f;

        GameObject obj = new GameObject("Tile_" + pos.y);
        obj.transform.parent = spawnCont;
        obj.transform.position = new Vector3(pos.x, realY);

        TileZone zone = obj.AddComponent<TileZone>();
        zone.Setup(def, thisZone, def.tilesHeight);
        activeTiles.Add(zone);

        bool isInSafeZone = IsInSafeZone(zoneStartHeight, thisZone, nextZone, thisHeight);

        //Spawn border
        Material runtimeMat = wallBlockState ? currentAmbiance.wallMatA : currentAmbiance.wallMatB;
        // runtimeMat was picked before SpawnBorders flips wallBlockState, so an obstacle on this
        // tile shares its border material.
        SpawnBorders(zone, runtimeMat);

        if (!warmingUp)
        {
            if (!isInSafeZone)
            {
                //Spawn Obstacles

                bool doSpawnObstacles = zone.transform.position.y >= nextObstacleY;

                // A tile whose center has reached nextObstacleY gets an obstacle, which schedules
                // the next obstacle and a bonus between the two. Any other tile outside the safe
                // bands only gets a chance at the pending bonus.
                if (doSpawnObstacles)
                {
                    SpawnObstacles(zone, runtimeMat);
                    // Example: a tile centered at 25 with deltas from 20 to 30 that draws 27 puts
                    // the next obstacle at 52.
                    nextObstacleY = realY + RandomExtensions.MinMax(random, zone.difficultyZone.minObstacleDelta, zone.difficultyZone.maxObstacleDelta);
                    ComputeNextBonusPos(zone.transform.position.y, nextObstacleY);
                }
                else
                {
                    //Spawn bonuses
                    SpawnBonus(zone);
                }
            }

            // The portal is placed whether or not the tile is in a safe band.
            if (mustSpawnZonePortal)
            {
                SpawnZonePortal(zone);
            }
        }

        return zone;
    }

    /// <summary>
    /// Tells whether a tile at height tileY above startY must stay free of obstacles and bonuses.
    /// The bands are the last zoneChangeSafeHeight of a zone that has a successor, the first
    /// initialSafeHeight of the first zone, and the first zoneChangeSafeHeight of any zone.
    /// Example: a zone from 100 with height 200, a next zone and a band of 15 keep tiles below 115
    /// or above 285 empty.
    /// </summary>
    private bool IsInSafeZone(float zoneStartY, DifficultyZone thisZone, DifficultyZone nextZone, float tileY)
    {
        //in the safe zone (zone changing)
        if (nextZone != null && tileY > zoneStartY + thisZone.height - def.zoneChangeSafeHeight)
        {
            return true;
        }

        // zoneStartY is at most 0 only for the first zone, so this band covers just the start of
        // the level.
        if (zoneStartY <= 0f && tileY < zoneStartY + def.initialSafeHeight)
        {
            return true;
        }

        if (tileY < zoneStartY + def.zoneChangeSafeHeight)
        {
            return true;
        }

        return false;
    }

    private void SpawnBorders(TileZone zone, Material mat)
    {
        SpawnBorder(zone, 1, mat);
        SpawnBorder(zone, -1, mat);

        wallBlockState = !wallBlockState;
    }

    /// <summary>
    /// side is -1 for the left edge and 1 for the right; each side gets a top and a bottom block,
    /// each set up before activation.
    /// </summary>
    private void SpawnBorder(TileZone zone, float side, Material mat)
    {
        WallBlock wall = PoolsManager.InstantiatePrefab(def.borderBlockPrefab, zone.transform);
        wall.SetupAsWallTop(mat, def, side);
        wall.gameObject.SetActive(true);

        WallBlock bottom = PoolsManager.InstantiatePrefab(def.borderBlockPrefab, zone.transform);
        bottom.SetupAsWallBottom(mat, def, side);
        bottom.gameObject.SetActive(true);
    }

    /// <summary>
    /// Draws the obstacle type from the zone's obstaclesPools and a random side. SIMPLE and MOVING
    /// use that side, though a MOVING obstacle then travels between both edges. DOUBLE ignores the
    /// side and places def.pointePrefab on both edges.
    /// </summary>
    private void SpawnObstacles(TileZone zone, Material mat)
    {
        ObstacleType obstacleType = RandomPoolUtils.DrawElementFromPool<ObstacleTypePoolElem, ObstacleType>(random, zone.difficultyZone.obstaclesPools);
        float side = random.Bool() ? -1f : 1f;

        switch (obstacleType)
        {
            case ObstacleType.SIMPLE:
                float width = random.MinMax(zone.difficultyZone.minObstacleWidth, zone.difficultyZone.maxObstacleWidth);
                SpawnObstacle(zone, side, mat, false, width, def.borderBlockPrefab, false);
                break;
            case ObstacleType.MOVING:
                float movingWidth = random.MinMax(zone.difficultyZone.minMovingObsWidth, zone.difficultyZone.maxMovingObsWidth);
                SpawnObstacle(zone, side, mat, true, movingWidth, def.borderBlockPrefab, false);
                break;
            case ObstacleType.DOUBLE:
                float doubleWidth = random.MinMax(zone.difficultyZone.minDoubleObsWidth, zone.difficultyZone.maxDoubleObsWidth);
                SpawnObstacle(zone, -1, mat, false, doubleWidth, def.pointePrefab, false);
                SpawnObstacle(zone, 1, mat, false, doubleWidth, def.pointePrefab, true);
                break;
            default: break;
        }
    }

    /// <summary>
    /// mirror turns the block 180 degrees about z, so the right copy of a DOUBLE obstacle mirrors
    /// the left one. Activation comes last, after setup and rotation.
    /// </summary>
    private void SpawnObstacle(TileZone zone, float side, Material mat, bool moving, float width, WallBlock prefab, bool mirror)
    {
        WallBlock obs = PoolsManager.InstantiatePrefab(prefab, zone.transform);

        obs.SetupAsObstacle(mat, def, side, moving, width);

        if (mirror)
        {
            obs.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        }

        obs.gameObject.SetActive(true);
    }

    /// <summary>
    /// Picks the pending bonus position between two obstacles, keeping bonusWallSafeSpace from
    /// each. Example: obstacles at 25 and 52 with a space of 5 allow a bonus between 30 and 47. If
    /// the gap leaves no room, no bonus is scheduled until the next obstacle.
    /// </summary>
    private void ComputeNextBonusPos(float lastObstacleY, float nextObstacleY)
    {
        float minBonusY = lastObstacleY + def.bonusWallSafeSpace;
        float maxBonusY = nextObstacleY - def.bonusWallSafeSpace;

        if (minBonusY >= maxBonusY)
        {
            shouldSpawnBonus = false;
        }
        else
        {
            shouldSpawnBonus = true;
            nextBonusY = random.MinMax(minBonusY, maxBonusY);
        }
    }

    /// <summary>
    /// Places the pending bonus on the first tile whose center reaches nextBonusY, at a random x
    /// within bonusDeltaX of the center. It then clears the flag, so each obstacle gap gets at most
    /// one bonus.
    /// </summary>
    private void SpawnBonus(TileZone zone)
    {
        if (shouldSpawnBonus)
        {
            if (zone.transform.position.y >= nextBonusY)
            {
                Bonus bonus = PoolsManager.InstantiatePrefab(def.bonusPrefab, zone.transform);

                Vector3 pos = Vector3.zero;
                pos.x = random.MinMax(-def.bonusDeltaX, def.bonusDeltaX);
                pos.y = 0f;
                bonus.transform.localPosition = pos;

                // NextDouble is in [0, 1), so a movingBonusChance of 1 or more always gives a
                // moving bonus.
                bool movingBonus = (float)random.NextDouble() <= zone.difficultyZone.movingBonusChance;
                bonus.Setup(def, movingBonus);
                bonus.gameObject.SetActive(true);

                shouldSpawnBonus = false;

                //check if bonus spawn a afloating wall
                BonusWall bw = bonus.GetComponent<BonusWall>();
                // Only bonuses carrying a BonusWall get this extra setup, which uses its own
                // random draw.
                if (bw != null)
                {
                    bw.Setup(def, zone.difficultyZone, movingBonus, (float)random.NextDouble());
                }
            }
        }
    }

    /// <summary>
    /// The portal goes at the tile's bottom edge, the boundary where the new zone begins.
    /// </summary>
    private void SpawnZonePortal(TileZone zone)
    {
        Transform portal = PoolsManager.InstantiatePrefab(def.zonePortalPrefab, zone.transform);

        Vector3 pos = Vector3.zero;
        pos.y = -def.tilesHeight * 0.5f;
        portal.localPosition = pos;
        portal.gameObject.SetActive(true);
    }

    /// <summary>
    /// Releases every tile whose top edge is below minY. Removal waits until after the loop so the
    /// indices stay valid while iterating.
    /// </summary>
    private void CleanupTiles(float minY)
    {
        tilesToREmove.Clear();

        for (int i = 0; i < activeTiles.Count; i++)
        {
            TileZone zone = activeTiles[i];

            float afterY = zone.transform.position.y + (zone.height * 0.5f);
            if (afterY < minY)
            {
                PoolsManager.ReleaseAllPooledChildren(zone.transform);
                PoolsManager.ReleaseObject(zone.gameObject);
                tilesToREmove.Add(zone);
            }
        }

        foreach (TileZone zone in tilesToREmove)
        {
            activeTiles.Remove(zone);
        }
    }

    /// <summary>
    /// Walks the zones and accumulates their heights to find the zone containing height, where that
    /// zone starts, and the zone after it. Past the end, the last zone is returned with nextZone
    /// null. Example: zones 100, 200 and 300 high with height 150 give the second zone, start 100,
    /// and the third as next; exactly 100 already counts as the second zone. A negative height
    /// returns the first zone with itself as nextZone. difficultyZones must not be empty.
    /// </summary>
    static DifficultyZone GetCurrentDifficultyZone(LevelDef def, float height, out float zoneStartHeight, out DifficultyZone nextZone)
    {
        float thisHeight = 0f;
        zoneStartHeight = 0f;
        nextZone = null;
        DifficultyZone thisZone = def.difficultyZones[0];

        foreach (DifficultyZone zone in def.difficultyZones)
        {
            if (thisHeight > height)
            {
                nextZone = zone;
                break;
            }

            thisZone = zone;

            zoneStartHeight = thisHeight;
            thisHeight += zone.height;
        }

        //if null, use the last zone
        return thisZone;
    }
}
