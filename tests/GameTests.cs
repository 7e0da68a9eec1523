// One test a job of the game, played through the scenes that the start builds, then the rules that
// the jobs rest on.
using System.IO;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Each test starts from a fresh world seeded with 7, catches console output to check the scripts'
/// log lines, and steps frames through Scenes instead of real time. Helpers load and start the Game
/// scene, play until the player dies, force the restart button visible, and fire single bullets
/// from the spawner's own prefab. With these, a test can stop the spawner's patterns and place
/// exact shots. Timings count 60 frames a second.
/// </summary>
public class GameTests
{
    StringWriter log;

    [SetUp]
    public void FreshWorld()
    {
        log = new StringWriter();
        System.Console.SetOut(log);
        Scenes.Start(7);
    }

    static GameObject[] Bullets => GameObject.FindGameObjectsWithTag("Bullet");

    static void LoadGame()
    {
        Scenes.Click(Scenes.playButton);
        // The switch happens during a frame's SceneManager.Step. That is after the Awake and Start
        // pass, so the new scene's scripts are still asleep when this loop ends.
        while (Scenes.score == null)
            Scenes.Frame();
    }

    static void StartGame()
    {
        LoadGame();
        // This extra frame runs Awake and Start of the Game scene's scripts.
        Scenes.Frame();
    }

    static void PlayUntilDeath()
    {
        StartGame();
        // The loop stops when the player is hidden on death, or after 3600 frames, one minute.
        for (int frames = 0; frames < 3600 && Scenes.player.activeSelf; frames++)
            Scenes.Frame();
    }

    static void Restart()
    {
        // Click ignores a hidden button, so it is shown first even while the player is alive.
        Scenes.restartButton.gameObject.SetActive(true);
        Scenes.Click(Scenes.restartButton);
    }

    // A bullet of the scene's own prefab, fired by the test instead of a pattern and handed to
    // PlayerInput as BulletSpawner.Spawn does.
    static Bullet Fire(float x, float y)
    {
        var bullet = Object.Instantiate(Scenes.spawner.bulletPrefabWave, new Vector3(x, y, 0f), Quaternion.identity).GetComponent<Bullet>();
        // With a target of (0, y), the bullet flies straight along x at its own height.
        bullet.Init(new Vector3(0f, y, 0f));
        Scenes.score.playerInput.bullets.Add(bullet.gameObject);
        return bullet;
    }

    [Test]
    public void TheMenuPreloadsTheGameAndShowsItOnlyAfterPlay()
    {
        // A second in the menu lets the preload reach its 90% log line and wait for activation.
        Scenes.Wait(1f);
        Assert.That(log.ToString(), Does.Contain("Loading: 90%").And.Contain("Scene ready to activate"));
        Assert.That(Scenes.score == null && Scenes.loadManager != null, Is.True);

        Scenes.Click(Scenes.playButton);
        Scenes.Frame();
        Assert.That(Scenes.score != null && Scenes.loadManager == null, Is.True);
    }

    [Test]
    public void StartingTheGameInitializesAdsAndLoadsAnInterstitial()
    {
        StartGame();
        Assert.That(Advertisement.isInitialized, Is.True);
        Assert.That(log.ToString(), Does.Contain("Ads Initialized").And.Contain("Interstitial Loaded").And.Not.Contain("Load Failed"));
    }

    [Test]
    public void AfterTheGraceBulletsAreSpawnedAndFlyAtThePlayer()
    {
        StartGame();
        // Up to 1.9 s after start no bullet exists; by 2.2 s at least one has spawned.
        Scenes.Wait(1.9f);
        Assert.That(Bullets, Is.Empty);

        Scenes.Wait(0.3f);
        var bullet = Bullets.First().transform;
        float distance = bullet.position.magnitude;
        Scenes.Frame();
        Assert.That(bullet.position.magnitude, Is.LessThan(distance));
    }

    [Test]
    public void ABulletFliesPastItsTargetExpiresIntoItsEffectAndOnlyAReversedOneDestroysWhatItMeets()
    {
        StartGame();
        // Stopping the spawner's coroutines leaves only the bullets this test fires.
        Scenes.spawner.StopAllCoroutines();
        var bullet = Fire(-1f, 5f);
        Scenes.Wait(1f);
        // It passes x 0 and keeps going. At y 5 it stays outside both zones, whose reach with its
        // radius is 1.7 and 3.2.
        Assert.That(bullet.transform.position.x, Is.EqualTo(9f).Within(0.2f));
        Assert.That(bullet.transform.position.y, Is.EqualTo(5f));

        Scenes.Wait(9.5f);
        Assert.That(bullet == null, Is.True);
        // From x -1, an effect near x 99 puts the expiry about 10 s after firing at the speed the
        // previous check shows.
        Assert.That(GameObject.FindGameObjectsWithTag("ToDestroy").Single().transform.position.x, Is.EqualTo(99f).Within(0.5f));

        var reversed = Fire(-2f, 6f);
        // Marking one bullet reversed means the head-on pair at y 6 destroy each other. The
        // unmarked pair at y -6 pass through unharmed.
        reversed.bulletState = BulletStates.reversed;
        var hit = Fire(2f, 6f);
        var passing = Fire(-2f, -6f);
        var passed = Fire(2f, -6f);
        Scenes.Wait(0.5f);
        Assert.That(reversed == null && hit == null, Is.True);
        Assert.That(passing != null && passed != null, Is.True);
    }

