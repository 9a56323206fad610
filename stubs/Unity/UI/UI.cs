// Stands in for Unity UI (UnityEngine.UI) and the UI-side engine types Canvas and CanvasGroup.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        Sprite m_OverrideSprite;
        public Sprite sprite;
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : sprite; set => m_OverrideSprite = value; }
    }

    public class Selectable : UIBehaviour
    {
        public static Selectable focused;
        public bool interactable = true;

        public virtual void Select()
        {
            // Unity's Select returns without doing anything when there is no EventSystem; this
            // stub still sets focused.
            focused = this;
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        // Host hook: interactable here and in every CanvasGroup above, as Unity's IsInteractable.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle t in Toggle.InGroup(this))
                if (t != toggle && t.isOn)
                {
                    if (sendCallback) t.isOn = false;
                    else t.SetIsOnWithoutNotify(false);
                }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        static readonly List<Toggle> all = new List<Toggle>();

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        public Toggle() { all.Add(this); }

        internal static List<Toggle> InGroup(ToggleGroup g)
        {
            all.RemoveAll(t => t == null);
            return all.FindAll(t => t.group == g && t.isActiveAndEnabled);
        }

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // allowSwitchOff is never read. Turning off the last toggle that is on in a group
            // succeeds here, while Unity keeps it on unless the group allows switching off.
            if (value && group != null && group.isActiveAndEnabled && isActiveAndEnabled)
                group.NotifyToggleOn(this, sendCallback);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string m_Text = "";

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int m_Value;

        public int value
        {
            get => m_Value;
            set
            {
                if (options.Count == 0) return;
                int v = System.Math.Clamp(value, 0, options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<string> newOptions)
        {
            foreach (string s in newOptions) options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = options.Count > 0 && m_Value < options.Count ? options[m_Value].text : "";
        }
    }

    public class Scrollbar : Selectable
    {
        float m_Size = 0.2f, m_Value;
        public float size { get => m_Size; set => m_Size = System.Math.Clamp(value, 0f, 1f); }
        /// <summary>
        /// Unlike Unity's Scrollbar, setting value raises no onValueChanged event; it only clamps
        /// to 0..1.
        /// </summary>
        public float value { get => m_Value; set => m_Value = System.Math.Clamp(value, 0f, 1f); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        float m_Value;

        public float value
        {
            get => m_Value;
            set
            {
                // Unity's Slider also rounds when wholeNumbers is set. This stub has no
                // wholeNumbers and only clamps, so 1.7 with the default range gives 1.
                float v = System.Math.Max(minValue, System.Math.Min(maxValue, value));
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(m_Value);
            }
        }
    }
}
