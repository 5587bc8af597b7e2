// Stand-in for the Unity engine (own code, not Unity's): UI components and events, with no drawing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Imitates Unity's UI widgets and events without drawing: listeners are kept in lists and
    /// called in order, and Slider, Toggle and Dropdown call theirs only when a set changes the
    /// value.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke() => listeners.ToList().ForEach(l => l());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Reads the Image on the same object, while Unity returns the target graphic, which can
        /// sit on another object.
        /// </summary>
        public Image image => GetComponent<Image>();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Slider : MonoBehaviour
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        // 0..1; a new value invokes onValueChanged.
        public float value
        {
            get => current;
            set
            {
                value = Mathf.Clamp01(value);
                if (value == current)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (value == on)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;

        // Kept within the options; ignored while there are none.
        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0)
                    return;
                current = System.Math.Max(0, System.Math.Min(options.Count - 1, value));
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
        }

        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData { text = t }));

        // The shown caption is read from options[value]; there is nothing else to refresh.
        public void RefreshShownValue()
        {
        }

        public class OptionData
        {
            public string text;
        }
    }
}
