/*
 * A reward-selection panel that places one ItemUIButton per reward in a ring around itself and
 * shows the chosen reward in the centre. Clicking a ring button shows that reward's icon, name,
 * price and description. It then shows either a Select button, if the reward is already bought, or
 * a Buy button with its price. Select, or a buy the save data allows, raises onSelectedRewardData
 * or onBoughtRewardData and disables the panel, which plays its outro and then raises onClosed. A
 * buy that is not allowed replays a not-enough-gold animation instead.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZenroTia
{
    public class SelectItemUI : MonoBehaviour
    {
        public Click3DUI selectButton;
        public Click3DUI buyButton;

        public TextMeshPro objectName;
        public TextMeshPro price;
        public TextMeshPro description;

        public GameObject priceObjectRoot;

        public Animator animator;

        private IRewardData currentItem;

        /// <summary>
        /// Only one centre icon exists at a time; SetSelectedItem destroys the previous one before
        /// spawning the next.
        /// </summary>
        private GameObject currentItemIcon;

        /// <summary>
        /// Distance from the panel centre to each ring button.
        /// </summary>
        public float radius = 5;


        List<ItemUIButton> itemButtonList = new List<ItemUIButton>();

        private const string outroAnimationName = "Outro";
        private const string introAnimationName = "Intro";
        private const string notEnoughGoldAnimationName = "NotEnoughGold";

        private const float animationPeriod = 0.5f;

        public Communicator<IRewardData> onSelectedRewardData = new Communicator<IRewardData>();
        public Communicator<IRewardData> onBoughtRewardData = new Communicator<IRewardData>();
        public Communicator onClosed = new Communicator();

        /// <summary>
        /// Each call spawns a full new set of ring buttons and appends them to itemButtonList.
        /// </summary>
        public void Init(IRewardData[] rewardDatas, float iconScale)
        {
            selectButton.onClicked.AddListener(OnClickSelectedItemButton);
            buyButton.onClicked.AddListener(OnClickedBuyItemButton);

            int count = rewardDatas.Length;
            Vector3 rootPosition = this.transform.position;
            Vector3 offset = Vector3.forward * radius;
            // Buttons are spaced evenly around the Y axis, starting at +Z. With 4 rewards the
            // angle is 90, so they sit at 0, 90, 180 and 270 degrees, each radius units out. With
            // 0 rewards the angle is infinite but the loop never runs.
            float angle = 360f / count;
            Transform parentTransform = this.transform;
            for (int i = 0; i < count; i++)
            {
                GameObject itemButtonObject = GameObject.Instantiate(Model.instance.resourcesData.itemUIButton, parentTransform);
                // The offset is rotated in world space, so the ring ignores the panel's own
                // rotation.
                Vector3 axis = Quaternion.Euler(0, i * angle, 0) * offset;
                itemButtonObject.transform.position = rootPosition + axis;

                ItemUIButton itemUIButton = itemButtonObject.GetComponent<ItemUIButton>();
                itemUIButton.Init(rewardDatas[i], iconScale);
                this.itemButtonList.Add(itemUIButton);
                itemUIButton.onSelected.AddListener(OnClickedItemButton);
            }


        }

        private void OnClickedItemButton(IRewardData _item)
        {
            PlayClickSound();
            SetSelectedItem(_item);
        }

        public void SetSelectedItem(IRewardData _item)
        {
            if (currentItemIcon != null)
            {
                GameObject.Destroy(currentItemIcon);
            }

            // The item's icon, name, price and description are all read, so _item must not be
            // null.
            GameObject targetItemIconPrefab = _item.GetIcon();
            currentItem = _item;
            currentItemIcon = GameObject.Instantiate(targetItemIconPrefab, this.transform);
            currentItemIcon.transform.position = this.transform.position;

            RewardCrystal rewardCrystalComponent = currentItemIcon.GetComponent<RewardCrystal>();
            if (rewardCrystalComponent != null)
            {
                rewardCrystalComponent.HideText();
            }
            objectName.SetText(_item.GetName());
            price.SetText(_item.GetPrice().ToString());
            description.SetText(_item.GetDescription());


            // The bought flag from save data decides which of the two buttons is visible.
            SetCurrentItemIsBought(Model.instance.saveData.IsBought(currentItem));
        }

        public void SetEnableUI(bool enable)
        {
            for (int length = itemButtonList.Count, i = 0; i < length; i++)
            {
                itemButtonList[i].SetEnable(enable);
            }

            this.buyButton.enabled = enable;
            this.selectButton.enabled = enable;

            // Disabling never deactivates the object here; it plays the outro and raises onClosed
            // after animationPeriod. Enabling activates the object and plays the intro.
            if (enable == false)
            {
                StartCoroutine(FadeOut());
                return;
            }

            gameObject.SetActive(enable);
            animator.Play(introAnimationName);
        }

        IEnumerator FadeOut()
        {
            animator.Play(outroAnimationName);
            // Waits a fixed 0.5 seconds rather than the clip's actual length.
            yield return new WaitForSeconds(animationPeriod);
            onClosed.Invoke();
        }

        public void SetCurrentItemIsBought(bool isBought)
        {
            // Bought shows Select and hides Buy and the price; not bought does the reverse.
            selectButton.gameObject.SetActive(isBought);
            buyButton.gameObject.SetActive(!isBought);
            priceObjectRoot.SetActive(!isBought);
        }

        public void OnClickSelectedItemButton()
        {
            onSelectedRewardData.Invoke(currentItem);
            PlayClickSound();
            SetEnableUI(false);
        }

        public void OnClickedBuyItemButton()
        {
            PlayClickSound();
            // CanBuy only checks. Nothing in this class deducts gold or marks the item bought, so
            // that is left to onBoughtRewardData listeners.
            bool canBuy = Model.instance.saveData.CanBuy(currentItem);
            if (canBuy)
            {
                onBoughtRewardData.Invoke(currentItem);
                SetEnableUI(false);
                return;
            }

            // Restarts from normalized time 0 on layer 0, so every failed click replays the
            // animation from the beginning.
            animator.Play(notEnoughGoldAnimationName, 0, 0);
        }

        private void PlayClickSound()
        {
            Model.instance.soundEffect.PlayOneShot(Model.instance.resourcesData.clickSound);
        }
    }
}
