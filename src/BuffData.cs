/*
 * Abstract ScriptableObject base for buffs that also serves as reward data. It holds the shared
 * identity, tier, price and display fields and returns them through the reward getters. OnAddedTo
 * and OnRemoveFrom are empty hooks that subclasses override to change a UnitActor.
 */
using UnityEngine;

namespace ZenroTia
{
    public abstract class BuffData : ScriptableObject, IRewardData
    {
        [IDGenerator("BuffID", 1000)]
        public int buffID;

        public string buffName = "Crystal Of Power";
        [SerializeField] protected string description = string.Empty;

        public bool isStarterBuff;

        /// <summary>
        /// In the inspector, tier is limited to 1 through ResourcesData.MaxTiers.
        /// </summary>
        [Range(1, ResourcesData.MaxTiers)]
        public int tier = 1;

        public GameObject buffObjectPrefab;

        public int price;

        protected BuffData() { }

        public BuffData Clone()
        {
            // Instantiate creates a new copy of this asset, so changes made to the clone leave the
            // shared asset unchanged.
            return Instantiate(this);
        }

        public int GetID()
        {
            return buffID;
        }

        public virtual void OnAddedTo(UnitActor _owner)
        {
        }

        public virtual void OnRemoveFrom(UnitActor _owner)
        {
        }

        public virtual void Destructor()
        {
        }

        public virtual string GetDescription()
        {
            return description;
        }

        public string GetName()
        {
            return buffName;
        }

        public RewardType GetRewardType()
        {
            return RewardType.Buff;
        }

        public GameObject GetIcon()
        {
            // The icon given for reward display is the buff object prefab itself.
            return buffObjectPrefab;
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
