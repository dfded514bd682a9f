/*
 * Stand-in for UnityEngine.EventSystems: the EventSystem, its pointer input module, the event
 * data and the handler interfaces. The EventSystem enabled last is current; it keeps the selected
 * object and the navigation switch. The pointer is over a UI object when the EventSystem has an
 * enabled PointerInputModule (Unity answers through its input module) and Input.mousePosition
 * falls on an active UI graphic that is a raycast target (see Graphic).
 * The host delivers pointer events itself, building a PointerEventData and calling the handler.
 */
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IScrollHandler
    {
        void OnScroll(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 scrollDelta { get; set; }

        public GameObject pointerPress { get; set; }

        public Camera pressEventCamera { get; set; }
    }

    public class PointerInputModule : MonoBehaviour
    {
    }

    public class EventSystem : MonoBehaviour
    {
        private static EventSystem currentValue;

        [SerializeField] private bool sendNavigationEventsValue = true;
        private GameObject selected;

        public static EventSystem current
        {
            get { return currentValue; }
        }

        public bool sendNavigationEvents
        {
            get { return sendNavigationEventsValue; }
            set { sendNavigationEventsValue = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        public bool IsPointerOverGameObject()
        {
            bool module = false;
            foreach (PointerInputModule m in GetComponents<PointerInputModule>())
                module |= m.isActiveAndEnabled;
            if (!module)
                return false;
            Vector3 mouse = Input.mousePosition;
            return Graphic.AnyHit(new Vector2(mouse.x, mouse.y));
        }

        protected virtual void OnEnable()
        {
            currentValue = this;
        }

        protected virtual void OnDisable()
        {
            if (currentValue == this)
                currentValue = null;
        }
    }
}
