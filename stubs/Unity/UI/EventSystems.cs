// Stands in for Unity's UnityEngine.EventSystems (EventSystem, pointer events, drag handlers).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem last;

        public bool pointerOverUI;
        public GameObject currentSelectedGameObject;

        public EventSystem() { systems.Add(this); }

        public static EventSystem current
        {
            get
            {
                if (last != null) return last;
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set { last = value; }
        }

        void Awake() { last = this; }

        /// <summary>
        /// This stub returns the pointerOverUI flag that the host sets, whereas Unity tests the
        /// pointer against its UI raycast results.
        /// </summary>
        public bool IsPointerOverGameObject() => pointerOverUI;

        /// <summary>
        /// This stub only stores the object, whereas Unity also sends deselect and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public GameObject pointerDrag;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
