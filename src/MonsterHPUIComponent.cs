namespace ZenroTia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Makes the monster's health bar as its child, so the bar follows the monster.
    /// </summary>
    public class MonsterHPUIComponent : MonoBehaviour
    {
        public MonsterHPUI hpUIPrefab;
        public Vector3 offsetLocation = new Vector3(0, 3f, 0);

        [NonSerialized] public MonsterHPUI hpUIInstance;

        public MonsterHPUI CreateHPUI()
        {
            hpUIInstance = Instantiate(hpUIPrefab, transform);
            hpUIInstance.transform.localPosition = offsetLocation;
            return hpUIInstance;
        }
    }
}
