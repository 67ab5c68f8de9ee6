namespace ZenroTia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// A unit, player or monster. Init must run once after Instantiate: it announces the unit
    /// through onAddedActor, which is how the stage and every system learn of it.
    /// </summary>
    public class UnitActor : Actor
    {
        public float attackDelay = 0.3f;
        public float deathDelay = 1f;
        public GameObject deathParticle;
        public float deathParticleTime = 1f;

        [NonSerialized] public UnitType unitType;
        [NonSerialized] public float totalDamageTaken;

        [NonSerialized] public Animator animator;
        [NonSerialized] public HPComponent hpComponent;
        [NonSerialized] public AttackComponent attackComponent;
        [NonSerialized] public DefendComponent defendComponent;
        [NonSerialized] public SkillComponent skillComponent;
        [NonSerialized] public BuffComponent buffComponent;
        [NonSerialized] public StatusComponent statusComponent;
        [NonSerialized] public AMoveComponent moveComponent;

        private const string deathAnimationName = "Death";

        public override void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
            hpComponent = GetComponent<HPComponent>();
            attackComponent = GetComponent<AttackComponent>();
            defendComponent = GetComponent<DefendComponent>();
            skillComponent = GetComponent<SkillComponent>();
            buffComponent = GetComponent<BuffComponent>();
            statusComponent = GetComponent<StatusComponent>();
            moveComponent = GetComponent<AMoveComponent>();
        }

        public void Init(UnitType _unitType)
        {
            unitType = _unitType;
            hpComponent.hp = hpComponent.maxHP;
            moveComponent.owner = this;
            Model.instance.gameEvent.onAddedActor.Invoke(this);
        }

        /// <summary>
        /// Takes the whole damage from hp and returns it cut to an int.
        /// </summary>
        public int TakeDamage(DamageData damageData)
        {
            hpComponent.hp -= damageData.totalDamage;
            totalDamageTaken += damageData.totalDamage;
            return (int)damageData.totalDamage;
        }

        public bool IsDeath()
        {
            return hpComponent.hp <= 0;
        }

        /// <summary>
        /// Colliders go off at once so no further shot hits the dying unit; the object itself is
        /// destroyed after deathDelay.
        /// </summary>
        public void OnDeath()
        {
            animator.Play(deathAnimationName);
            Collider[] colliders = GetComponents<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
            }
            Destroy(gameObject, deathDelay);
        }
    }
}
