// Stand-in for Unity's UI (UnityEngine.UI): the slider, button and image that the game's scripts
// use, with no drawing. A click is the host's call of onClick.Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>Clamped to minValue..maxValue; a change calls the listeners.</summary>
        public float value
        {
            get => current;
            set
            {
                float clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public float normalizedValue => maxValue == minValue ? 0f : (current - minValue) / (maxValue - minValue);

        public class SliderEvent
        {
            readonly List<Action<float>> listeners = new List<Action<float>>();
            public void AddListener(Action<float> call) => listeners.Add(call);
            public void Invoke(float value) => listeners.ForEach(call => call(value));
        }
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(call => call());
        }
    }

    public class Image : Component
    {
        public Color color = new Color(1f, 1f, 1f);
    }
}
