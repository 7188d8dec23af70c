/*
 * Sets up one block under a tile as a top wall, a bottom wall or an obstacle, with side -1 for
 * left and 1 for right. Walls get their collider disabled. Obstacles keep it and get an Obstacle
 * component that kills the character, plus a Mover when they move.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;

public class WallBlock : MonoBehaviour
{
    [SerializeField]
    private Collider collide;

    [SerializeField]
    private MeshRenderer render;

    public void SetupAsWallTop(Material sharedMat, LevelDef def, float position)
    {
        render.sharedMaterial = sharedMat;
        collide.enabled = false;

        float topWallDepth = def.topWallDepth;

        transform.localScale = new Vector3(def.wallWidth, def.tilesHeight, topWallDepth);
        Vector3 pos = Vector3.zero;
        // Places the wall just outside the play area. With gameWidth 10 and wallWidth 2, the right
        // wall is centered at 6 with its inner face at 5.
        pos.x = position * def.gameWidth * 0.5f + position * def.wallWidth * 0.5f;
        pos.z = topWallDepth * 0.5f - def.wallTopZ;
        transform.localPosition = pos;
    }

    public void SetupAsWallBottom(Material sharedMat, LevelDef def, float position)
    {
        render.sharedMaterial = sharedMat;
        collide.enabled = false;

        transform.localScale = new Vector3(def.wallWidth, def.tilesHeight, def.wallDepth);
        Vector3 pos = Vector3.zero;
        pos.x = (position * def.gameWidth * 0.5f) + (position * def.wallWidth * 0.5f) + position * def.bottomWallDX;
        // The depth offset uses UnityEngine.Random rather than the level's seeded generator, so it
        // varies between runs.
        pos.z = def.wallDepth * 0.5f - def.wallTopZ - Random.Range(def.topWallHeightAddMin, def.topWallHeightAddMax);
        transform.localPosition = pos;
    }

    public void SetupAsObstacle(Material sharedMat, LevelDef def, float side, bool moving, float width)
    {
        render.sharedMaterial = sharedMat;
        collide.enabled = true;

        gameObject.AddComponent<Obstacle>();

        transform.localScale = new Vector3(width, def.tilesHeight, def.topWallDepth);

        Vector3 pos = Vector3.zero;
        pos.x = (side * def.gameWidth * 0.5f) - side * width * 0.5f;
        pos.z = def.topWallDepth * 0.5f - def.wallTopZ;

        // A moving obstacle runs between both edges. Mover sets its local position every frame, so
        // the pos computed above is never assigned.
        if (moving)
        {
            Mover move = gameObject.AddComponent<Mover>();

            Vector3 p1 = pos;
            p1.x = GetObstaclePosX(def, -1f, width);

            Vector3 p2 = pos;
            p2.x = GetObstaclePosX(def, 1f, width);

            move.Setup(p1, p2, def.movingObstacleSpeed);
        }
        else
        {
            pos.x = GetObstaclePosX(def, side, width);
            transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Keeps the obstacle inside the play area, flush with the edge. For example, width 3 on the
    /// left of a 10-wide area is centered at -3.5 and spans -5 to -2.
    /// </summary>
    float GetObstaclePosX(LevelDef def,float side,float width)
    {
        return (side * def.gameWidth * 0.5f) - side * width * 0.5f;
    }
}
