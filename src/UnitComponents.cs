namespace ZenroTia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Health of a unit; hp is filled to maxHP by UnitActor.Init.
    /// </summary>
    public class HPComponent : MonoBehaviour
    {
        public float maxHP = 100;
        [NonSerialized] public float hp;
        public float healMultiplier = 1;
        public float regendPersecond;
        public float increaseHPAmountOnCrit;
    }

    /// <summary>
    /// Chances are in percent out of 100; criticalDamage multiplies a critical hit.
    /// </summary>
    public class AttackComponent : MonoBehaviour
    {
        public float attackPower = 10;
        public float damageMultiplier = 1;
        public float criticalChance;
        public float criticalDamage = 1.5f;
        public float damagePerCombo;
    }

    /// <summary>
    /// Chances are in percent out of 100.
    /// </summary>
    public class DefendComponent : MonoBehaviour
    {
        public float defendPower;
        public float blockChance;
        public float evadeChance;
        public float defendPerTotalDamage;
    }

    /// <summary>
    /// The first skill in skillList is the default one; offsetDistance is how far in front of the
    /// unit its shots start.
    /// </summary>
    public class SkillComponent : MonoBehaviour
    {
        public List<SkillData> skillList = new List<SkillData>();
        public float offsetDistance = 1f;

        [NonSerialized] public SkillData currentSkill;
        [NonSerialized] public bool isOverrided;
    }

    public class BuffComponent : MonoBehaviour
    {
        [NonSerialized] public List<BuffData> buffList = new List<BuffData>();
        [NonSerialized] public List<IUpdate> updateBuffList = new List<IUpdate>();
    }
}
