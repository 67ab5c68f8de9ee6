namespace ZenroTia
{
    /// <summary>
    /// Enum order sets the stored integer values, so append new members rather than insert.
    /// </summary>
    public enum AIConditionType
    {
        HealthPercentAbove,
        HealthPercentBelow,
        Distance,
        HouseHealthPercentAbove,
        HouseHealthPercentBelow,
    }

    public enum AIActionType
    {
        AvoidanceType,
        UseSkill,
        AdjustSpeed,
        AdjustRangeAttack,
    }

    /// <summary>
    /// Serializable so Unity can store and edit rules in the Inspector; one condition pairs with
    /// one action.
    /// </summary>
    [System.Serializable]
    public struct AIStrategy
    {
        public AIConditionType conditionTypes;
        public AIActionType actionType;
    }
}