    [Test]
    public void ATapDeflectsABulletInTheNearMissZoneAndRaisesTheMultiplierATapWithNoneResetsIt()
    {
        StartGame();
        Scenes.spawner.StopAllCoroutines();
        // At y 1 the bullet comes within 1.7 of the player, the zone radius plus its own. About
        // half a second in, near x -1, it is inside.
        var bullet = Fire(-6f, 1f);
        Scenes.Wait(0.5f);
        Assert.That(bullet.bulletState, Is.EqualTo(BulletStates.inNearMissZone));

        float x = bullet.transform.position.x;
        Scenes.Tap();
        Assert.That(bullet.bulletState, Is.EqualTo(BulletStates.markForDeletion));
        Assert.That(bullet.transform.position.x, Is.LessThan(x));
        Assert.That(Scenes.score.nearMissMultiplierText.text, Is.EqualTo("x1"));

        Scenes.Wait(1f);
        // A second later no bullet is in the zone, so this tap resets the multiplier and hides its
        // text.
        Scenes.Tap();
        Assert.That(Scenes.score.nearMissMultiplier, Is.Zero);
        Assert.That(Scenes.score.nearMissMultiplierText.gameObject.activeSelf, Is.False);
    }

    [Test]
    public void ZoneExitsScorePointsAndADeflectedNearMissAddsScoreTimesTheMultiplierAndHeat()
    {
        StartGame();
        Scenes.spawner.StopAllCoroutines();
        // At y 2.5 it crosses only the point zone (reach 3.2). Leaving it scores one point.
        Fire(-6f, 2.5f);
        Scenes.Wait(1.2f);
        Assert.That(Scenes.score.scoreText.text, Is.EqualTo("00000001"));

        Fire(-6f, 1f);
        Scenes.score.nearMissMultiplier = 1;
        Scenes.Wait(0.5f);
        Scenes.Tap();
        Scenes.Wait(0.5f);
        // It leaves both zones about 1.8 from the player: 2 times the multiplier 2, heat 2 * 1.2,
        // then 2 plain points.
        Assert.That(Scenes.score.heat, Is.EqualTo(2));
        Assert.That(Scenes.score.scoreText.text, Is.EqualTo("00000007"));
    }

    [Test]
    public void TheHeatButtonUnlocksAt200AndItsClickTradesTheHeatForPointsAndClearsTheBullets()
    {
        StartGame();
        Scenes.Wait(2.5f);
        Scenes.spawner.StopAllCoroutines();
        var score = Scenes.score;
        // Below 200 the button stays locked and Click does nothing, so the heat keeps its value.
        score.AddHeat(166);
        Scenes.Click(Scenes.heatButton);
        Assert.That(score.heat, Is.EqualTo(199));

        score.AddHeat(1);
        // 200 fills the bar, and the gradient's end gives pure red.
        Assert.That(Scenes.heatBarFill.color, Is.EqualTo(new Color(1f, 0f, 0f)));
        Assert.That(Bullets, Is.Not.Empty);
        int points = score.totalScore;
        Scenes.Click(Scenes.heatButton);
        Assert.That(score.totalScore, Is.EqualTo(points + 200));
        Assert.That(score.heat, Is.Zero);
        Assert.That(Scenes.heatButton.interactable, Is.False);
        Assert.That(Scenes.heatBarFill.color, Is.EqualTo(new Color(1f, 1f, 0f)));
        Scenes.Frame();
        // Destroy only queues, so the bullets vanish at the next frame's sweep.
        Assert.That(Bullets, Is.Empty);
    }

    [Test]
    public void EnoughHitsEndTheRun()
    {
        PlayUntilDeath();
        Assert.That(Scenes.health.hitpoints, Is.Zero);
        Assert.That(Scenes.player.activeSelf, Is.False);
        Assert.That(Scenes.restartButton.gameObject.activeSelf, Is.True);
        Scenes.Wait(5f);
        Assert.That(Bullets, Is.Empty);
    }

