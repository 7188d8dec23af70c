using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Achievements;
using TORVEVIK.UnityToolkit.Ads;
using TORVEVIK.UnityToolkit.Pooling;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.Analytics.Experimental.Tracker;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The toolkit's jobs, each called from a caller's script on the engine stand-in.
/// </summary>
public class ToolkitTests : SceneTest
{
    public class Listener : MonoBehaviour, PooledObjectListener
    {
        public int resets, releases;
        public void OnReset() { resets++; }
        public void OnRelease() { releases++; }
    }

    // A scene root kept inactive while its fields are wired, as a scene file is loaded.
    private readonly GameObject root;
    private readonly Transform assets;

    public ToolkitTests()
    {
        root = new GameObject("root");
        assets = new GameObject("assets").transform;
        root.SetActive(false);
        assets.gameObject.SetActive(false);
    }

    private PoolsManager Pools(out Transform container, params PoolsManager.PreloadPrefab[] preload)
    {
        var manager = Make<PoolsManager>("pools", root.transform);
        container = Make<Transform>("container", manager.transform);
        return Set(manager, "poolsContainer", container, "preloadPrefabs", preload.ToList());
    }

    [Fact]
    public void PoolsManagerPreloadsReusesReleasesAndClears()
    {
        var prefab = Make<PooledObject>("Coin", assets);
        prefab.gameObject.AddComponent<Listener>();
        PoolsManager manager = Pools(out Transform container, new PoolsManager.PreloadPrefab { prefab = prefab, preloadCount = 2 });
        root.SetActive(true);
        Assert.Equal(2, container.childCount);

        Transform parent = Make<Transform>("parent");
        PooledObject a = PoolsManager.InstantiatePrefab(prefab, parent, new Vector3(1f, 2f, 0f), default(Quaternion), true);
        Assert.Equal("Coin_0", a.name);
        Assert.True(a.gameObject.activeSelf && a.transform.parent == parent && a.transform.localPosition.y == 2f);
        Assert.Equal(1, a.GetComponent<Listener>().resets);

        PoolsManager.ReleaseObject(a.gameObject);
        Assert.False(a.gameObject.activeSelf || a.Used);
        Assert.Same(container, a.transform.parent);
        Assert.Equal(2, a.GetComponent<Listener>().releases);
        Assert.Equal("Coin_1", PoolsManager.InstantiatePrefab(prefab, parent).name);
        PooledObject b = PoolsManager.InstantiatePrefab(prefab, parent);
        PooledObject c = PoolsManager.InstantiatePrefab(prefab, parent);
        Assert.Equal("Coin_2", c.name);
        PoolsManager.ReleasePooledObject(b);
        PoolsManager.ReleaseAllPooledChildren(parent);
        Assert.Equal(0, parent.childCount);

        c = PoolsManager.InstantiatePrefab(prefab, parent, default(Vector3), default(Quaternion), true);
        manager.StartCoroutine(PoolsManager.DelayReleaseObject(c.gameObject, 0.5f));
        Frames(20);
        Assert.True(c.Used);
        Frames(10);
        Assert.False(c.Used);

        manager.SaveCurrentToPreloading();
        var preload = (List<PoolsManager.PreloadPrefab>)Get(manager, "preloadPrefabs");
        Assert.Equal(3, preload.Single().preloadCount);
        UnityEngine.Object.Destroy(root);
        Frames(1);
        Assert.True(a == null && c == null);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Warning"));
    }

    [Fact]
    public void PoolingFallsBackWithoutAManagerAndWarnsOnADoubleRelease()
    {
        var pooledPrefab = Make<PooledObject>("Pooled", assets);
        var plainPrefab = Make<Listener>("Plain", assets);
        Transform parent = Make<Transform>("parent");

        PooledObject lone = PoolsManager.InstantiatePrefab(pooledPrefab, parent);
        Assert.Contains(Logs, l => l.Contains("there is no PoolsManager") || l.Contains("ther is no PoolsManager"));
        Assert.False(lone.gameObject.activeSelf);
        PoolsManager.ReleaseObject(lone.gameObject);
        Frames(1);
        Assert.True(lone == null);

        Pools(out Transform container);
        root.SetActive(true);
        Listener plain = PoolsManager.InstantiatePrefab(plainPrefab, parent, default(Vector3), default(Quaternion), true);
        Assert.Equal("Plain(Clone)", plain.name);
        PooledObject pooled = PoolsManager.InstantiatePrefab(pooledPrefab, parent);
        PoolsManager.ReleaseObject(pooled.gameObject);
        PoolsManager.ReleaseObject(pooled.gameObject);
        Assert.Contains("Warning: Releasing a non used object", Logs);
        Assert.Equal(1, container.childCount);
        Assert.Same(pooled, PoolsManager.InstantiatePrefab(pooledPrefab, parent));
        Assert.NotSame(pooled, PoolsManager.InstantiatePrefab(pooledPrefab, parent));
    }

