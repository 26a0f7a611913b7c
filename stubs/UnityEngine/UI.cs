// Stand-in for Unity's UI (UnityEngine.UI): images, texts, buttons, input fields and sliders hold
// their values; the host clicks and types.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public Image image;
        public bool interactable = true;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public class SliderEvent
        {
            readonly List<Action<float>> listeners = new List<Action<float>>();

            public void AddListener(Action<float> call)
            {
                listeners.Add(call);
            }

            internal void Invoke(float v)
            {
                foreach (Action<float> call in listeners)
                {
                    call(v);
                }
            }
        }

        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        public float value
        {
            get { return current; }
            // Stores the value and fires the event on every set, with no clamping; Unity's Slider
            // clamps to its range and does not fire when the value is unchanged.
            set
            {
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
