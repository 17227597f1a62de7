// Stand-in for the Unity engine: UnityEngine.EventSystems (selection, event data, handlers).
// There is no raycaster or input module: the host decides what the pointer is over and sends
// the pointer events with ExecuteEvents, as the engine's input module does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IUpdateSelectedHandler : IEventSystemHandler
    {
        void OnUpdateSelected(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position { get; set; }

        public InputButton button { get; set; } = InputButton.Left;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// The first enabled event system is <see cref="current"/>. It keeps the selected object, and
    /// each frame sends OnUpdateSelected to the selected object's handlers.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> eventSystems = new List<EventSystem>();

        private GameObject currentSelected;

        public static EventSystem current => eventSystems.Count > 0 ? eventSystems[0] : null;

        public GameObject currentSelectedGameObject => currentSelected;

        private void OnEnable()
        {
            eventSystems.Add(this);
        }

        private void OnDisable()
        {
            eventSystems.Remove(this);
        }

        /// <summary>Select and deselect events are not sent: nothing in the project handles them.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelected = selected;
        }

        private void Update()
        {
            if (current != this || currentSelected == null) return;
            ExecuteEvents.Execute(currentSelected, new BaseEventData(this), ExecuteEvents.updateSelectedHandler);
        }
    }

    /// <summary>
    /// Sends an event to the handlers on one object: its components of the handler type that are
    /// enabled, nothing when the object is missing or inactive.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } =
            (handler, eventData) => handler.OnPointerEnter((PointerEventData)eventData);

        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } =
            (handler, eventData) => handler.OnPointerExit((PointerEventData)eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
            (handler, eventData) => handler.OnPointerClick((PointerEventData)eventData);

        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } =
            (handler, eventData) => handler.OnUpdateSelected(eventData);

        /// <summary>Returns whether the object had a handler.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = new List<T>();
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour behaviour && !behaviour.isActiveAndEnabled) continue;
                handlers.Add(handler);
            }
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }
}
