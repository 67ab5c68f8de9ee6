/*
 * Relays pointer press, drag and release on this object as screen-space positions through three
 * communicators. Press reports where the press began, while drag and release report the current
 * position. On destroy, every listener is cleared and the communicators are left null.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZenroTia
{
    public class DragReleaseUI : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public Communicator<Vector2> onPointerDown = new Communicator<Vector2>();
        public Communicator<Vector2> onDrag = new Communicator<Vector2>();
        public Communicator<Vector2> onPointerUp = new Communicator<Vector2>();

        public void OnDrag(PointerEventData eventData)
        {
            onDrag.Invoke(eventData.position);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // pressPosition is where the press started, unlike the live position used by the other
            // two events.
            onPointerDown.Invoke(eventData.pressPosition);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onPointerUp.Invoke(eventData.position);
        }

        /// <summary>
        /// Shared with OnDestroy. After it runs all three fields are null, so nothing further can
        /// be invoked or subscribed on them.
        /// </summary>
        public void RemoveAllListener()
        {
            onPointerDown.Clear();
            onDrag.Clear();
            onPointerUp.Clear();

            onPointerDown = null;
            onDrag = null;
            onPointerUp = null;
        }

        private void OnDestroy()
        {
            RemoveAllListener();
        }
    }
}
