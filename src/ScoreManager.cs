/*
 * A singleton holding score, heat and the near-miss multiplier, plus the UI text, slider and heat
 * button they drive. The zones call AddNormalPoint, AddNearMiss and AddHeat, and PlayerInput
 * reports each press through NearMissMultiplierManager. Once heat reaches minHeatValue, the heat
 * button spends it for 200 points and clears tracked bullets. BulletSpawner polls
 * GetDifficultyModifier every frame and resets the public fields on restart.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public int totalScore = 0;
    public int heat = 0;

    public static ScoreManager Instance;

    public int minHeatValue = 200;
    public Slider heatBar;
    public PlayerInput playerInput;

    public float interactionWindow = 3f;

    public Button heatButton;
    public GameObject heatBarFill;

    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI nearMissMultiplierText;
    public int nearMissMultiplier;
    [HideInInspector] public float noInteractionTimer;


    [HideInInspector] public bool hadHeatUsage;
    [HideInInspector] public float runStartTime;
    /// <summary>
    /// Feeds AddHeat's multiplier and the difficulty. At its default 0, heat gains are multiplied
    /// by 1.2 and add nothing to difficulty.
    /// </summary>
    float heatPressure;

   

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);

        runStartTime = Time.time;
        heatButton.interactable = false;
        if (heatBarFill != null)
            heatBarFill.SetActive(false);
    }

    void Update()
    {
        noInteractionTimer += Time.deltaTime;
    }

    public void SyncTextScore(bool shake)
    {
        if (scoreText == null)
            return;

        // D8 zero-pads to eight digits, so 1234 shows as 00001234.
        scoreText.text = totalScore.ToString("D8"); // 8-digit string
        if (shake == true)
            VFXManager.Instance.TextShake(scoreText, 30f, 0.2f);
    }

    public void SyncTextMultiplier(float shakeRatio)
    {
        if (nearMissMultiplierText == null)
            return;
        nearMissMultiplierText.text = "x" + nearMissMultiplier.ToString();
        // Shake grows logarithmically with the multiplier: 9 gives log10(10) = 1, so strength 36.
        float strength = 30f + Mathf.Log10(shakeRatio + 1f) * 6f;

        VFXManager.Instance.TextShake(nearMissMultiplierText, strength, 0.2f);

    }
    public void AddNearMiss(int nearMissScore)
    {
        // Near misses are multiplied, and normal points are not. A multiplier of 0 adds nothing; 6
        // points at ×3 adds 18.
        totalScore += nearMissScore * nearMissMultiplier;
        SyncTextScore(true);

        noInteractionTimer = 0f;
    }

    public void AddNormalPoint(int normalPoint)
    {
        totalScore += normalPoint;
        SyncTextScore(false);
        noInteractionTimer = 0f;
    }

    public void AddHeat(int addedHeat)
    {
        // assistance
        float heatMultiplier = Mathf.Lerp(1.2f, 0.7f, heatPressure);
        // At heatPressure 0, adding 10 heat gives 12.
        heat += Mathf.RoundToInt(addedHeat * heatMultiplier);

        if (heatBar != null)
            heatBar.value = heat;
        if (heatBarFill != null)
            heatBarFill.SetActive(true);

        // The button is enabled only here, and heat keeps adding up past the threshold.
        if (heat >= minHeatValue)
            heatButton.interactable = true;
    }

    public void HeatButton()
    {
        totalScore += 200;
        SyncTextScore(true);

        heat = 0;
        if (heatBar != null)
            heatBar.value = 0;
        heatButton.interactable = false;
        if (heatBarFill != null)
            heatBarFill.SetActive(false);

        hadHeatUsage = true;
        noInteractionTimer = 0f;

        VFXManager.Instance.SlowMo(0.7f, 1f);
        VFXManager.Instance.ScreenShake(0.25f, 0.4f);
        VFXManager.Instance.TextShake(scoreText, 0.3f, 0.3f);

        //Creăm o copie a listei ca să nu corupem iterarea (e o bună practică)
        var bullets = new System.Collections.Generic.List<GameObject>(playerInput.bullets);
        // The shared list is emptied first, then the copied references are destroyed.
        playerInput.bullets.Clear();
        for (int i = 0;i < bullets.Count; i++)
        {
            if (bullets[i] != null)
                Destroy(bullets[i]);
        }
        
    }
    public void NearMissMultiplierManager(bool isNearMiss)
    {
        // Consecutive near-miss presses raise the count. Any other press resets it to 0 and hides
        // the text.
        if (isNearMiss) 
            nearMissMultiplier ++;
        else
            nearMissMultiplier = 0;
        if (nearMissMultiplierText != null)
        {
            nearMissMultiplierText.gameObject.SetActive(nearMissMultiplier >= 1);
            SyncTextMultiplier(nearMissMultiplier);

        }   
    }
    /// <summary>
    /// The time term counts from runStartTime, which a scene load and a restart set, so each run
    /// ramps from zero.
    /// </summary>
    public float GetDifficultyModifier()
    {
        // constant time pressure
        float time01 = Mathf.Clamp01(1f - Mathf.Exp(-(Time.time - runStartTime) / 30f));

        // heat feels bad — keep small
        float heat01 = heatPressure * 0.10f;

        // fast NearMiss → harder
        float skillPressure = 0.25f + nearMissMultiplier * 0.03f;

        // The time term is 1 - e^(-t/30): about 0.63 at 30 s and 0.86 at 60 s. skillPressure keeps
        // difficulty at 0.25 or more and reaches 1 at a multiplier of 25.
        return Mathf.Clamp01(Mathf.Max(time01 + heat01, skillPressure));
    }

}
