/*
 * Marks a level tile and reports who enters it. Setup stores the zone and height and adds a
 * trigger box centered on the tile that is gameWidth wide, height tall and 10 deep; each call adds
 * another collider.
 */
using UnityEngine;

public class TileZone : MonoBehaviour
{
    public DifficultyZone difficultyZone;
    public float height;

    public void Setup(LevelDef level , DifficultyZone diffZone, float height)
    {
        this.difficultyZone = diffZone;
        this.height = height;

        BoxCollider coll = gameObject.AddComponent<BoxCollider>();
        coll.center = Vector3.zero;
        coll.size = new Vector3(level.gameWidth, height, 10f);
        coll.isTrigger = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        // The TileHandler may sit on the entering collider's object or on any parent, so child
        // colliders of the player also count.
        TileHandler th = other.GetComponentInParent<TileHandler>();
        if (th != null)
        {
            th.EnterTile(this);
        }
    }
}
