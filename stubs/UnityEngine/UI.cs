// A stand-in for the Unity engine: the UI graphic base, TextMeshPro text (printed, not drawn) and
// pointer events.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
    }

    public class Graphic : MonoBehaviour
    {
        protected virtual void UpdateMaterial() { }
        public virtual void SetMaterialDirty() { }
        protected virtual void OnCanvasHierarchyChanged() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) { }
    }
}

namespace TMPro
{
    /// <summary>
    /// SetText prints "object name: text", the text a player would see.
    /// </summary>
    public class TextMeshPro : Behaviour
    {
        /// <summary>
        /// Assigning text directly prints nothing; only SetText shows it, while in TextMeshPro both
        /// update what is displayed.
        /// </summary>
        public string text = string.Empty;

        public void SetText(string sourceText)
        {
            text = sourceText;
            System.Console.WriteLine($"{name}: {text}");
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public RaycastResult pointerCurrentRaycast;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler => (h, d) => h.OnDrag((PointerEventData)d);

        /// <summary>
        /// Reaches only the handlers that are active and enabled; tells whether any was reached.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            var handlers = target.GetComponents<T>().Where(h => h is Behaviour b ? b.isActiveAndEnabled : target.activeInHierarchy).ToArray();
            foreach (var handler in handlers)
            {
                // An exception from a handler propagates here and skips the remaining handlers,
                // whereas Unity logs it and goes on.
                functor(handler, eventData);
            }
            return handlers.Length > 0;
        }
    }
}
