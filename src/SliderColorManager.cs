/*
 * Colours the slider's fill from gradient at the slider's normalized value, once at Start and
 * again on every value change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderColorManager : MonoBehaviour
{
    public Slider slider;
    public Image fillImage;
    public Gradient gradient;

    void Start()
    {
        UpdateColor();

        // Update color when slider value changes
        slider.onValueChanged.AddListener(value =>
        {
            UpdateColor();
        });
    }

    void UpdateColor()
    {
        // normalizedValue maps the slider's min–max range onto 0..1 for the gradient.
        fillImage.color = gradient.Evaluate(slider.normalizedValue);
    }
}