    [Fact]
    public void RandomHelpersStayInTheirRangesAndRestoreTheExactState()
    {
        var random = new System.Random(3);
        var ints = Enumerable.Range(0, 400).Select(_ => random.MinMax(5, 2)).ToList();
        Assert.Equal(new[] { 2, 3, 4, 5 }, ints.Distinct().OrderBy(i => i));
        Assert.Equal(4, random.MinMax(4, 4));
        Assert.All(Enumerable.Range(0, 100), _ => Assert.InRange(random.MinMax(2f, 4f), 2f, 3.9999f));
        Assert.All(Enumerable.Range(0, 100), _ => Assert.InRange(random.MinMax(4f, 2f), 2.0001f, 4f));
        Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 300).Select(_ => random.ListIndex(3)).Distinct().OrderBy(i => i));
        Assert.All(Enumerable.Range(0, 50), _ => Assert.InRange(random.ListIndex(new[] { "a", "b" }), 0, 1));
        Assert.Equal(2, Enumerable.Range(0, 50).Select(_ => random.Bool()).Distinct().Count());

        RandomState state = random.Save();
        int[] expected = Enumerable.Range(0, 5).Select(_ => random.Next()).ToArray();
        System.Random restored = state.Restore();
        Assert.Equal(expected, Enumerable.Range(0, 5).Select(_ => restored.Next()));
    }

    [Fact]
    public void PoolDrawsFollowTheWeights()
    {
        var pool = new List<ObstacleTypePoolElem>
        {
            new ObstacleTypePoolElem { element = ObstacleType.SIMPLE, weight = 1f },
            new ObstacleTypePoolElem { element = ObstacleType.MOVING, weight = 0f },
            new ObstacleTypePoolElem { element = ObstacleType.DOUBLE, weight = 3f }
        };
        var random = new System.Random(1);
        var draws = Enumerable.Range(0, 4000).Select(_ => RandomPoolUtils.DrawElementFromPool<ObstacleTypePoolElem, ObstacleType>(random, pool)).ToList();

        Assert.DoesNotContain(ObstacleType.MOVING, draws);
        Assert.InRange(draws.Count(d => d == ObstacleType.DOUBLE), 2850, 3150);
    }

    [Fact]
    public void SavedDataKeepsTheInventoryAcrossASaveAndAFreshLoad()
    {
        var first = Make<SavedDataController>("saved");
        Set(first, "dataPath", "data.json");
        Assert.NotNull(first.SavedData);
        int updates = 0;
        first.onStoredPlayerDataUpdated.AddListener(() => updates++);
        var skin = new SavedDataTUType(SavedDataTUCategory.SKIN, "red");
        first.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, 12);
        first.SavedData.inventory.SetCount(skin, 1);
        first.SavedData.inventory.SetCount(skin, 2);
        first.SaveData();
        Assert.Equal(1, updates);

        var second = Set(Make<SavedDataController>("saved"), "dataPath", "data.json");
        Assert.Equal(12, second.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT));
        Assert.Equal(2, second.SavedData.inventory.GetCount(new SavedDataTUType(SavedDataTUCategory.SKIN, "red")));
        Assert.Equal(0, second.SavedData.inventory.GetCount(SavedDataTUType.CURRENCY));

        second.ResetData();
        Assert.True(PersitantDataUtils.LoadData("data.json", out SavedData reset));
        Assert.Equal(0, reset.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT));
        PersitantDataUtils.RemoveData("data.json");
        Assert.False(PersitantDataUtils.LoadData("data.json", out reset));
        Assert.Null(reset);
    }

    [Fact]
    public void MissingOrUnreadableSavedDataGivesTheInitialData()
    {
        var missing = Set(Make<SavedDataController>("saved"), "dataPath", "none.json");
        Assert.Equal(0, missing.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT));
        Assert.True(File.Exists(Path.Combine(DataFolder, "none.json")));

        File.WriteAllText(Path.Combine(DataFolder, "bad.json"), "{ not json");
        var unreadable = Set(Make<SavedDataController>("saved"), "dataPath", "bad.json");
        Assert.NotNull(unreadable.SavedData.inventory);
        Assert.Contains(Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void PauseControllerPausesInsideAGameAndResumesAfterItsCountdown()
    {
        var pause = Set(Make<PauseController>("pause"), "resumingCountdown", 2);
        var events = new List<string>();
        pause.onGamePaused.AddListener(() => events.Add("paused"));
        pause.onGameResuming.AddListener(() => events.Add("resuming"));
        pause.onGameResumed.AddListener(() => events.Add("resumed"));

        pause.Pause();
        StandIn.SendApplicationPause(true);
        Assert.False(pause.Paused);
        pause.StartGame();
        StandIn.SendApplicationPause(true);
        Assert.True(pause.Paused);

        pause.Resume();
        Frames(50);
        Assert.True(pause.Resuming && pause.Paused);
        Assert.InRange(pause.ResumingRemainingTime, 0.95f, 1.05f);
        Frames(55);
        Assert.False(pause.Resuming || pause.Paused);
        Assert.Equal(0f, pause.ResumingRemainingTime);

        Set(pause, "resumingCountdown", 0);
        pause.Pause();
        pause.Resume();
        Assert.False(pause.Paused);
        Assert.Equal(new[] { "paused", "resuming", "resumed", "paused", "resumed" }, events);
        pause.StopGame();
        Assert.False(pause.Started);
    }

    [Fact]
    public void AudioManagerSetsTheMixerAndCrossFadesMusic()
    {
        var audio = Make<AudioManager>("audio");
        audio.mixer = new AudioMixer();
        audio.sfxVolumeParamName = "sfx";
        audio.musicVolumeParamName = "music";
        var first = Make<AudioSource>("first");
        var second = Make<AudioSource>("second");
        var third = Make<AudioSource>("third");

        audio.Setup(false, true);
        Assert.True(audio.mixer.GetFloat("sfx", out float sfx) && sfx == -100f);
        Assert.True(audio.mixer.GetFloat("music", out float music) && music == 0f);

        audio.PlayMusic(first);
        audio.CrossFadeMusic(second, 1f);
        Frames(25);
        Assert.InRange(first.volume, 0.45f, 0.55f);
        Assert.InRange(second.volume, 0.45f, 0.55f);
        Frames(30);
        Assert.False(first.isPlaying);
        Assert.True(second.isPlaying && second.volume == 1f);

        // Music changed during a fade: the source being faded out stops too.
        audio.CrossFadeMusic(first, 1f);
        Frames(10);
        audio.PlayMusic(third);
        Assert.False(first.isPlaying || second.isPlaying);
        audio.StopCurrentMusic();
        Assert.False(third.isPlaying);
    }

    private UIFakeVideoAd FakeAd(string name, bool canSkip)
    {
        var ad = Make<UIFakeVideoAd>(name, root.transform);
        Set(ad, "duration", 1f, "canSkip", canSkip, "gaugeImage", Make<Image>("gauge", ad.transform), "finishButton", Make<Button>("finish", ad.transform).gameObject);
        ad.gameObject.SetActive(false);
        return ad;
    }

    [Fact]
    public void VideoAdsShowTheFakeAdAndReportTheResult()
    {
        var provider = Make<FakeVideoAdsProvider>("provider", root.transform);
        UIFakeVideoAd video = FakeAd("video", false), rewarded = FakeAd("rewarded", true);
        Set(provider, "fakeVideoAdObj", video);
        var controller = Set(Make<VideoAdsController>("ads", root.transform), "provider", provider);
        root.SetActive(true);
        var results = new List<VideoAdResult>();

        controller.ShowVideoAd(results.Add);
        Assert.Equal("Failed", string.Join(" ", results));
        Assert.Contains("Error: Video provider not ready", Logs);

        Set(provider, "fakeRewardedVideoAdObj", rewarded);
        controller.ShowVideoAd(results.Add);
        Frames(25);
        Assert.InRange(video.GetComponentInChildren<Image>().fillAmount, 0.45f, 0.55f);
        Assert.False(video.GetComponentInChildren<Button>(true).gameObject.activeSelf);
        Frames(30);
        Assert.True(video.GetComponentInChildren<Button>(true).gameObject.activeSelf);
        Assert.Equal(1f, video.GetComponentInChildren<Image>().fillAmount);
        video.Skip();
        Assert.True(video.gameObject.activeSelf);
        video.Finish();
        Assert.False(video.gameObject.activeSelf);

        controller.ShowRewardedAd(results.Add);
        rewarded.Skip();
        Set(controller, "provider", null);
        controller.ShowRewardedAd(results.Add);
        Assert.Equal("Failed Finished Skipped Failed", string.Join(" ", results));
        Assert.Contains("Error: No video provider defined", Logs);
    }

    [Fact]
    public void RatingOpensThePlatformUrlOnlyWhenOneIsConfigured()
    {
        RatingManager.TryOpenRating();
        Assert.Contains(Logs, l => l.StartsWith("Error: TryOpenRating"));

        var conf = ScriptableObject.CreateInstance<RatingConf>();
        conf.platformsConf.Add(new RatingPlatformConf { platform = RuntimePlatform.Android, ratingUrl = "market://details?id=other" });
        conf.platformsConf.Add(new RatingPlatformConf { platform = RuntimePlatform.LinuxPlayer, ratingUrl = "store://rate" });
        Set(Make<RatingManager>("rating", root.transform), "conf", conf);
        root.SetActive(true);

        RatingManager.TryOpenRating();
        Assert.Contains("OpenURL store://rate", Logs);
        conf.platformsConf.RemoveAt(1);
        Assert.False(RatingManager.Instance.OpenRating());
        Assert.Contains("Error: OpenRating called but no conf defined for current platform.", Logs);
    }

    public enum Goal { Jumps, Score }

    public class Goals : AchievementsDef<AchievementDef<Goal>, Goal> { }

    public class Achievements : AchievementsControllerBase<Goals, AchievementDef<Goal>, Goal>
    {
        public AchievementsData data = new AchievementsData();
        public int saves;
        protected override AchievementsData GetAchievementsData() { return data; }
        protected override void SaveAchievementsData() { saves++; }
        protected override void ListenToEvents() { }
        public void Jumped(int count) { IncrementType(Goal.Jumps, count); }
    }

    public class Provider : MonoBehaviour, ISocialAchievementsProvider
    {
        public List<string> calls = new List<string>();
        public void Load(Action onLoadedCallback) { calls.Add("load"); onLoadedCallback(); }
        public void ReportAchievement(string achId, double progress) { calls.Add(achId + " " + progress); }
    }

    [Fact]
    public void AchievementsProgressUpToTheirTargetAndReportOnce()
    {
        var goals = ScriptableObject.CreateInstance<Goals>();
        goals.achievements.Add(new AchievementDef<Goal> { id = "jumper", platformId = "p.jumper", conditionType = Goal.Jumps, targetCount = 10 });
        goals.achievements.Add(new AchievementDef<Goal> { id = "scorer", platformId = "p.scorer", conditionType = Goal.Score, targetCount = 100 });
        var prefab = Set(Make<Achievements>("achievements", assets), "definition", goals);
        Set(prefab, "socialProviderComponent", prefab.gameObject.AddComponent<Provider>());
        var achievements = UnityEngine.Object.Instantiate(prefab, null, false);
        var done = new List<string>();
        achievements.onAchievementDone.AddListener(a => done.Add(a.id));
        Frames(1);

        achievements.Jumped(4);
        Assert.Empty(done);
        achievements.Jumped(8);
        achievements.Jumped(1);
        achievements.SetType(Goal.Score, 150);

        Assert.Equal(new[] { "jumper", "scorer" }, done);
        Assert.Equal(new[] { 10, 100 }, achievements.data.states.Select(s => s.progress));
        Assert.Equal(4, achievements.saves);
        Assert.Equal(new[] { "load", "p.jumper 100", "p.scorer 100" }, achievements.GetComponent<Provider>().calls);
    }

    [Fact]
    public void MenusShowHideWithTriggersAndBackHidesTheNewestThatAccepts()
    {
        var menus = Make<UIMenusController>("menus", root.transform);
        var animated = Make<UIMenuBase>("Animated", menus.transform);
        Animator animator = animated.gameObject.AddComponent<Animator>();
        animator.parameters = new[] { new AnimatorControllerParameter { name = "Show" }, new AnimatorControllerParameter { name = "Hide" } };
        Set(animated, "animator", animator);
        var popup = Set(Make<UIMenuBase>("Popup", menus.transform), "hideOnBack", true);
        var other = Set(Make<UIMenuBase>("Other", menus.transform), "hideOnBack", true);
        menus.defaultMenu = animated;
        root.SetActive(true);
        Assert.True(animated.gameObject.activeSelf && animator.GetBool("Show"));
        Assert.False(popup.gameObject.activeSelf || other.gameObject.activeSelf);

        var events = new List<string>();
        popup.onShow.AddListener(n => events.Add("show " + n));
        popup.onHide.AddListener(n => events.Add("hide " + n));
        popup.onInteraction.AddListener((n, id) => events.Add(n + " " + id));
        other.Show();
        popup.Show();
        typeof(UIMenuBase).GetMethod("OnInteraction", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(popup, new object[] { "tap" });
        StandIn.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.Equal(new[] { "show Popup", "Popup tap", "hide Popup" }, events);
        Assert.True(other.gameObject.activeSelf);

        menus.HideAllExcept(other);
        Assert.True(animated.gameObject.activeSelf && animator.GetBool("Hide") && !animator.GetBool("Show"));
        menus.HideAll();
        Assert.False(other.gameObject.activeSelf);
        int count = events.Count;
        StandIn.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.Equal(count, events.Count);
    }

    [Fact]
    public void CounterAnimatesTowardItsTargetAndGaugeCrossesLevels()
    {
        var text = Make<TextWrapper>("text", root.transform);
        text.gameObject.AddComponent<Text>();
        Animator animator = text.gameObject.AddComponent<Animator>();
        var counter = Set(Make<UIIncrementableCounter>("counter", root.transform), "text", text, "animator", animator, "prefix", "x", "delay", 0.1f, "incDuration", 0.4f);
        var gauge = Make<UIIncrementableGauge>("gauge", root.transform);
        var fill = Make<Image>("fill", gauge.transform);
        var bar = (RectTransform)fill.transform;
        Set(gauge, "incSpeed", 1f, "levelincSpeed", 2f, "gaugeRect", bar, "gaugeImage", fill, "x", true, "smoothLevelUp", true, "imageMaxFillRatio", 0.5f);
        root.SetActive(true);

        counter.Init(5);
        Assert.Equal("x5", text.GetComponent<Text>().text);
        counter.SetTargetValue(15);
        Assert.True(animator.GetBool("Increment"));
        Frames(4);
        Assert.Equal("x5", text.text);
        Frames(8);
        Assert.Equal("x8", text.text); // 0.14 s of 0.4 s counted after the delay
        Frames(20);
        Assert.Equal("x15", text.text);
        counter.SetTargetValue(3);
        Assert.True(animator.GetBool("Decrement") && !animator.GetBool("Increment"));

        gauge.SetTargetValue(0.5f, 2);
        Frames(30);
        Assert.Equal(1, Get(gauge, "currentLevel"));
        Frames(60);
        Assert.Equal(2, Get(gauge, "currentLevel"));
        Assert.Equal(0.5f, gauge.CurrentValue);
        Assert.Equal(0.5f, bar.anchorMax.x);
        Assert.Equal(0.25f, fill.fillAmount);
        gauge.QuickResetToLevel(0);
        Assert.Equal(0f, fill.fillAmount);
    }

    [Fact]
    public void UiMovesAlongItsCurvesAndAlignsOverWorldPoints()
    {
        var camera = Make<Camera>("camera", root.transform);
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.aspect = 0.5f;
        var canvas = Make<Canvas>("canvas", root.transform);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(100f, 200f);
        var target = Make<RectTransform>("target", canvas.transform);
        target.localPosition = new Vector3(10f, 20f, 0f);
        AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        var mover = Set(Make<UIMoveToTarget>("mover", canvas.transform), "target", target, "animDuration", 1f,
            "xCurve", linear, "yCurve", linear, "destroyOnEnd", true);
        var still = Set(Make<UIMoveToTarget>("still", canvas.transform), "target", target, "animDuration", 1f,
            "xCurve", linear, "yCurve", linear, "autoStart", false);
        var label = Make<UIAlignToWorldPosition>("label", canvas.transform);
        float halfHeight = 10f * Mathf.Tan(30f * Mathf.Deg2Rad);
        label.targetPosition = new Vector3(halfHeight * 0.5f, 0f, 0f);
        var button = Make<Button>("button", canvas.transform);
        button.gameObject.AddComponent<Image>();
        ((RectTransform)button.transform).sizeDelta = new Vector2(20f, 10f);
        button.transform.position = new Vector3(30f, 40f, 0f);
        Make<EventSystem>("events", root.transform);
        root.SetActive(true);

        Frames(26);
        Vector2 moved = ((RectTransform)mover.transform).anchoredPosition;
        Assert.InRange(moved.x, 4f, 6f);
        Assert.InRange(moved.y, 8f, 12f);
        Assert.InRange(label.transform.localPosition.x, 49.9f, 50.1f);
        Transform top = Make<Transform>("top");
        top.position = new Vector3(0f, halfHeight, 0f);
        UIUtils.AlignToWorldObject(top, (RectTransform)label.transform);
        Assert.InRange(label.transform.localPosition.y, 99.9f, 100.1f);
        Frames(30);
        Assert.True(mover == null);
        Assert.Equal(default(Vector2), ((RectTransform)still.transform).anchoredPosition);

        Assert.True(UIUtils.IsInputOverUIButton(new Vector2(35f, 42f)));
        Assert.False(UIUtils.IsInputOverUIButton(new Vector2(0f, 0f)));
    }

    [Fact]
    public void DebugToggleOpensOnQuickTapsAndUnlocksWithThePassword()
    {
        var toggle = Make<CanvasGroup>("toggle", root.transform);
        Button tap = toggle.gameObject.AddComponent<Button>();
        GameObject open = Make<Transform>("open", root.transform).gameObject;
        GameObject locked = Make<Transform>("locked", root.transform).gameObject;
        GameObject password = Make<Transform>("password", root.transform).gameObject;
        var input = Make<InputField>("input", root.transform);
        var submit = Make<Button>("submit", root.transform);
        Set(Make<UIDebugToggle>("debug", root.transform), "debugToggle", toggle, "nonLockedPanel", open, "lockedPanel", locked,
            "passwordPanel", password, "passwordLocked", true, "passInput", input, "passSumbitButton", submit);
        root.SetActive(true);
        Assert.Equal(0f, toggle.alpha);
        Action<int> taps = count =>
        {
            for (int i = 0; i < count; i++) { tap.onClick.Invoke(); Frames(5); }
        };

        taps(3);
        Frames(15);
        taps(3);
        Assert.False(open.activeSelf);
        taps(1);
        Assert.True(open.activeSelf && password.activeSelf && !locked.activeSelf && toggle.alpha == 1f);

        input.text = "Pass";
        submit.onClick.Invoke();
        Assert.False(locked.activeSelf);
        input.text = "pass";
        submit.onClick.Invoke();
        Assert.True(locked.activeSelf && !password.activeSelf);
        tap.onClick.Invoke();
        Assert.False(open.activeSelf || locked.activeSelf);
    }

    [Fact]
    public void SmallComponentsDoTheirOneThing()
    {
        var text = Make<TextWrapper>("fps", root.transform);
        text.gameObject.AddComponent<Text>();
        var pro = Make<TMPro.TextMeshProUGUI>("pro", text.transform);
        var fps = Make<FpsCounter>("counter", root.transform);
        fps.targetText = text;
        fps.refreshRate = 0.5f;
        var disabled = Make<DisableOnStart>("disable", root.transform);
        var particles = Make<ParticleSystem>("particles", root.transform);
        particles.transform.localScale = Vector3.one * 2f;
        particles.gameObject.AddComponent<ParticleScaleAdapater>();
        root.SetActive(true);

        Frames(30);
        Assert.Equal("50", text.GetComponent<Text>().text);
        Assert.Equal("50", pro.text);
        Assert.False(disabled.gameObject.activeSelf);
        Assert.Equal(2f, particles.main.startSizeMultiplier);

        var first = Make<RatingManager>("first");
        Make<RatingManager>("second");
        Assert.Same(first, RatingManager.Instance);
        Assert.Contains(Logs, l => l.StartsWith("Warning: There is more than one instance"));

        TMPro.TextMeshProUGUI found = null;
        TextWrapper wrapper = null;
        Camera camera = null;
        Text label = text.GetComponent<Text>();
        Assert.True(text.GetRequiredComponentInChildren(ref found) && found == pro);
        Assert.True(pro.GetRequiredComponentInParent(ref wrapper) && wrapper == text);
        Assert.False(pro.GetRequiredComponent(ref camera));
        UnityEngine.Object.DestroyImmediate(label);
        Assert.False(text.GetRequiredComponent(ref label));
    }

    [Fact]
    public void BreakingABonusZonePlaysAPooledEffectAndTileDefRespawnsItsSpawners()
    {
        var fxPrefab = Make<FX>("Break", assets);
        fxPrefab.gameObject.AddComponent<PooledObject>();
        Set(fxPrefab, "particles", Make<ParticleSystem>("parts", fxPrefab.transform).transform, "duration", 0.5f);
        Pools(out Transform container);
        Transform tile = Make<Transform>("tile", root.transform);
        var bonus = Make<Bonus>("bonus", tile);
        var zone = Set(Make<BonusZone>("zone", bonus.transform), "breakFx", fxPrefab);
        zone.transform.localPosition = new Vector3(1f, 0f, 0f);
        zone.transform.localScale = new Vector3(2f, 0.5f, 1f);
        root.SetActive(true);

        zone.Explode();
        FX fx = tile.GetComponentInChildren<FX>();
        ParticleSystem part = fx.particles.GetComponent<ParticleSystem>();
        Assert.False(zone.gameObject.activeSelf);
        Assert.Equal(zone.transform.position, fx.transform.position);
        Assert.True(part.isPlaying);
        Assert.Equal(zone.transform.localScale, part.shape.scale);
        Assert.Equal(0.5f, part.shape.radius);
        Frames(30);
        Assert.Same(container, fx.transform.parent);

        var tileDef = Make<TileDef>("tileDef", root.transform);
        var spawner = Set(Make<PrefabSpawner>("spawner", tileDef.transform), "prefab", Make<Transform>("Rock", assets).gameObject);
        var respawnAll = typeof(TileDef).GetMethod("RespawnAll", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        respawnAll.Invoke(tileDef, null);
        respawnAll.Invoke(tileDef, null);
        Assert.Equal(1, spawner.transform.childCount);
        Assert.Equal("Rock(Clone)", spawner.transform.GetChild(0).name);
    }

    [Fact]
    public void TrackedValuesAreReadThroughTheirFieldPath()
    {
        Transform tracked = Make<Transform>("tracked");
        tracked.position = new Vector3(4f, 0f, 0f);
        var field = Set(new TrackableField(typeof(float)), "m_Target", tracked, "m_Path", "position.x");
        var dynamic = Set(new ValueProperty(), "m_PropertyType", ValueProperty.PropertyType.Dynamic, "m_Target", field);
        var param = Set(new AnalyticsEventParam("x"), "m_Value", dynamic);

        Assert.Equal(4f, field.GetValue());
        Assert.Equal("4", param.value);
        Assert.True(dynamic.IsValid());

        var fixedValue = new ValueProperty { valueType = "System.String" };
        Assert.Equal("", fixedValue.propertyValue);
        Assert.False(fixedValue.IsValid());
        fixedValue.valueType = "System.Int32";
        Assert.True(fixedValue.IsValid());
        Set(fixedValue, "m_PropertyType", ValueProperty.PropertyType.Disabled);
        Assert.False(fixedValue.IsValid());
        Set(field, "m_Path", "");
        Assert.Null(param.value);
        Assert.False(dynamic.IsValid());
        Set(field, "m_Path", "position.w");
        Assert.ThrowsAny<Exception>(() => field.GetValue());
    }
}
