namespace ZenroTia
{
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// A monster's health shown as a number.
    /// </summary>
    public class MonsterHPUI : MonoBehaviour
    {
        public TextMeshPro hpText;

        public void SetHP(float hp)
        {
            hpText.SetText(((int)hp).ToString());
        }
    }
}
