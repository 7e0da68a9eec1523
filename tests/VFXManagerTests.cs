// VFXManager's rules, on the engine stand-in's frame loop in a world of its own.
using NUnit.Framework;
using TMPro;
using UnityEngine;

public class VFXManagerTests
{
    VFXManager vfx;
    /// <summary>
    /// Both fields are rebuilt by FreshWorld before every test, so no test sees another's manager
    /// or camera.
    /// </summary>
    Transform camera;

    [SetUp]
    public void FreshWorld()
    {
        Engine.Reset();
        // The camera is placed off the origin so that a shake ending at zero, or anywhere but its
        // start, fails the equality check.
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.AddComponent<Camera>();
        camera = cameraObject.transform;
        camera.position = new Vector3(1f, 2f, -10f);
        vfx = new GameObject("VFXManager").AddComponent<VFXManager>();
        Scenes.Frame();
    }

    [Test]
    public void ScreenShakeStaysWithinItsMagnitudeThenPutsTheCameraBack()
    {
        var start = camera.position;
        vfx.ScreenShake(0.5f, 1f);
        float farthest = 0f;
        for (int frame = 0; frame < 50; frame++)
        {
            Scenes.Frame();
            // Only the x and y offsets are measured, taking the larger of the two.
            farthest = Mathf.Max(farthest, Mathf.Max(System.Math.Abs(camera.position.x - start.x), System.Math.Abs(camera.position.y - start.y)));
        }
        // Positive proves the camera moved at all; the upper bound is the shake magnitude.
        Assert.That(farthest, Is.Positive.And.LessThanOrEqualTo(0.5f));
        Scenes.Wait(0.2f);
        Assert.That(camera.position, Is.EqualTo(start));
    }

    [Test]
    public void SlowMoHoldsItsScaleForItsRealDurationAndTheLatestCallWins()
    {
        vfx.SlowMo(0.2f, 1f);
        Scenes.Wait(0.5f);
        Assert.That(Time.timeScale, Is.EqualTo(0.2f));

        // This call comes 0.5 s into the first one's 1 s.
        vfx.SlowMo(0.5f, 1f);
        // At 1.4 s the first call would have ended, so the scale still being 0.5 shows the second
        // call replaced it.
        Scenes.Wait(0.9f);
        Assert.That(Time.timeScale, Is.EqualTo(0.5f));
        // At 1.6 s, 1.1 s after the latest call, the scale is back to 1.
        Scenes.Wait(0.2f);
        Assert.That(Time.timeScale, Is.EqualTo(1f));
    }

    [Test]
    public void OverlappingTextShakesEndInRealTimeWhereTheTextStarted()
    {
        var text = new GameObject("ScoreText").AddComponent<TextMeshProUGUI>();
        text.transform.position = new Vector3(3f, 4f, 0f);
        var start = text.transform.position;
        // With time at 0.1 scale, 0.85 s of waiting is only 0.085 s of scaled time, so the shakes
        // can only end by real time.
        vfx.SlowMo(0.1f, 5f);
        vfx.TextShake(text, 30f, 0.5f);
        Scenes.Wait(0.25f);
        // This second shake starts while the text is already displaced, and it runs until 0.75 s.
        vfx.TextShake(text, 20f, 0.5f);
        Scenes.Wait(0.4f);
        Assert.That(text.transform.position, Is.Not.EqualTo(start));
        Scenes.Wait(0.2f);
        // The text returns to where it was before the first shake, not to where the second shake
        // found it.
        Assert.That(text.transform.position, Is.EqualTo(start));
    }
}
