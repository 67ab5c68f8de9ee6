namespace ZenroTia
{
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// A shot. It comes from the object pool and goes back to it by being deactivated: on a hit,
    /// on the ground, on a border it may not bounce off, or after lifeTime. Area shots stay until
    /// lifeTime ends.
    /// </summary>
    public class AttackActor : Actor
    {
        public ShootingStyle shootingStyle;
        public float fireDelay;
        public float lifeTime = 3f;

        [NonSerialized] public UnitActor owner;
        [NonSerialized] public float damage;
        [NonSerialized] public float movementSpeed;
        [NonSerialized] public Rigidbody rigid;

        private bool isAdded;
        private int bounceCount;

        public override void Awake()
        {
            base.Awake();
            rigid = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Runs on every reuse from the pool; onAddedActor is raised only the first time.
        /// </summary>
        public void Init(UnitActor _owner)
        {
            owner = _owner;
            rigid.velocity = Vector3.zero;
            bounceCount = 0;

            if (!isAdded)
            {
                isAdded = true;
                Model.instance.gameEvent.onAddedActor.Invoke(this);
            }

            StartCoroutine(HideEnumerator());
        }

        private IEnumerator HideEnumerator()
        {
            yield return new WaitForSeconds(lifeTime);
            gameObject.SetActive(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            UnitActor unit = other.GetComponent<UnitActor>();
            if (unit != null)
            {
                OnHitUnit(unit);
                return;
            }

            if (shootingStyle == ShootingStyle.Area)
            {
                return;
            }

            switch (other.gameObject.layer)
            {
                case PhysicSetting.SideBorder:
                    Bounce(true);
                    break;
                case PhysicSetting.CloseBorder:
                case PhysicSetting.FarBorder:
                    Bounce(false);
                    break;
                case PhysicSetting.Ground:
                    gameObject.SetActive(false);
                    break;
            }
        }

        protected virtual void OnHitUnit(UnitActor unit)
        {
            Model.instance.gameEvent.onUnitBeingAttacked.Invoke(unit, this);
            if (shootingStyle != ShootingStyle.Area)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Side borders flip the x of the velocity, close and far borders its z. Each shot may
        /// bounce as many times as its owner's BounceNumberComponent allows.
        /// </summary>
        private void Bounce(bool isSideBorder)
        {
            BounceNumberComponent bounceNumberComponent = owner == null ? null : owner.GetComponent<BounceNumberComponent>();
            if (bounceNumberComponent == null || bounceCount >= bounceNumberComponent.bounceNumber)
            {
                gameObject.SetActive(false);
                return;
            }

            bounceCount++;
            Vector3 velocity = rigid.velocity;
            if (isSideBorder)
            {
                velocity.x = -velocity.x;
            }
            else
            {
                velocity.z = -velocity.z;
            }
            rigid.velocity = velocity;
        }
    }
}
