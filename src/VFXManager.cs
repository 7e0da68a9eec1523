using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Singleton for screen shake, slow motion and text shake. Durations run in real time, so slow
/// motion does not stretch them.
/// </summary>
public class VFXManager : MonoBehaviour
{
    public static VFXManager Instance;

    // One entry per running shake, and where each shaken transform stood before its first shake.
    private readonly List<Transform> shaking = new List<Transform>();
    private readonly Dictionary<Transform, Vector3> restPositions = new Dictionary<Transform, Vector3>();
    private int slowMoCalls;

    void Awake()
    {
        Instance = this;
    }

    public void ScreenShake(float magnitude, float duration)
    {
        StartCoroutine(Shake(Camera.main.transform, magnitude, duration));
    }

    public void SlowMo(float timeScale, float duration)
    {
        StartCoroutine(SlowMotion(timeScale, duration));
    }

    public void TextShake(TextMeshProUGUI text, float strength, float duration)
    {
        StartCoroutine(Shake(text.transform, strength, duration));
    }

    IEnumerator Shake(Transform target, float strength, float duration)
    {
        // A shake that starts during another keeps the first one's rest position.
        if (!shaking.Contains(target))
            restPositions[target] = target.position;
        shaking.Add(target);
        Vector3 rest = restPositions[target];

        for (float elapsed = 0f; elapsed < duration; elapsed += Time.unscaledDeltaTime)
        {
            target.position = rest + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0f);
            yield return null;
        }

        shaking.Remove(target);
        if (!shaking.Contains(target))
            target.position = rest;
    }

    IEnumerator SlowMotion(float timeScale, float duration)
    {
        // Only the latest call puts the time scale back, so an earlier one cannot cut it short.
        int call = ++slowMoCalls;
        Time.timeScale = timeScale;
        for (float elapsed = 0f; elapsed < duration; elapsed += Time.unscaledDeltaTime)
            yield return null;
        if (call == slowMoCalls)
            Time.timeScale = 1f;
    }
}
