/*
 * Shows one reward's name, description and icon, then plays the Intro animation. A click on its
 * ClickUI raises the global report-reward-clicked event, which is hooked only once InitEvent has
 * been called. Each SetRewardData call replaces the previous icon instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

namespace ZenroTia
{
    public class ReportRewardUI : MonoBehaviour
    {
        public TextMeshPro rewardName;
        public TextMeshPro rewardDescription;
        public Transform   rewardIconRoot;
        public Animator    animator;

        GameObject rewardIcon;

        public ClickUI         clickUI;

        public void InitEvent()
        {
            clickUI.onClicked.AddListener(OnClickedOnUI);
        }

        void OnClickedOnUI()
        {
            Model.instance.gameEvent.onPlayerClickedReportReward.Invoke();
        }

        public void SetRewardData(IRewardData rewardData)
        {
            rewardName.SetText(rewardData.GetName());
            rewardDescription.SetText(rewardData.GetDescription());

            // Destroy is deferred to the end of the frame, so the old icon briefly coexists with
            // the new one.
            if(rewardIcon != null)
            {
                Destroy(rewardIcon);
            }

            rewardIcon = Instantiate(rewardData.GetIcon(), rewardIconRoot);
            rewardIcon.transform.localPosition = Vector3.zero;

            // A crystal icon is display-only here: its text is hidden and its clicker's collider
            // is disabled, so it cannot be selected from this panel.
            RewardCrystal rewardCrystal = rewardIcon.GetComponent<RewardCrystal>();
            if(rewardCrystal != null)
            {
                rewardCrystal.HideText();
                var collider = rewardCrystal.selectClicker.GetComponent<Collider>();
                if(collider != null)
                {
                    collider.enabled = false;
                }
            }

            animator.Play("Intro");
        }
    }
}
