/*
 * Turns a 3D object into a press-and-click button. Pressing tints the mesh material with
 * holdColor. Releasing or clicking restores defaultColor, and a click also fires onClicked.
 * Without a mesh renderer only the click notification happens. Listeners are cleared and the
 * communicator is nulled when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZenroTia
{
    public class Click3DUI : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler
    {
        public MeshRenderer meshRenderer;
        const string colorProperty = "_Color";

        public Communicator onClicked = new Communicator();
        public Color defaultColor = Color.white;
        public Color holdColor = Color.white;
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // Listeners run before the colour is restored, so they see the hold tint still
            // applied.
            onClicked.Invoke();
            
            if (meshRenderer != null)
            {
                meshRenderer.material.SetColor(colorProperty, defaultColor);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (meshRenderer != null)
            {
                meshRenderer.material.SetColor(colorProperty, holdColor);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (meshRenderer != null)
            {
                meshRenderer.material.SetColor(colorProperty, defaultColor);
            }
        }

        private void OnDestroy()
        {
            onClicked.Clear();
            onClicked = null;
        }
    }
}
