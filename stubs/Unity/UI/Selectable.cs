/*
 * Stand-in for UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup, Slider and ScrollRect:
 * controls that keep their state and raise their events; nothing is drawn.
 * - Select makes the control the EventSystem's selected object.
 * - Setting Toggle.isOn or Slider.value raises onValueChanged only when the value changes.
 *   A toggle in an active ToggleGroup switches the group's other toggles off when it turns on,
 *   and stays on when it would leave the group with none on while allowSwitchOff is false.
 * - ScrollRect moves its content with a drag (by the pointer's travel) or a scroll.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Controls that keep their state without drawing. Toggles coordinate through a ToggleGroup's
    /// member list, which enabling, disabling and group assignment keep current, while sliders
    /// clamp before raising onValueChanged and the scroll rect shifts its content's anchored
    /// position.
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool interactableValue = true;

        public bool interactable
        {
            get { return interactableValue; }
            set { interactableValue = value; }
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system != null)
                system.SetSelectedGameObject(gameObject);
        }
    }

    /// <summary>
    /// Nothing here reacts to a click, so onClick runs only when code invokes it, whereas in Unity
    /// a pointer click on an active, interactable button invokes it.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return onClickValue; }
            set { onClickValue = value; }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool isOnValue;
        [SerializeField] private ToggleGroup groupValue;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return isOnValue; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return groupValue; }
            set
            {
                if (groupValue != null)
                    groupValue.toggles.Remove(this);
                groupValue = value;
                if (groupValue != null && isActiveAndEnabled)
                {
                    groupValue.toggles.Add(this);
                    if (isOnValue && InActiveGroup)
                        groupValue.SwitchOffAllBut(this);
                }
            }
        }

        private bool InActiveGroup
        {
            get { return groupValue != null && groupValue.isActiveAndEnabled && isActiveAndEnabled; }
        }

        private void Set(bool value)
        {
            if (!value && InActiveGroup && !groupValue.allowSwitchOff && !groupValue.AnyOnBut(this))
                value = true;
            if (value == isOnValue)
                return;
            isOnValue = value;
            if (value && InActiveGroup)
                groupValue.SwitchOffAllBut(this);
            onValueChanged.Invoke(value);
        }

        protected virtual void OnEnable()
        {
            if (groupValue != null && !groupValue.toggles.Contains(this))
                groupValue.toggles.Add(this);
        }

        protected virtual void OnDisable()
        {
            if (groupValue != null)
                groupValue.toggles.Remove(this);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] private bool allowSwitchOffValue;
        [NonSerialized] private List<Toggle> members;

        internal List<Toggle> toggles
        {
            get { return members ?? (members = new List<Toggle>()); }
        }

        public bool allowSwitchOff
        {
            get { return allowSwitchOffValue; }
            set { allowSwitchOffValue = value; }
        }

        internal bool AnyOnBut(Toggle toggle)
        {
            foreach (Toggle t in toggles)
                if (t != toggle && t && t.isOn)
                    return true;
            return false;
        }

        internal void SwitchOffAllBut(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToArray())
                if (t != toggle && t)
                    t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float minValue = 0f;
        [SerializeField] private float maxValue = 1f;
        [SerializeField] private float valueValue;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return valueValue; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == valueValue)
                    return;
                valueValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [SerializeField] private RectTransform contentValue;
        [SerializeField] private float scrollSensitivity = 1f;
        [NonSerialized] private bool dragging;
        [NonSerialized] private Vector2 pointerStart;
        [NonSerialized] private Vector2 contentStart;

        public RectTransform content
        {
            get { return contentValue; }
            set { contentValue = value; }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (contentValue == null || !isActiveAndEnabled)
                return;
            dragging = true;
            pointerStart = eventData.position;
            contentStart = contentValue.anchoredPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!dragging || contentValue == null)
                return;
            // Drag and scroll move the content by raw screen amounts with no bounds or inertia,
            // unlike Unity's ScrollRect, which maps the pointer into local space and keeps the
            // content in bounds unless set to Unrestricted.
            contentValue.anchoredPosition = new Vector2(contentStart.x + eventData.position.x - pointerStart.x,
                                                        contentStart.y + eventData.position.y - pointerStart.y);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        // A wheel turned up (positive y) brings the earlier content back into view.
        public void OnScroll(PointerEventData eventData)
        {
            if (contentValue == null || !isActiveAndEnabled)
                return;
            Vector2 p = contentValue.anchoredPosition;
            contentValue.anchoredPosition = new Vector2(p.x - eventData.scrollDelta.x * scrollSensitivity,
                                                        p.y - eventData.scrollDelta.y * scrollSensitivity);
        }
    }
}
