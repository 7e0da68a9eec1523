// The start of the game on the engine stand-in in stubs/. Unity would build the two scenes from its
// scene files and take the player's taps; here Scenes builds them in code, wiring each inspector
// field, and Program plays them from typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// One frame is a sixtieth of a second of real time, so Wait(1f) runs 60 frames and Near's
    /// limit of 600 frames is 10 s.
    /// </summary>
    public const float FrameSeconds = 1f / 60f;

    // What the scene loaded last holds, for the status line and the tests.
    public static LoadManager loadManager;
    public static Button playButton, heatButton, restartButton;
    public static GameObject player;
    public static HealthManager health;
    public static BulletSpawner spawner;
    /// <summary>
    /// Start never clears these fields. Engine.Reset marks the old objects destroyed, though, and a
    /// destroyed Object compares equal to null, so after a fresh Start score == null holds again
    /// and Status reports the menu.
    /// </summary>
    public static ScoreManager score;
    public static Image heatBarFill;

    /// <summary>A fresh world in the Menu scene, after its first frame. A seed repeats a run.</summary>
    public static void Start(int? seed)
    {
        Engine.Reset();
        // With a seed, every draw from UnityEngine.Random repeats from run to run. The tests pass
        // 7 so their spawn patterns come out the same each time.
        if (seed.HasValue)
            UnityEngine.Random.InitState(seed.Value);
        // These flags are static, so they outlive Engine.Reset. Clearing them keeps one world's
        // zone state out of the next world.
        NearMissManager.bulletInZone = false;
        PointZone.bulletInZone = false;
        // The builders are added after Engine.Reset, which calls SceneManager.Reset. Whatever that
        // reset empties is filled again here.
        SceneManager.scenes["Menu"] = Menu;
        SceneManager.scenes["Game"] = Game;
        Menu();
        Frame();
    }

    public static void Frame() => Engine.Frame(FrameSeconds);

    public static void Wait(float seconds)
    {
        // The time is rounded to whole frames. For example, 1.9 s gives 114 frames and 0.05 s
        // gives 3. Anything under half a frame, or negative, runs no frame at all.
        for (int frames = (int)Math.Round(seconds / FrameSeconds); frames > 0; frames--)
            Frame();
    }

    /// <summary>Lets time pass until a bullet is in the near-miss zone, at most 10 s.</summary>
    public static void Near()
    {
        // The flag is checked before each frame. If a bullet is already in the zone, no frame
        // runs; otherwise time stops at the first frame that sets the flag.
        for (int frames = 600; frames > 0 && !NearMissManager.bulletInZone; frames--)
            Frame();
    }

    public static void Tap()
    {
        // Engine.Frame clears this flag at the end of the frame, so the press is seen by exactly
        // one frame's Updates.
        UnityEngine.InputSystem.Pointer.current.press.wasPressedThisFrame = true;
        Frame();
    }

    /// <summary>A hidden or locked button takes no click.</summary>
    public static void Click(Button button)
    {
        // The listeners run at once, between frames. Anything they create waits for the next Frame
        // for its Awake and Start.
        if (button != null && button.gameObject.activeSelf && button.interactable)
            button.onClick.Invoke();
    }

    public static string Status()
    {
        // This is also the path for a score destroyed by a reset, since a destroyed object equals
        // null.
        if (score == null)
            return $"time {Time.time:F2}: menu";
        // The multiplier appears in the status line only while its text object is active, which
        // Game sets false at the start.
        var multiplier = score.nearMissMultiplierText.gameObject.activeSelf ? " " + score.nearMissMultiplierText.text : "";
        // Once score is non-null, Game has set heatButton, heatBarFill, health and restartButton
        // as well, so they are read here without null checks.
        return $"time {Time.time:F2}: score {score.scoreText.text}{multiplier}, heat {score.heat}"
            + (heatButton.interactable ? " (heat button ready)" : "") + $", fill {heatBarFill.color}"
            + $", hitpoints {health.hitpoints}, bullets {GameObject.FindGameObjectsWithTag("Bullet").Length}"
            + (restartButton.gameObject.activeSelf ? ", restart shown" : "")
            + $", runs {InterstitialAdsManager.Instance.runCount}, time scale {Time.timeScale:0.##}";
    }

    static void Menu()
    {
        loadManager = new GameObject("LoadManager").AddComponent<LoadManager>();
        // LoadManager reads this private field as the scene to load, here the Game builder
        // registered by Start.
        Serialize(loadManager, "sceneName", "Game");
        playButton = new GameObject("PlayButton").AddComponent<Button>();
        // Play calls ActivateScene. The tests show the preloaded Game scene replacing the menu
        // only after this click.
        playButton.onClick.AddListener(loadManager.ActivateScene);
    }

    static void Game()
    {
        // Camera.main finds the camera by this tag. The z of -10 puts it in front of the plane at
        // z 0.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);

        player = new GameObject("Player");
        // The player, the near-miss zone and the point zone all stay at the origin with trigger
        // circles of radius 0.3, 1.5 and 3. The zones are therefore rings around the player.
        Circle(player, 0.3f, true);
        health = player.AddComponent<HealthManager>();
        var input = new GameObject("PlayerInput").AddComponent<PlayerInput>();
        var nearMiss = new GameObject("NearMissZone").AddComponent<NearMissManager>();
        Circle(nearMiss.gameObject, 1.5f, true);
        var pointZone = new GameObject("PointZone").AddComponent<PointZone>();
        Circle(pointZone.gameObject, 3f, true);
        // playerInput is a private field in both scripts, so it is set by reflection as the scene
        // file would set it.
        Serialize(nearMiss, "playerInput", input);
        Serialize(pointZone, "playerInput", input);

        score = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        score.playerInput = input;
        score.heatBar = new GameObject("HeatBar").AddComponent<Slider>();
        score.heatBar.maxValue = score.minHeatValue;
        // heatBarFill is the object; the static heatBarFill below is the Image on it, which
        // SliderColorManager colours and Status prints.
        score.heatBarFill = new GameObject("HeatBarFill");
        heatBarFill = score.heatBarFill.AddComponent<Image>();
        score.heatButton = heatButton = new GameObject("HeatButton").AddComponent<Button>();
        heatButton.onClick.AddListener(score.HeatButton);
        score.scoreText = new GameObject("ScoreText").AddComponent<TextMeshProUGUI>();
        score.scoreText.text = "00000000";
        score.nearMissMultiplierText = new GameObject("MultiplierText").AddComponent<TextMeshProUGUI>();
        score.nearMissMultiplierText.gameObject.SetActive(false);
        var colors = score.heatBar.gameObject.AddComponent<SliderColorManager>();
        colors.slider = score.heatBar;
        colors.fillImage = heatBarFill;
        // The fill runs from yellow at time 0 to red at time 1. Midway, Evaluate(0.5f) gives
        // RGBA(1, 0.5, 0, 1).
        colors.gradient = new Gradient
        {
            colorKeys = new[] { new GradientColorKey(new Color(1f, 1f, 0f), 0f), new GradientColorKey(new Color(1f, 0f, 0f), 1f) }
        };
        var scoreAnimation = score.scoreText.gameObject.AddComponent<Animator>();
        var heatButtonAnimation = heatButton.gameObject.AddComponent<Animator>();

        new GameObject("VFXManager").AddComponent<VFXManager>();
        new GameObject("AdsInitializer").AddComponent<AdsInitializer>();
        var ads = new GameObject("InterstitialAdsManager").AddComponent<InterstitialAdsManager>();

        // All four bullet prefabs share this effect prefab. The tests find its copies by the
        // ToDestroy tag.
        var nearMissEffect = Prefab("NearMissEffect", "ToDestroy");
        spawner = new GameObject("BulletSpawner").AddComponent<BulletSpawner>();
        spawner.bulletPrefabBurst = BulletPrefab("BurstBullet", nearMissEffect);
        spawner.bulletPrefabSpiral = BulletPrefab("SpiralBullet", nearMissEffect);
        spawner.bulletPrefabWave = BulletPrefab("WaveBullet", nearMissEffect);
        spawner.bulletPrefabChaosSpiral = BulletPrefab("ChaosSpiralBullet", nearMissEffect);
        spawner.target = player.transform;
        spawner.playerInput = input;
        spawner.scoreManager = score;
        spawner.scoreAnimation = scoreAnimation;
        spawner.HeatButtomAnimation = heatButtonAnimation;
        spawner.interstitialAdsManager = ads;
        spawner.healthManager = health;
        nearMiss.spawner = pointZone.spawner = spawner;

        restartButton = new GameObject("RestartButton").AddComponent<Button>();
        // The lambda captures this local rather than the static field, so the button reactivates
        // this build's player even after a later Game build replaces Scenes.player.
        var shownPlayer = player;
        // Listeners run in the order added: RestartGame first, then the player is shown again.
        restartButton.onClick.AddListener(spawner.RestartGame);
        restartButton.onClick.AddListener(() => shownPlayer.SetActive(true));
        spawner.restartButton = restartButton.gameObject;

        health.spawner = spawner;
        health.deathEffectPrefab = Prefab("DeathEffect", "ToDestroy");
        health.player = player;
        health.scoreAnimation = scoreAnimation;
        health.heatButtonAnimator = heatButtonAnimation;
        health.restartButton = restartButton.gameObject;
    }

    /// <summary>An asset: outside the scene, only copied by Instantiate.</summary>
    static GameObject Prefab(string name, string tag)
    {
        var prefab = new GameObject(name) { tag = tag };
        // An object outside Engine.objects gets no messages, no physics and no tag search, so only
        // its Instantiate copies, which register themselves, take part in play.
        Engine.objects.Remove(prefab);
        return prefab;
    }

    static GameObject BulletPrefab(string name, GameObject nearMissEffect)
    {
        var prefab = Prefab(name, "Bullet");
        prefab.AddComponent<Bullet>().nearMissEffectPrefab = nearMissEffect;
        // Bullets are solid, radius 0.2. Two overlapping bullets get OnCollisionEnter2D, and a
        // bullet meeting a zone or the player gets the trigger messages.
        Circle(prefab, 0.2f, false);
        return prefab;
    }

    static void Circle(GameObject owner, float radius, bool isTrigger)
    {
        var circle = owner.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = isTrigger;
    }

    // A private [SerializeField], set as Unity's serializer sets it from the scene file.
    static void Serialize(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
}

public static class Program
{
    const string Commands = "commands: wait S | near | tap | play | heat | restart";

    public static void Main(string[] args)
    {
        // The optional first argument is the seed, and int.Parse throws if it is not a whole
        // number.
        Scenes.Start(args.Length > 0 ? int.Parse(args[0]) : null);
        Console.WriteLine(Scenes.Status());
        string line;
        // The loop ends at end of input, when ReadLine gives null.
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                // The guard only accepts wait with exactly one number. InvariantCulture makes
                // "0.5" parse the same in every locale; anything else falls to the default case.
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    Scenes.Wait(seconds);
                    break;
                case "near": Scenes.Near(); break;
                case "tap": Scenes.Tap(); break;
                case "play": Scenes.Click(Scenes.playButton); break;
                case "heat": Scenes.Click(Scenes.heatButton); break;
                case "restart": Scenes.Click(Scenes.restartButton); break;
                default:
                    Console.WriteLine(Commands);
                    // continue skips the status line, so an empty or unknown line prints only the
                    // command list.
                    continue;
            }
            Console.WriteLine(Scenes.Status());
        }
    }
}
