/*
 * Declares the keys and inventory types for persistent data, and the serializable container
 * holding the skin, the achievements and an inventory of counts that a controller subclass
 * persists.
 */
using TORVEVIK.UnityToolkit.Inventory;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SavedDataTUType : TUTypeStrId<SavedDataTUCategory>
{
    /// <summary>
    /// These are shared static keys; AppController reads and writes the best score under
    /// BEST_SCORE_DEFAULT through GetCount and SetCount.
    /// </summary>
    public static SavedDataTUType CURRENCY = new SavedDataTUType(SavedDataTUCategory.CURRENCY);
    public static SavedDataTUType BEST_SCORE_DEFAULT = new SavedDataTUType(SavedDataTUCategory.BEST_SCORE_DEFAULT);
    public static SavedDataTUType NO_AD = new SavedDataTUType(SavedDataTUCategory.NO_AD, string.Empty);

    public SavedDataTUType(SavedDataTUCategory category, string id = "") : base(category, id) { }
}

[Serializable]
public class SavedDataTU : TransactionUnit<SavedDataTUType>
{
    /// <summary>
    /// Builds the key from the category and id, so a unit can be declared without first creating a
    /// SavedDataTUType.
    /// </summary>
    public SavedDataTU(SavedDataTUCategory cat, string id, int count) : base(new SavedDataTUType(cat, id), count) { }
}

[Serializable]
public class SavedDataTUList : TransactionUnitList<SavedDataTU>
{
    public SavedDataTUList() : base() { }
}

[Serializable]
public class SavedDataInventory : Inventory<SavedDataTUType>
{
    public SavedDataInventory() : base() { }
}

[Serializable]
public class SavedData
{
    #region Fields
    [SerializeField] public string currentSkin;

    #endregion
    [SerializeField] public TORVEVIK.UnityToolkit.Achievements.AchievementsData achievements;
    /// <summary>
    /// Initialized inline so a fresh SavedData has an empty inventory rather than null.
    /// </summary>
    [SerializeField] public SavedDataInventory inventory = new SavedDataInventory();

    
}

public class SavedDataController : TORVEVIK.UnityToolkit.SavedDataController<SavedData>
{
    protected override void FillInitialData(SavedData initialData)
    {
    }
}
