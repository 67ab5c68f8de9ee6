/*
 * Shared enums for skills, units, shooting, status, drops and rewards, plus a small damage result
 * struct.
 */
namespace ZenroTia
{
    /// <summary>
    /// Each value takes an int by declaration order, so reordering changes stored or serialized
    /// values.
    /// </summary>
    public enum SkillActivationType
    {
        Cast,       //niệm chú
        Immediate,  // Lập tức
    }

    public enum UnitType
    {
        Player,
        Monster,
    }

    public enum ShootingStyle 
    {
        FireTowardPosition,
        ForwardDirectionOfOwner,
        StraightLineOnly,
        DistanceDirectionFromOwner,
        Area,
    }

    public enum StatusType
    {
        Normal,
        Sleeping,
        Stun,
        Freeze,
    }

    public enum SkillType
    {
        DeafultAttack,
        MultiCastAttack,
        BigShotAttack,
        MultiFire,
        Heal,
        Rain,
        RainTarget,
    }

    public enum DropItemType
    {
        Bronze,
        Silver,
        Gold,
        Heart,
    }

    public enum RewardType
    {
        Skill,
        Buff,
    }

    /// <summary>
    /// Same names as RewardType in reverse order: Buff is 0 here but 1 there, so convert by name,
    /// not int cast.
    /// </summary>
    public enum GiveRewardType
    {
        Buff,
        Skill
    }

    /// <summary>
    /// Carries one damage amount and whether it was a critical hit.
    /// </summary>
    public struct DamageData
    {
        public float totalDamage;
        public bool isCritical;
    }
}
