/*
 * Remembers the last TileZone whose trigger reported this object entering it.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;

public class TileHandler : MonoBehaviour
{
    public TileZone LastTile { get; private set; }

    public void EnterTile(TileZone tile)
    {
        LastTile = tile;
    }
}
