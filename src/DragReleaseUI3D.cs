/*
 * Relays pointer press, drag and release on this object as world-space points taken from the event
 * system's current raycast hit. This suits colliders in the 3D scene rather than screen
 * coordinates. Teardown works as in the 2D variant.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZenroTia
{
    public class DragReleaseUI3D : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public Communicator<Vector3> onPointerDown = new Communicator<Vector3>();
        public Communicator<Vector3> onDrag = new Communicator<Vector3>();
        public Communicator<Vector3> onPointerUp = new Communicator<Vector3>();

        public void OnDrag(PointerEventData eventData)
        {
            // The raycast updates with the pointer, so listeners get the point under the pointer
            // now, not the drag start.
            onDrag.Invoke(eventData.pointerCurrentRaycast.worldPosition);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown.Invoke(eventData.pointerCurrentRaycast.worldPosition);
        }

        public void OnPointerUp(PointerEventData eventData)
        {     
            onPointerUp.Invoke(eventData.pointerCurrentRaycast.worldPosition);
        }

        /// <summary>
        /// Clears, then nulls, all three communicators, and is called from OnDestroy.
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
