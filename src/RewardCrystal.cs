/*
 * A reward offered on the stage: Init shows the reward's name and listens for clicks on
 * selectClicker. The first click marks the crystal selected and announces it through
 * onPlayerSelectedCrystal; later clicks are ignored. SelectedEnumerator must be run as a coroutine
 * by its caller.
 */
namespace ZenroTia
{
    using System;
    using System.Collections;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// A reward shown on the stage; the first click on selectClicker picks it, later clicks do
    /// nothing.
    /// </summary>
    public class RewardCrystal : MonoBehaviour
    {
        public TextMeshPro text;
        public Click3DUI selectClicker;
        public GameObject buffEffect;

        [NonSerialized] public IRewardData rewardData;

        private bool isSelected;
        private const float selectedMovePeriod = 0.5f;

        public void Init(IRewardData data)
        {
            rewardData = data;
            text.SetText(data.GetName());
            selectClicker.onClicked.AddListener(OnClickedCrystal);
        }

        private void OnClickedCrystal()
        {
            if (isSelected)
            {
                return;
            }

            // Set before the event is raised, so a click that arrives while handlers run is
            // already ignored.
            isSelected = true;
            Model.instance.gameEvent.onPlayerSelectedCrystal.Invoke(this);
        }

        public void HideText()
        {
            text.gameObject.SetActive(false);
        }

        /// <summary>
        /// Flies the crystal to position over selectedMovePeriod seconds.
        /// </summary>
        public IEnumerator SelectedEnumerator(Vector3 position)
        {
            Vector3 startPosition = transform.position;
            float duration = 0f;
            while (duration < selectedMovePeriod)
            {
                // The fraction is duration / 0.5, so after 0.25 seconds the crystal is halfway to
                // position.
                transform.position = Vector3.Lerp(startPosition, position, duration / selectedMovePeriod);
                duration += Time.deltaTime;
                yield return null;
            }
            // The loop stops with a fraction below 1, so this final assignment puts the crystal
            // exactly on position.
            transform.position = position;
        }
    }
}
