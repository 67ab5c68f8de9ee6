/*
 * Exposes a reward's identity, display text, icon object, tier and price.
 */
using UnityEngine;

namespace ZenroTia
{
    public interface IRewardData
    {
        int GetID();
        RewardType GetRewardType();
        string GetName();
        string GetDescription();
        GameObject GetIcon();

        int GetTier();
        int GetPrice();
    }
}
