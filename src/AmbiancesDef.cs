/*
 * Editor-created asset listing named colour sets for walls and background blur, plus two wall
 * materials; its Try context action previews one entry.
 */
using TORVEVIK.UnityToolkit;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AmbiancesDef", menuName = "WallJump/New Ambiances Def")]
public class AmbiancesDef : ScriptableObject
{
  public Material wallMatA;
  public Material wallMatB;

  public List<AmbianceDef> ambiances;
  public int tryIndex;
  public bool random = true;

  [ContextMenu("Try")]
  private void Try()
  {
    // Throws if tryIndex is outside the ambiances list, since the list indexer checks bounds.
    UniqueInstance<AmbianceController>.Instance.TryAmbiance(ambiances[tryIndex]);
  }
}

[Serializable]
public class AmbianceDef
{
  public string name;

  public Color wallColorA;
  public Color wallColorB;
  public Color bgBlurColorTint;
  public Color bgBlurColorAdd;
}
