// Stand-in for UnityEngine.UI: the components keep what the scripts set; nothing is drawn.
// A button's onClick runs when the start's `click` command taps it.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Shadow : Behaviour { }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        string value = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return value; }
            set {
                if (this.value == value)
                    return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;

        /// <summary>Turning one toggle of a group on turns the group's others off first.</summary>
        public bool isOn
        {
            get { return on; }
            set {
                on = value;
                if (value && group != null)
                    foreach (Toggle other in group.GetComponentsInChildren<Toggle>(true))
                        if (other != this && other.on)
                            other.isOn = false;
                // Unlike Unity's Toggle, which returns early when isOn already holds the value,
                // this stub stores the value and invokes onValueChanged on every set, even an
                // unchanged one.
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour { }
    public class Canvas : Behaviour { }
    public class GraphicRaycaster : Behaviour { }

    public class VerticalLayoutGroup : Behaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();
    }
}
