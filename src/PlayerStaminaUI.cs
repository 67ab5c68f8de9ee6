/*
 * Shows the player's health as a bar plus an "hp/maxHP" text, and mana as a bar alone, by setting
 * "_Percentage" on each bar's material. The two animations restart from their beginning each time
 * they are played.
 */
namespace ZenroTia
{
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// The player's health and mana bars; each bar's material takes the fill from 0 to 1.
    /// </summary>
    public class PlayerStaminaUI : MonoBehaviour
    {
        public TextMeshPro hpText;
        public MeshRenderer hpBar;
        public MeshRenderer manaBar;
        public Animator animator;

        private const string percentageProperty = "_Percentage";
        private const string takeDamageAnimationName = "TakeDamage";
        private const string healAnimationName = "Heal";

        public void SetHPImmediate(float hp, float maxHP)
        {
            // The fill is the fraction hp / maxHP, so 45 of 60 gives 0.75.
            hpBar.material.SetFloat(percentageProperty, hp / maxHP);
            // Both numbers are truncated, so 45.9 of 60 reads "45/60".
            hpText.SetText((int)hp + "/" + (int)maxHP);
        }

        public void SetManaImmediate(float percentage)
        {
            manaBar.material.SetFloat(percentageProperty, percentage);
        }

        public void PlayTakeDamageAnimation()
        {
            // Layer 0 at normalised time 0 restarts the clip even while it is already playing.
            animator.Play(takeDamageAnimationName, 0, 0);
        }

        public void PlayHealAnimation()
        {
            animator.Play(healAnimationName, 0, 0);
        }
    }
}
