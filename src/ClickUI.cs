/*
 * Forwards a pointer click on this object to every onClicked listener, with no arguments.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZenroTia
{
    public class ClickUI : MonoBehaviour, IPointerClickHandler
    {
        public Communicator onClicked = new Communicator();

        public void OnPointerClick(PointerEventData eventData)
        {
            onClicked.Invoke();
        }
    }
}