    [Test]
    public void RestartResetsTheRunAndStartsANewPatternLoop()
    {
        PlayUntilDeath();
        // A minute after death lets effects tagged ToDestroy pile up. The added heat makes sure
        // the score is above zero.
        Scenes.Wait(60f);
        Scenes.score.AddHeat(50);
        Assert.That(Scenes.score.totalScore, Is.Positive);
        Assert.That(GameObject.FindGameObjectsWithTag("ToDestroy"), Is.Not.Empty);

        Scenes.Click(Scenes.restartButton);
        Scenes.Frame();
        Assert.That(Scenes.player.activeSelf, Is.True);
        Assert.That(Scenes.health.hitpoints, Is.EqualTo(5));
        Assert.That(Scenes.score.scoreText.text, Is.EqualTo("00000000"));
        Assert.That(Scenes.score.totalScore + Scenes.score.heat, Is.Zero);
        Assert.That(Scenes.score.GetDifficultyModifier(), Is.EqualTo(0.25f));
        Assert.That(GameObject.FindGameObjectsWithTag("ToDestroy"), Is.Empty);
        Scenes.Wait(2.5f);
        Assert.That(Bullets, Is.Not.Empty);
    }

    [Test]
    public void EveryThirdRestartShowsAnInterstitialAndLoadsTheNext()
    {
        StartGame();
        Restart();
        Restart();
        Assert.That(log.ToString(), Does.Not.Contain("Interstitial Closed"));

        Restart();
        // The third restart shows the ad and resets the count. The two Loaded lines are the first
        // load and the reload after closing.
        Assert.That(InterstitialAdsManager.Instance.runCount, Is.Zero);
        Assert.That(log.ToString(), Does.Contain("Interstitial Closed"));
        Assert.That(log.ToString().Split('\n').Count(line => line == "Interstitial Loaded"), Is.EqualTo(2));
    }

    [Test]
    public void WithAdsNotInitializedTheThirdRestartLogsAdNotReady()
    {
        LoadGame();
        // LoadGame stops before the new scene's first Awake and Start pass. Deactivating the
        // AdsInitializer now keeps it out of Live(), so ads are never initialized.
        Object.FindObjectsByType<AdsInitializer>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).Single().gameObject.SetActive(false);
        Scenes.Frame();
        Restart();
        Restart();
        Restart();
        Assert.That(log.ToString(), Does.Contain("Ad not ready").And.Not.Contain("Interstitial Closed"));
    }

    [Test]
    public void DifficultyHasAFloorOfAQuarterGrowsWithTimeAndStaysAtMostOne()
    {
        StartGame();
        var score = Scenes.score;
        Assert.That(score.GetDifficultyModifier(), Is.EqualTo(0.25f));
        score.nearMissMultiplier = 100;
        Assert.That(score.GetDifficultyModifier(), Is.EqualTo(1f));
        score.nearMissMultiplier = 0;
        Time.time += 60f;
        // A minute with no multiplier is expected to give 1 − e^−2, about 0.8647.
        Assert.That(score.GetDifficultyModifier(), Is.EqualTo(1f - Mathf.Exp(-2f)).Within(1e-5f));
    }

    [Test]
    public void ANearMissScoresByItsExitDistanceAndAddsOneFifthMoreHeat()
    {
        StartGame();
        Scenes.spawner.StopAllCoroutines();
        // With the point zone off, only the near-miss exit scores.
        Object.FindObjectsByType<PointZone>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).Single().gameObject.SetActive(false);
        var score = Scenes.score;
        score.nearMissMultiplier = 1;
        foreach (var (distance, points, heat) in new[] { (0f, 10, 12), (1f, 6, 7), (2f, 1, 1) })
        {
            int pointsBefore = score.totalScore, heatBefore = score.heat;
            // Never given a direction, it stays put; its radius reaches the zone from 2 away.
            var bullet = Object.Instantiate(Scenes.spawner.bulletPrefabWave, new Vector3(distance, 0f, 0f), Quaternion.identity);
            bullet.GetComponent<CircleCollider2D>().radius = 1f;
            Scenes.Frame();
            // Once marked for deletion, it counts as deflected. Destroy removes it at this frame's
            // end, and the next frame's physics sends the zone's OnTriggerExit2D.
            bullet.GetComponent<Bullet>().bulletState = BulletStates.markForDeletion;
            Object.Destroy(bullet);
            // 0.05 s rounds to 3 frames, enough for the exit to be scored.
            Scenes.Wait(0.05f);
            Assert.That(score.totalScore - pointsBefore, Is.EqualTo(points), $"exit at {distance}");
            Assert.That(score.heat - heatBefore, Is.EqualTo(heat), $"exit at {distance}");
        }
    }
}
