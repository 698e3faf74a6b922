// Stand-in for UnityEngine.UI: Text, Image, Button, Toggle, ToggleGroup, InputField, ScrollRect and the layout components.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        Material m_Material;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Material material
        {
            // Here each Graphic lazily gets a new Material of its own. Unity's Graphic returns the
            // shared default material until one is assigned.
            get { return m_Material ??= new Material(); }
            set { m_Material = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Lerp(0, 1, value); }
        }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class ToggleGroup : Behaviour
    {
        [SerializeField] bool m_AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }

        /// <summary>Raises onValueChanged only on a change; switching on turns the group's others off first.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Setting isOn to false here always switches the toggle off. Unity keeps a grouped
                // toggle on when its group disallows switch-off and no other toggle in the group
                // is on.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null)
                {
                    var top = m_Group.transform;
                    while (top.parent != null) top = top.parent;
                    foreach (var other in top.SelfAndDescendants().Select(t => t.GetComponent<Toggle>()))
                        if (other != null && other != this && other.m_Group == m_Group) other.isOn = false;
                }
                m_OnValueChanged.Invoke(value);
            }
        }

        /// <summary>A tap: an on toggle in a group that cannot be switched off stays on.</summary>
        internal void Tap()
        {
            if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }
    }

    public class ScrollRect : Behaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        float horizontal;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return horizontal; }
            set
            {
                // Unity moves the content and raises onValueChanged later, in LateUpdate, only if
                // the content moved and with the real position. Here every set raises the event at
                // once with y as 0.
                horizontal = value;
                m_OnValueChanged.Invoke(new Vector2(value, 0));
            }
        }
    }

    public class HorizontalLayoutGroup : Behaviour { }

    public class GridLayoutGroup : Behaviour
    {
        [SerializeField] int m_ConstraintCount;

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = value; }
        }
    }

    public class ContentSizeFitter : Behaviour { }
}

namespace UnityEngine.U2D
{
    /// <summary>Missing art: every sprite asked of an atlas is a blank placeholder named after what was asked.</summary>
    public class SpriteAtlas : Object
    {
        internal SpriteAtlas(string name) { this.name = name; }

        public Sprite GetSprite(string name) => new Sprite(name);
    }
}
