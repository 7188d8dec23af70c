/*
 * Each test writes a save with a best score of 7, builds a fresh scene, and drives it with
 * scene.Run commands such as press, wait, tap, back, background and foreground. Each command
 * returns a text dump of the visible menus and their fields. The tests check that text against the
 * live objects, the Logs and the saved JSON file. Climb plays the character up the level, tapping
 * only when an obstacle blocks its side, so a test can reach later difficulty zones.
 * WaitForGameOver lets a round run, with no input, until the character dies. Some tests call
 * scorers, generators and ambiance definitions directly to check values the screen does not show.
 */
using System;
using System.IO;
using System.Linq;
using TORVEVIK.UnityToolkit;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs, played through the host's own scene as a user plays them.
/// </summary>
public class GameTests : SceneTest
{
    /// <summary>
    /// xUnit constructs a new GameTests for each test, so every test gets its own scene and its own
    /// freshly written save.
    /// </summary>
    private readonly GameScene scene;

    public GameTests()
    {
        // The save is written before the scene is built, so the menu loads a best of 7, which the
        // menu, badge and file checks below expect.
        var saved = new SavedData();
        saved.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, 7);
        PersitantDataUtils.SaveData("SavedData.json", saved);
        scene = GameScene.Build();
        // One frame runs so that start-up code has executed before the test body begins.
        scene.Frames(1);
    }

    private Character Character { get { return scene.CoreGame.Character; } }

    /// <summary>
    /// This is null until the character has a last tile; tests compare it with zone descriptions
    /// such as "Dawn" and "Day".
    /// </summary>
    private string Zone { get { return Character.tileHandler.LastTile?.difficultyZone.description; } }

    // Taps when an obstacle ahead stands on the character's side, until the condition holds.
    private void Climb(Func<bool> until, Action eachFrame = null)
    {
        // The loop is capped at 3000 frames, so a character that never reaches the condition fails
        // the assert below rather than looping forever.
        for (int frame = 0; frame < 3000 && !until(); frame++)
        {
            Vector3 p = Character.transform.position;
            // An obstacle blocks when its bottom edge lies 0.3 to 3 units above the character and
            // its x overlaps with 0.3 of margin. For example, with the character at y 10, an
            // obstacle centred at 12 with height 2 has its bottom at 11, which is inside 10.3..13.
            // Abs keeps the width positive for a negative x scale.
            bool blocked = scene.CoreGame.instanceCont.GetComponentsInChildren<Obstacle>().Any(o =>
            {
                Vector3 c = o.transform.position, s = o.transform.lossyScale;
                float bottom = c.y - s.y / 2f;
                return bottom > p.y + 0.3f && bottom < p.y + 3f && Math.Abs(c.x - p.x) < Math.Abs(s.x) / 2f + 0.3f;
            });
            // Only a character that is not already jumping gets a tap; a tap sends it to the other
            // wall, away from the blocking obstacle.
            if (blocked && !Character.Jumping) StandIn.PressMouse();
            scene.Frames(1);
            // The observer runs after each frame, so it sees the state that frame produced.
            eachFrame?.Invoke();
        }
        Assert.True(until(), "the condition was not reached");
    }

    private void WaitForGameOver()
    {
        // At most 600 steps of 0.1 seconds, or 60 seconds of waiting, are given for the round to
        // end on its own.
        for (int i = 0; i < 600 && !scene.CoreGame.GameOver; i++) scene.Run("wait 0.1");
        Assert.True(scene.CoreGame.GameOver);
    }

    [Fact]
    public void MainMenuShowsBestAndVersionWhileTheCharacterWarmsUp()
    {
        string screen = scene.Run("wait 3");

        Assert.Contains("[MainMenu]  Best: 7  Version: v1.0.0 (build 1)", screen);
        // The character already climbs during the menu's warm-up, while the generator has filled
        // the container with tiles but placed no obstacles yet.
        Assert.True(Character.transform.position.y > 3f);
        Assert.Equal("Dawn", Zone);
        Assert.True(scene.CoreGame.instanceCont.childCount > 10);
        Assert.Empty(scene.CoreGame.instanceCont.GetComponentsInChildren<Obstacle>());
    }

    [Fact]
    public void StartButtonStartsARoundWithTheHudAtZero()
    {
        string screen = scene.Run("press Start");

        Assert.StartsWith("[HUD]  Score: 0", screen);
        Assert.DoesNotContain("[MainMenu]", screen);
        Assert.Contains("GameAnalytics progression Start game", Logs);
        // The score still reads 0 after 0.2 seconds and must have changed after one more second of
        // climbing.
        Assert.Contains("Score: 0", scene.Run("wait 0.2"));
        Assert.True(scene.CoreGame.Started);
        Assert.DoesNotContain("Score: 0", scene.Run("wait 1"));
    }

    [Fact]
    public void TapJumpsToTheOtherWallAndTheCameraAndLightFollow()
    {
        scene.Run("press Start");
        scene.Run("wait 2");
        Assert.True(Character.IsLeft);
        Transform cam = Camera.main.transform;
        Transform light = scene.CoreGame.GetComponentInChildren<LightFollowCharacter>().transform;
        float camY = cam.position.y, y = Character.transform.position.y;
        Quaternion lightOnLeft = light.rotation;

        Assert.Contains("jumping", scene.Run("tap"));
        string screen = scene.Run("wait 1");

        Assert.Contains("on the right wall", screen);
        // After one second the character sits on the right wall at x 2.5, roughly 5 units above
        // where it jumped from.
        Assert.Equal(2.5f, Character.transform.position.x, 3);
        Assert.InRange(Character.transform.position.y, y + 4.8f, y + 5.2f);
        Assert.True(cam.position.y > camY + 4f);
        Assert.False(cam.GetComponent<Animator>().GetBool("Left"));
        // World x 3.5 at the camera's height must map to the viewport's right edge (x = 1), which
        // pins how wide the view is.
        Assert.Equal(1f, Camera.main.WorldToViewportPoint(new Vector3(3.5f, cam.position.y, 0f)).x, 3);
        Assert.NotEqual(lightOnLeft.y, light.rotation.y);
    }

    [Fact]
    public void LevelIsGeneratedWithObstaclesBonusesAndAPortalAndOldTilesReleased()
    {
        scene.Run("press Start");
        int obstacles = 0, bonuses = 0, portals = 0, maxTiles = 0;
        float lowestTile = 0f;
        var obstacleHeights = new System.Collections.Generic.List<float>();
        // The observer keeps the highest count seen in any frame, because tiles are created and
        // released during the climb.
        Climb(() => Zone == "Day", () =>
        {
            Transform tiles = scene.CoreGame.instanceCont;
            obstacles = Math.Max(obstacles, tiles.GetComponentsInChildren<Obstacle>().Length);
            obstacleHeights.AddRange(tiles.GetComponentsInChildren<Obstacle>().Select(o => o.transform.position.y));
            bonuses = Math.Max(bonuses, tiles.GetComponentsInChildren<BonusWall>().Length);
            portals = Math.Max(portals, tiles.GetComponentsInChildren<BonusZone>().Count(z => z.name.StartsWith("NewZone")));
            maxTiles = Math.Max(maxTiles, tiles.GetComponentsInChildren<TileZone>().Length);
            lowestTile = tiles.GetComponentsInChildren<TileZone>().Min(t => t.transform.position.y);
        });

        // Exactly one portal shows that one zone change was generated between Dawn and Day.
        Assert.True(obstacles > 0 && bonuses > 0 && portals == 1, $"{obstacles} {bonuses} {portals}");
        Assert.True(maxTiles < 30);
        // No obstacle seen during the climb may sit below y 20 or between y 34 and y 46.
        Assert.DoesNotContain(obstacleHeights, y => y < 20f || (y > 34f && y < 46f));
        // Tiles far below the character must have been released: fewer than 30 were alive at once,
        // and the lowest is within 10 units of the character.
        Assert.True(lowestTile > Character.transform.position.y - 10f);
        TileZone tile = Character.tileHandler.LastTile;
        Material wall = tile.GetComponentInChildren<WallBlock>().GetComponent<MeshRenderer>().sharedMaterial;
        // The wall colour must come from one of the ambiance definitions, as either its A colour
        // or its B colour.
        Assert.Contains(scene.Ambiances.ambiances, a => a.wallColorA.Equals(wall.color) || a.wallColorB.Equals(wall.color));
        Assert.Equal(4, tile.GetComponentsInChildren<WallBlock>().Length);
        Assert.DoesNotContain(Logs, line => line.StartsWith("Exception") || line.StartsWith("Warning"));
    }

    [Fact]
    public void ScoreCountsDistanceBonusesAndTheNewZone()
    {
        scene.Run("press Start");
        Climb(() => Zone == "Day");
        Scorer scorer = Character.scorer;

        string screen = scene.Run("wait 0.2");

        // "+1" is a distance label and "+10" is the bonus for entering the new zone; timeScale
        // below 1 shows the zone change slowed time.
        Assert.Contains("+1", screen);
        Assert.Contains("+10", screen);
        Assert.True(Time.timeScale < 1f);
        Assert.True(scorer.Score >= (int)Character.transform.position.y + 10);
        int shown = int.Parse(System.Text.RegularExpressions.Regex.Match(scene.Run("wait 0.5"), @"Score: (\d+)").Groups[1].Value);
        // The HUD may trail the scorer, so the shown value is accepted up to 3 points below it.
        Assert.InRange(shown, scorer.Score - 3, scorer.Score);
    }

    [Fact]
    public void DeathShowsGameOverAndSavesAHigherBest()
    {
        scene.Run("press Start");
        WaitForGameOver();
        int score = Character.scorer.Score;
        // The death effect is spawned inside the level's instance container.
        Assert.Contains(scene.CoreGame.instanceCont.GetComponentsInChildren<FX>(), fx => fx.name.StartsWith("DieFx"));
        string screen = scene.Run("wait 1");

        // The BEST badge shows because any score above the saved 7 beats the best.
        Assert.Contains($"[GameOver]  BestBadge: BEST  Score: {score}  Time: {(int)scene.CoreGame.GameTime}", screen);
        Assert.DoesNotContain("[HUD]", screen);
        Assert.Contains("dead", screen);
        Assert.DoesNotContain(Logs, line => line.StartsWith("Exception"));
        Assert.Contains("GameAnalytics progression Complete game score " + score, Logs);
        // The new best reaches the JSON file as its "count" value.
        Assert.Contains("\"count\":" + score, File.ReadAllText(Path.Combine(DataFolder, "SavedData.json")));
    }

    [Fact]
    public void PauseStopsTimeAndResumeCountsDownThenPlays()
    {
        scene.Run("press Start");
        scene.Run("wait 0.5");

        Assert.Contains("[Pause]", scene.Run("press Pause"));
        float y = Character.transform.position.y;
        scene.Run("wait 1");
        // While paused, time stands still and the character does not move.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(y, Character.transform.position.y);

        scene.Run("press Resume");
        // Resume counts down from 3; one second per step gives "Countdown: 1" two seconds later,
        // and the pause menu is gone a second after that.
        Assert.Contains("[Pause]  Countdown: 3", scene.Run("wait 0.1"));
        Assert.Contains("Countdown: 1", scene.Run("wait 2"));
        Assert.DoesNotContain("[Pause]", scene.Run("wait 1"));
        Assert.True(Character.transform.position.y > y);

        // Sending the app to the background during play opens the pause menu.
        Assert.Contains("[Pause]", scene.Run("background"));
    }

    [Fact]
    public void RestartStartsAFreshRoundAndQuitShowsTheNewBest()
    {
        scene.Run("press Start");
        scene.Run("wait 1");
        Character first = Character;

        scene.Run("press Restart");
        string screen = scene.Run("wait 0.1");

        // Unity's == reports a destroyed object as null, so this passes only if Restart destroyed
        // the first character.
        Assert.True(first == null);
        Assert.Contains("[HUD]  Score: 0", screen);
        Assert.True(Character.transform.position.y < 1f);
        WaitForGameOver();
        int score = Character.scorer.Score;
        // Quit returns to the menu, whose best is the higher of this round's score and the saved
        // 7.
        Assert.StartsWith($"[MainMenu]  Best: {Math.Max(score, 7)}", scene.Run("press Quit"));
    }

    [Fact]
    public void APooledCharacterComesBackVisibleAndEachRoundEndsOnce()
    {
        // PooledObject on the prefab makes the character pooled, so the second Start must reuse
        // the same instance.
        scene.CoreGame.characterPrefab.gameObject.AddComponent<TORVEVIK.UnityToolkit.Pooling.PooledObject>();
        scene.Run("press Start");
        Character first = Character;
        WaitForGameOver();
        scene.Run("press Quit");
        scene.Run("press Start");
        int hides = 0;
        // The listener is added only after the second Start, so it counts hides from the second
        // round alone.
        scene.Ui.coreGame.onHide.AddListener(menu => hides++);

        Assert.Same(first, Character);
        Assert.True(Character.GetComponent<MeshRenderer>().enabled);
        Character.scorer.ScoreBonus(Character.transform, false, false);
        // One bonus gives exactly one floating label, so no label is left over from the first
        // round.
        Assert.Single(scene.Ui.coreGame.GetComponentsInChildren<UIAlignToWorldPosition>());
        Logs.Clear();
        WaitForGameOver();
        // One "Complete" log and one hide show that a reused character ends its round only once.
        Assert.Single(Logs, line => line.StartsWith("GameAnalytics progression Complete"));
        Assert.Equal(1, hides);
    }

    [Fact]
    public void EachZoneGetsItsOwnAmbianceAndTryAppliesOneToAll()
    {
        AmbianceDef[] defs = scene.Ambiances.ambiances.ToArray();
        Material blur = scene.Blur.sharedMaterial;
        scene.Run("wait 0.1");
        // Before any zone change, the blur tint is that of the first definition.
        Assert.Equal(defs[0].bgBlurColorTint, blur.color);

        scene.Run("press Start");
        Climb(() => Zone == "Day");
        scene.Run("wait 0.1");
        Assert.NotEqual(defs[0].bgBlurColorTint, blur.color);
        Assert.Contains(defs, d => d.bgBlurColorTint.Equals(blur.color) && d.bgBlurColorAdd.Equals(blur.GetColor("_ColorAdd")));

        scene.Ambiances.tryIndex = 2;
        // Try is private, so reflection calls it; with tryIndex 2 it must put definition 2 on the
        // blur and on the walls.
        typeof(AmbiancesDef).GetMethod("Try", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(scene.Ambiances, null);
        Assert.Equal(defs[2].bgBlurColorTint, blur.color);
        Material wall = Character.tileHandler.LastTile.GetComponentInChildren<WallBlock>().GetComponent<MeshRenderer>().sharedMaterial;
        Assert.True(wall.color.Equals(defs[2].wallColorA) || wall.color.Equals(defs[2].wallColorB));
    }

    [Fact]
    public void FacebookIsActivatedAtStartAndOnEachReturn()
    {
        Assert.True(Facebook.Unity.FB.IsInitialized);
        Assert.Contains("FB.ActivateApp", Logs);
        Logs.Clear();

        scene.Run("background");
        Assert.DoesNotContain("FB.ActivateApp", Logs);
        scene.Run("foreground");
        // Returning to the foreground logs the resume message first, then activates again; going
        // to the background alone logs nothing.
        Assert.Equal(new[] { "FB activated on resume", "FB.ActivateApp" }, Logs);
    }

    [Fact]
    public void BackHidesTheMenuThatAcceptsItAndATapStillStarts()
    {
        // Back hides the main menu, yet a tap still starts a round.
        Assert.DoesNotContain("[MainMenu]", scene.Run("back"));
        Assert.Contains("[HUD]  Score: 0", scene.Run("tap"));

        scene.Run("press Pause");
        // The pause menu stays open after back, as it does not accept it.
        Assert.Contains("[Pause]", scene.Run("back"));
    }

    [Fact]
    public void PerfectCombosRaiseTheBonusUpToMaxComboAndLightTheFireTrail()
    {
        scene.Run("press Start");
        Scorer scorer = Character.scorer;
        var scores = new System.Collections.Generic.List<int>();
        scorer.onBonusScore.AddListener((score, perfect, newZone, at) => scores.Add(score));
        Vector3 at = Character.transform.position;
        // Six perfect bonuses give 2, 3, 4, 5, 6 and 6: each adds one until the cap of 6 is
        // reached.
        for (int i = 0; i < 6; i++) scorer.ScoreBonus(Character.transform, true, false);

        Assert.Contains("on fire", scene.Run("wait 0.1"));
        ParticleSystem[] trails = Character.GetComponentsInChildren<ParticleSystem>();
        // On fire, the default trail stops emitting and the fire trail starts.
        Assert.Equal(new[] { "DefaultTrail False", "FireTrail True" }, trails.Select(t => t.name + " " + t.emission.enabled));
        var label = scene.Ui.coreGame.GetComponentsInChildren<UIAlignToWorldPosition>().Last();
        // The score label is placed half a unit right of and above the spot where the bonus was
        // scored.
        Assert.Equal(at + new Vector3(0.5f, 0.5f, 0f), label.targetPosition);

        scorer.ScoreBonus(Character.transform, false, false);
        scorer.ScoreBonus(Character.transform, false, true);
        // A bonus that is not perfect resets the combo to 1 and puts out the fire; a new-zone
        // bonus scores 10.
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 6, 1, 10 }, scores);
        Assert.False(scorer.OnFire);
    }

    [Fact]
    public void ALowerScoreKeepsTheSavedBestAndHidesTheBadge()
    {
        // The in-memory best is raised to 100000 so the round cannot beat it, while the file still
        // holds 7.
        scene.App.savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, 100000);
        scene.Run("press Start");
        WaitForGameOver();

        Assert.DoesNotContain("BEST", scene.Run("wait 0.5"));
        // The file keeping 7 shows that a lower score triggered no save, not even of the raised
        // in-memory value.
        Assert.Contains("\"count\":7", File.ReadAllText(Path.Combine(DataFolder, "SavedData.json")));
    }

    [Fact]
    public void WithoutRandomZonesTakeTheAmbiancesInListOrder()
    {
        scene.Ambiances.random = false;
        var ambiance = scene.CoreGame.GetComponentInChildren<AmbianceController>();
        ambiance.Setup("first");

        // With random off, successive zones take the definitions in list order and wrap back to
        // Forest on the fifth zone.
        Assert.Equal(new[] { "Forest", "Ocean", "Night", "Sunrise", "Forest" }, "abcde".Select(zone => ambiance.GetAmbianceState(zone.ToString()).def.name));
    }

    [Fact]
    public void EachZoneDrawsItsObstaclesFromItsOwnPool()
    {
        var generator = scene.CoreGame.GetComponent<LevelGenerator>();
        // A separate container and generator keep this level apart from the running game's tiles.
        Transform tiles = new GameObject("tiles").transform;
        generator.Setup(1, scene.CoreGame.levelDef, tiles);
        generator.Go(Vector3.zero);
        generator.UpdateGenerationUpTo(new Vector3(0f, 400f, 0f));

        var byZone = tiles.GetComponentsInChildren<Obstacle>().ToLookup(o => o.GetComponentInParent<TileZone>().difficultyZone.description);
        Func<Obstacle, string> type = o => o.GetComponent<Mover>() != null ? "moving" : o.name.StartsWith("Pointe") ? "double" : "simple";
        Assert.Equal(new[] { "simple" }, byZone["Dawn"].Select(type).Distinct());
        Assert.Equal(new[] { "moving", "simple" }, byZone["Day"].Select(type).Distinct().OrderBy(t => t));
        Assert.Equal(new[] { "double", "moving", "simple" }, byZone["Night"].Select(type).Distinct().OrderBy(t => t));
        Obstacle[] pair = byZone["Night"].First(o => type(o) == "double").transform.parent.GetComponentsInChildren<Obstacle>();
        // A quaternion's z is sin(angle / 2) for a turn about z, so |z| of 0 and 1 mean one
        // obstacle of the pair is upright and the other is turned 180 degrees.
        Assert.Equal(new[] { 0f, 1f }, pair.Select(o => Math.Abs(o.transform.localRotation.z)).OrderBy(z => z).Select(z => (float)Math.Round(z)));
        // Generating up to y 400 crosses two zone changes, so two portals are expected.
        Assert.Equal(2, tiles.GetComponentsInChildren<Bonus>().Count(b => b.name.StartsWith("ZonePortal")));
    }
}
