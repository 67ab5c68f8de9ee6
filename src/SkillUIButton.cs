/*
 * A clickable skill slot that reports its index through onClicked; the index is 0 until Init sets
 * it. SetEnable toggles the component's enabled flag. The colours, icon, mana-cost renderer and
 * animator are public fields set from outside.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZenroTia
{
    public class SkillUIButton : MonoBehaviour,IPointerClickHandler
    {
        private int skillIndex;

		const string colorProperty                = "_Color";

		public Communicator<int> onClicked        = new Communicator<int>();
		public Color defaultColor                 = Color.white;
		public Color holdColor                    = Color.white;
		public Color disableColor                 = Color.gray;
        public float visibleAnimationPeriod       = 0.5f;

        [NonSerialized] public GameObject icon;
		public MeshRenderer               manaCost;
        public Animator                   animator;
      
        public void Init(int _index)
        {
            // This index is passed to every click listener, so each slot needs its own value to be
            // told apart.
            skillIndex = _index;
        }

		/// <summary>
		/// Pointer events reach only an enabled button, so no click comes after SetEnable(false).
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			onClicked.Invoke(skillIndex);
		}

      public void SetEnable(bool enable)
        {
            this.enabled = enable;
        }

        private void OnDestroy()
        {
			// Listeners are dropped when the button is destroyed, and the field is nulled.
			onClicked.Clear();
            onClicked = null;
        }
    }
}
