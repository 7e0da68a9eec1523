/*
 * Runs the attack: a coroutine loop picks one of four patterns at random, and each pattern spawns
 * bullets aimed at target over time. Counts and delays scale with a difficulty value read from
 * ScoreManager every frame. Each spawned bullet is added to Bullets, and that same list is handed
 * to PlayerInput. HealthManager ends a run by setting gameEnded and stopping these coroutines.
 * RestartGame clears tagged objects, reports the run end to the ad manager, resets health and
 * score fields, then starts the loop again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletSpawner : MonoBehaviour
{
    public GameObject bulletPrefabBurst;
    public GameObject bulletPrefabSpiral;
    public GameObject bulletPrefabWave;
    public GameObject bulletPrefabChaosSpiral;

    public Transform target;
    public PlayerInput playerInput;

    public ScoreManager scoreManager;

    /// <summary>
    /// Refreshed every frame from GetDifficultyModifier, which clamps it to 0..1, so the Lerp and
    /// Scale results stay within their ranges.
    /// </summary>
    private float difficulty;
    /// <summary>
    /// HealthManager sets this at death. PatternLoop checks it only between patterns.
    /// </summary>
    public bool gameEnded = false;

    public Animator scoreAnimation;
    public Animator HeatButtomAnimation;

    public GameObject restartButton;

    public InterstitialAdsManager interstitialAdsManager;

    public HealthManager healthManager;


    // BULLETS
    public List<GameObject> Bullets = new List<GameObject>();


    [Header("Base Settings")]
    public float spawnOffset = 2f;
    public int edgeSidesCount = 4;
    public float screenDepthZ = 10f;

    [Header("Patterns")]
    public float spreadAngle = 20f;
    public int burstBulletCount = 6;
    public int spiralGunCount = 12;
    public float spiralRadius = 6f;
    public int waveBulletCount = 12;

    [Header("Delays")]
    public float burstDelay = 0.22f;
    public float spiralDelay = 0.12f;
    public float waveDelay = 0.15f;
    public float betweenPatternsDelay = 1.2f;
    void Start()
    {
        restartButton.SetActive(false);
        StartCoroutine(PatternLoop());
        
    }

    void Update()
    {
        difficulty = scoreManager.GetDifficultyModifier();

    }

    float FireRate()
    {
        // This multiplies every delay: 1 at difficulty 0 and 0.35 at 1. At 0.5 it is 0.675, so
        // waits shrink to about two thirds.
        return Mathf.Lerp(1f, 0.35f, difficulty);
    }

    int Scale(int baseValue, int extra)
    {
        // Adds up to extra to the base as difficulty rises. For example, Scale(6, 6) at difficulty
        // 0.5 gives 6 + 3 = 9.
        return baseValue + Mathf.RoundToInt(extra * difficulty);
    }

    public void RestartGame()
    {
        restartButton.SetActive(false);

        // Only active objects are returned, and of those only ones tagged ToDestroy are removed.
        GameObject[] toDestroyList = FindObjectsByType<GameObject>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);

        foreach (GameObject obj in toDestroyList)
        {
            if (obj.CompareTag("ToDestroy"))
            {
                Destroy(obj);
            }
        }

        // Counts this run toward the interstitial frequency, which may show an ad.
        interstitialAdsManager.OnRunEnded();

        healthManager.hitpoints = healthManager.MaxHealth;

        ScoreManager.Instance.heatBar.gameObject.SetActive(true);
        ScoreManager.Instance.heatButton.gameObject.SetActive(true);
        ScoreManager.Instance.totalScore = 0;
        ScoreManager.Instance.scoreText.text = "00000000";
        ScoreManager.Instance.heat = 0;
        ScoreManager.Instance.heatBar.value = 0f;
        // Resetting this restarts the time ramp in GetDifficultyModifier.
        ScoreManager.Instance.runStartTime = Time.time;
        gameEnded = false;
        scoreAnimation.Play("Idle");
        HeatButtomAnimation.Play("Idle");


        // gameEnded must already be false here, or the loop exits right after its opening wait.
        StartCoroutine(PatternLoop());
    }

    // LOOP

    IEnumerator PatternLoop()
    {
        // Gives a two-second pause before the first pattern, on first start and after each
        // restart.
        yield return new WaitForSeconds(2f);

        while (!gameEnded)
        {
            // The integer Range excludes its upper bound, so cases 0 to 3 are equally likely.
            switch (Random.Range(0, 4))
            {
                case 0: yield return Burst(); break;
                case 1: yield return Spiral(); break;
                case 2: yield return Wave(); break;
                case 3: yield return ChaosSpiral(); break;

            }

            // Yielding the pattern's IEnumerator runs it to completion before this pause begins.
            yield return new WaitForSeconds(betweenPatternsDelay * FireRate());
        }
    }

    // PATTERNS

    IEnumerator Burst()
    {
        Vector3 pos = SpawnPos();
        Vector3 dir = (target.position - pos).normalized;

        int count = Scale(burstBulletCount, 6);

        for (int i = 0; i < count; i++)
        {
            // Every bullet leaves the same edge point, each turned by a random angle within
            // ±spreadAngle of the aim line.
            float angle = Random.Range(-spreadAngle, spreadAngle);
            Spawn(pos, Quaternion.Euler(0, 0, angle) * dir, bulletPrefabBurst);
            yield return new WaitForSeconds(burstDelay * FireRate());
        }
    }

    IEnumerator Spiral()
    {
        int guns = Scale(spiralGunCount, 10);
        // Guns are spaced evenly around the target. For example, 12 guns gives a 30° step.
        float step = 360f / guns;

        for (int i = 0; i < guns; i++)
        {
            float rad = i * step * Mathf.Deg2Rad;
            // The ring is centred on the target's position at each spawn, so it follows a moving
            // target.
            Vector3 pos = target.position + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * spiralRadius;
            Vector3 dir = (target.position - pos).normalized;

            Spawn(pos, dir, bulletPrefabSpiral);
            yield return new WaitForSeconds(spiralDelay * FireRate());
        }
    }

    IEnumerator ChaosSpiral()
    {
        int guns = Scale(spiralGunCount, 10);

        // 1. Real randomness (shuffle)
        List<float> angles = new List<float>();
        // Each angle is drawn at random here, so the ring is not evenly spaced.
        for (int i = 0; i < guns; i++)
            angles.Add(Random.Range(0f, 360f));

        // Shuffle the angles
        for (int i = 0; i < angles.Count; i++)
        {
            // The upper bound is exclusive, so the swap index runs from i to Count-1, giving a
            // Fisher–Yates shuffle.
            int swap = Random.Range(i, angles.Count);
            (angles[i], angles[swap]) = (angles[swap], angles[i]);
        }

        // 2. Spawn
        for (int i = 0; i < guns; i++)
        {
            float rad = angles[i] * Mathf.Deg2Rad;

            Vector3 pos = target.position + new Vector3(
                Mathf.Cos(rad),
                Mathf.Sin(rad),
                0) * spiralRadius;

            Vector3 dir = (target.position - pos).normalized;

            Spawn(pos, dir, bulletPrefabChaosSpiral);

            yield return new WaitForSeconds(spiralDelay * FireRate());
        }
    }


    IEnumerator Wave()
    {
        Vector3 pos = SpawnPos();
        Vector3 dir = (target.position - pos).normalized;

        int count = Scale(waveBulletCount, 8);

        for (int i = 0; i < count; i++)
        {
            // The angle sweeps as a sine of the index. At difficulty 0 every angle is 0, giving a
            // straight line. At difficulty 1 with i = 3, sin(1.5) ≈ 0.997, which gives about 20°
            // when spreadAngle is 20.
            float angle = Mathf.Sin(i * 0.5f * difficulty) * spreadAngle;
            Spawn(pos, Quaternion.Euler(0, 0, angle) * dir, bulletPrefabWave);
            yield return new WaitForSeconds(waveDelay * FireRate());
        }
    }

    // UTILS

    void Spawn(Vector3 pos, Vector3 dir, GameObject bullet_object)
    {
        GameObject b = Instantiate(bullet_object, pos, Quaternion.identity);
        // Init gets a point one unit along dir, so the bullet travels along dir.
        b.GetComponent<Bullet>().Init(pos + dir);
        // Tam e înregistrat
        Bullets.Add(b);
        // Assigning the reference shares a single list with PlayerInput, so removals made there
        // also change Bullets.
        playerInput.bullets = Bullets;

    }

    Vector3 SpawnPos()
    {
        Camera cam = Camera.main;
        // Side runs from 0 to edgeSidesCount-1. A value above 3 matches no case and leaves p at
        // the origin.
        int side = Random.Range(0, edgeSidesCount);
        Vector3 p = Vector3.zero;

        switch (side)
        {
            // Viewport coordinates run from 0 to 1 at screenDepthZ from the camera. The point is
            // then pushed spawnOffset past the edge so bullets start off-screen.
            case 0: p = cam.ViewportToWorldPoint(new Vector3(0, Random.value, screenDepthZ)); p.x -= spawnOffset; break;
            case 1: p = cam.ViewportToWorldPoint(new Vector3(1, Random.value, screenDepthZ)); p.x += spawnOffset; break;
            case 2: p = cam.ViewportToWorldPoint(new Vector3(Random.value, 1, screenDepthZ)); p.y += spawnOffset; break;
            case 3: p = cam.ViewportToWorldPoint(new Vector3(Random.value, 0, screenDepthZ)); p.y -= spawnOffset; break;
        }

        // Flattens the point onto the z = 0 gameplay plane.
        p.z = 0;
        return p;
    }
}
