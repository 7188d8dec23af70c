/*
 * Gives each difficulty zone its own color theme, drawn from a pool of definitions, and applies
 * that theme's tint to a private copy of the blur material. Setup must run first, because it
 * creates the zone-to-state map and seeds the initial zone with the first definition. Each frame,
 * Update checks the zone of the character's last tile and, when it changes, fetches or creates
 * that zone's state and pushes its colors to the blur.
 */
using TORVEVIK.UnityToolkit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class AmbianceController : UniqueInstance<AmbianceController>
{
    #region Fields

    #region Inspector Fields

    [SerializeField] private AmbiancesDef ambiancesDef;

    [SerializeField] private Material blurMaterial;
    [SerializeField] private Renderer blurRendered;


    #endregion

    private Material blurMatModified;

    private CoreGameController coreGame;


    private DifficultyZone lastZone;

    #region Ambiance

    private Dictionary<string, AmbianceState> ambiancesStates;

    #region Ambiance Pool

    private List<AmbianceDef> ambiancesPool;
    #endregion //Ambiance Pool

    #endregion //Ambiance


    #endregion //Fields

    #region Awake Methods

    protected override void AwakeInstance()
    {
        // Init
        coreGame = GetComponentInParent<CoreGameController>();
        // Copying the material keeps color changes off the shared asset, and assigning
        // sharedMaterial uses this copy without making another instance.
        blurMatModified = new Material(blurMaterial);
        blurRendered.sharedMaterial = blurMatModified;
    }

    public void Setup(string initialZone)
    {
        // Ambiances
        ambiancesStates = new Dictionary<string, AmbianceState>();
        InitAmbiancePools();

        // First ambiance, pick first of list
        AmbianceDef firstAmbiance = ambiancesDef.ambiances[0];
        // Removing it stops the pool from handing the initial definition to the next zone.
        ambiancesPool.Remove(firstAmbiance);
        AddAmbiance(initialZone, firstAmbiance);

    }

    #endregion


    #region Ambiance Pool Methods

    private void InitAmbiancePools()
    {
        ambiancesPool = new List<AmbianceDef>(ambiancesDef.ambiances);

    }

    private AmbianceDef DrawAmbiance()
    {
        if (ambiancesPool.Count == 0)
            InitAmbiancePools();

        AmbianceDef drawedAmbiance;

        // The last remaining definition is taken and the pool is refilled; the removal below then
        // drops it from the fresh pool, so it cannot be drawn twice in a row. With A, B and C in
        // order and A used by Setup, zones get B, then C, then A.
        if (ambiancesPool.Count == 1)
        {
            drawedAmbiance = ambiancesPool[0];
            InitAmbiancePools();
        }
        else
        {
            int drawPosition = 0;
            // Without random, the pool is drawn in list order from index 0.
            if(ambiancesDef.random)
                drawPosition = UnityEngine.Random.Range(0, ambiancesPool.Count);
            drawedAmbiance = ambiancesPool[drawPosition];
        }

        ambiancesPool.Remove(drawedAmbiance);
        return drawedAmbiance;
    }

    public void TryAmbiance(AmbianceDef ambianceDef)
    {
        // Every zone's state gets the same definition, so the blur ends on that definition as
        // well.
        foreach (var keyValuePair in ambiancesStates)
        {
            keyValuePair.Value.SetDef(ambianceDef);

            SetAmbiance(keyValuePair.Value);
        }
    }

    #endregion

    #region MonoBehaviour Methods

    public void Update()
    {
        if (coreGame.Character != null && coreGame.Character.tileHandler.LastTile != null)
        {
            var zone = coreGame.Character.tileHandler.LastTile.difficultyZone;

            if (zone != lastZone)
            {
                // States are keyed by the zone's description, so zones with the same description
                // share one theme.
                var state = GetAmbianceState(zone.description);
                SetAmbiance(state);

                lastZone = zone;
            }
        }
    }

    #endregion

    #region Public Methods

    #region Ambiance

    private void SetAmbiance(AmbianceState state)
    {
        blurMatModified.color = state.def.bgBlurColorTint;
        blurMatModified.SetColor("_ColorAdd", state.def.bgBlurColorAdd);

    }

    public AmbianceState GetAmbianceState(string zone)
    {
        if (ambiancesStates.ContainsKey(zone))
        {
            return ambiancesStates[zone];
        }

        var state = AddAmbiance(zone, DrawAmbiance());
        return state;
    }

    private AmbianceState AddAmbiance(string zone, AmbianceDef def)
    {
        var state = new AmbianceState(ambiancesDef, def);
        ambiancesStates.Add(zone, state);

        return state;
    }

    #endregion

    #endregion
}

public class AmbianceState
{
    public AmbianceDef def;

    public Material wallMatA;
    public Material wallMatB;

    public AmbianceState(AmbiancesDef globalDef, AmbianceDef def)
    {
        // Mat
        wallMatA = new Material(globalDef.wallMatA);
        wallMatB = new Material(globalDef.wallMatB);

        SetDef(def);


    }

    public void SetDef(AmbianceDef def)
    {
        // Only the wall material colors change here; AmbianceController updates the blur
        // separately.
        this.def = def;

        // Mat
        wallMatA.color = def.wallColorA;
        wallMatB.color = def.wallColorB;
    }
}
