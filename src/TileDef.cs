/*
 * Holds per-tile settings and offers a RespawnAll context-menu command that calls Spawn on each
 * active PrefabSpawner in this object's hierarchy.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;

public class TileDef : MonoBehaviour
{
    [SerializeField]
    public int difficulty;

    [SerializeField]
    public float height;

    [SerializeField]
    public bool allowMirror = true;

    //spawned spawners
    [ContextMenu("RespawnAll")]
    void RespawnAll()
    {
        foreach (PrefabSpawner spawner in GetComponentsInChildren<PrefabSpawner>())
        {
            spawner.Spawn();
        }
    }

    void OnDrawGizmos()
    {
    }
}
