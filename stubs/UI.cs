// Stand-ins for the engine's UI (Button, Image, Text, Slider, InputField, GridLayoutGroup) and
// UnityEvent: they keep their state and draw nothing; the host presses buttons and reads the rest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class UIBehaviour : MonoBehaviour { }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void OnCloned(Component original) { onClick = new ButtonClickedEvent(); }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Changing minValue or maxValue here leaves value as it is, while Unity's Slider clamps
        /// value again when either bound changes.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        float val;
        public float value
        {
            get { return val; }
            set { val = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 spacing;
    }
}

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right;
        public int horizontal { get { return left + right; } }
    }
}
