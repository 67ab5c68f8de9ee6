namespace ZenroTia
{
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// A pooled floating text for damage, heals and messages.
    /// </summary>
    public class DamageText : MonoBehaviour
    {
        public TextMeshPro text;

        public void SetDamage(int damage)
        {
            text.SetText(damage.ToString());
        }

        public void SetText(string message)
        {
            text.SetText(message);
        }
    }
}
