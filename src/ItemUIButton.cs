/*
 * A clickable reward icon. Init stores the reward, subscribes to the button and spawns the
 * reward's icon as a child at the given scale, hiding any RewardCrystal text. A click forwards the
 * stored reward through onSelected.
 */
using UnityEngine;

namespace ZenroTia
{
    public class ItemUIButton : MonoBehaviour
    {
        public ClickUI button;

        /// <summary>
        /// Kept out of Unity serialization; it is set by Init at runtime.
        /// </summary>
        [System.NonSerialized]
        public IRewardData rewardData;
        public Communicator<IRewardData> onSelected = new Communicator<IRewardData>();

        public void Init(IRewardData _rewardData, float scale)
        {
            rewardData = _rewardData;

            button.onClicked.AddListener(OnClicked);

            GameObject itemObject = rewardData.GetIcon();
            GameObject itemIcon = GameObject.Instantiate(itemObject, this.transform);
            itemIcon.transform.localPosition = Vector3.zero;
            itemIcon.transform.localScale = Vector3.one * scale;

            RewardCrystal rewardCrystalComponent = itemIcon.GetComponent<RewardCrystal>();
            if (rewardCrystalComponent != null)
            {
                rewardCrystalComponent.HideText();
            }
        }

        public void SetEnable(bool enable)
        {
            this.button.enabled = enable;
        }

        private void OnClicked()
        {
            onSelected.Invoke(rewardData);
        }

        private void OnDestroy()
        {
            // Clears the whole click channel, including listeners added elsewhere, but only while
            // in play mode.
            if (Application.isPlaying)
            {
                button.onClicked.Clear();
            }
        }



    }
}
