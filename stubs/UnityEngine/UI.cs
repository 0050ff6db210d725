// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Selectable, Button, Toggle, Canvas): nothing is drawn;
// only the state the game reads and writes, and clicks sent by the EventSystem stand-in.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity declares Canvas in UnityEngine, not UnityEngine.UI, and its scaleFactor is a property,
    /// but this stub makes it a field.
    /// </summary>
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f),
                    highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
                    selectedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    // As in Unity, a Selectable takes pointer down/up/exit itself (here nothing to show for them).
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable = true;
        public Transition transition = Transition.ColorTint;
        public Graphic targetGraphic;

        /// <summary>
        /// Unity also returns false when a parent CanvasGroup blocks interaction, but this stub
        /// reads only the field.
        /// </summary>
        public virtual bool IsInteractable() { return interactable; }
        public virtual bool IsActive() { return isActiveAndEnabled; }

        /// <summary>
        /// These three are empty here, while in Unity they update the pressed and highlighted state
        /// behind the tint.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) { m_IsOn = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }
}
