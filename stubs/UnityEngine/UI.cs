// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Selectable, Button, ScrollRect, GraphicRaycaster) and UnityEngine.Events (UnityAction, UnityEvent): components that keep their state; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private SpriteState m_SpriteState;
        private Image m_Image;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }

        /// <summary>The Image on the same object (one is added if missing, as Unity's UI menu makes a button with its Image).</summary>
        public Image image
        {
            get
            {
                if (m_Image == null) m_Image = GetComponent<Image>();
                // Unity's Selectable.image only returns targetGraphic as an Image and never adds a
                // component; this stub looks for an Image and adds one when none is found.
                if (m_Image == null) m_Image = gameObject.AddComponent<Image>();
                return m_Image;
            }
            set { m_Image = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        /// <summary>Host.Click invokes it (listeners added at run time are not copied by Instantiate, as in Unity).</summary>
        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private Vector2 m_Velocity;
        [SerializeField] private float m_VerticalNormalizedPosition = 1f;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); } }
    }

    /// <summary>
    /// The body is empty here, so no raycasts are done, unlike Unity's GraphicRaycaster, which
    /// hit-tests the canvas's graphics for the event system.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }
}
