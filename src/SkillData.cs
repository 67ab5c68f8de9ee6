/*
 * Defines a skill asset that also serves as a reward: it holds the skill's power values, prefabs,
 * cooldown, bullet speed and price, and answers the IRewardData queries from those fields.
 * ResourcesData loads these assets and filters them by isStarterSkill, by tier and by whether the
 * player already owns them.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu (fileName ="Skill",menuName ="Skill Data")]
    public class SkillData : ScriptableObject,IRewardData
    {
        [IDGenerator("SkillID", 10000)]
        public int skillID; // for save and load
        public bool isStarterSkill;
        
        public float extraPower;
        public string skillName = "Mana Bullet";
        public string description = "Bullet depends on mana";
        /// <summary>
        /// The inspector clamps this to the range 1 to ResourcesData.MaxTiers, which is 1 to 10.
        /// </summary>
        [Range(1, ResourcesData.MaxTiers)]
        public int tier;
        public float defaultPower = 10;
        public float overridePower = 20;
        public float cooldownTime = 10;

        public float delayBetweenAttack = 0.15f;

        public GameObject attackObjectPrefab;
        public GameObject overrideAttackObject;
        public GameObject icon;
        public int price;

        public SkillActivationType activationType;
        public SkillType skillType;

        /// <summary>
        /// A runtime counter kept out of serialization, so its value is not saved with the asset;
        /// its initializer matches the default cooldownTime.
        /// </summary>
        [System.NonSerialized]
        public float cooldownTimeCount = 10;

        public float bulletSpeed = 50f;

        public string GetName()
        {
            return skillName;
        }

        public int GetID()
        {
            return skillID;
        }

        public RewardType GetRewardType()
        {
            return RewardType.Skill;
        }

        public GameObject GetIcon()
        {
            return icon;
        }

        public string GetDescription()
        {
            return description;
        }

        public int GetTier()
        {
            return tier;
        }

        public int GetPrice()
        {
            return price;
        }
    }
}
