/*
 * Test driver for PlayerStaminaUI. HP drains continuously at speed per second, and once a second
 * the driver alternates between the heal and take-damage animations, pushing the current HP each
 * time.
 */
using UnityEngine;

namespace ZenroTia
{
    public class TestUIStamina : MonoBehaviour
    {
        public PlayerStaminaUI playerStaminaUI;
        bool heal;
        public float maxHP = 250;
        public float hp = 250;

        float count = 1;
        public float speed = 1f;
        // Update is called once per frame
        void Update()
        {
            hp -= Time.deltaTime * speed;
            count -= Time.deltaTime;
            // HP only ever falls here, so the heal animation also plays with a lower value.
            if(count <= 0)
            {
                count = 1;
                heal = !heal;
                if(heal)
                {
                    playerStaminaUI.PlayHealAnimation();
                    playerStaminaUI.SetHPImmediate(hp, maxHP);
                }
                else
                {
                    playerStaminaUI.PlayTakeDamageAnimation();
                    playerStaminaUI.SetHPImmediate(hp, maxHP);
                }
            }
        }
    }
}
