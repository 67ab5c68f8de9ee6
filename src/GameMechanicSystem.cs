/*
 * Resolves combat for a Unity stage: it turns skill activations into pooled projectiles, resolves
 * hits into damage, buffs and unit deaths, and ticks time-based effects. The constructor
 * subscribes handlers to Model.instance.gameEvent, and Destructor removes the same set. attackAble
 * is set by stage start and cleared by stage clear or game over, and it gates both spawning
 * attacks and applying hits. A skill runs as a coroutine on the unit, spawns AttackActors whose
 * damage comes from the owner's stats, and their hits come back through onUnitBeingAttacked. Buff
 * and damage-over-time lists kept here are advanced each frame by OnUpdate.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace ZenroTia
{
    /// <summary>
    /// Contain most of the core functions of the game's mechanics.
    /// </summary>
    public class GameMechanicSystem : ASystem, IUpdateSystem
    {
        //=====================================================
        //constant
        //=====================================================

        /// <summary>
        /// The number in second of a damage text.
        /// </summary>
        private const float damageTextLife = 1.5f;

        //=====================================================
        //██ P R I V A T E █ V A R I A B L E S ██
        //=====================================================

        /// <summary>
        /// Can check unit to attack or not.
        /// If true, can calculate damage.
        /// </summary>
        private bool attackAble = false;

        //pool
        private List<Actor> cachedAttackActor = new List<Actor>();

        /// <summary>
        /// Holds the cloned buffs that implement IUpdate, across all units, so OnUpdate can tick
        /// them without walking each unit.
        /// </summary>
        private List<IUpdate> updateBuffList = new List<IUpdate>();
        /// <summary>
        /// Damage-over-time components that TryPushDamagePersecondToUnit added to units;
        /// UpdateDamagePersecond ticks them and removes them when their period ends.
        /// </summary>
        private List<DamagePerSecondComponent> damagePerSecondComponents = new List<DamagePerSecondComponent>();
        /// <summary>
        /// Cached count of damagePerSecondComponents; it is changed by hand next to every Add and
        /// RemoveAt, so any new add or remove path has to update it too.
        /// </summary>
        private int damagePerSecondNumbers;

        /// <summary>
        /// Cached count of updateBuffList, reassigned from Count after every change to that list;
        /// UpdateAllBuff loops up to this value.
        /// </summary>
        private int updateBuffNumber;

        /// <summary>
        /// Shown through CreateMessageText when a hit is cancelled by a live shield, a block roll
        /// or an evade roll.
        /// </summary>
        private const string ShieldText = "Guarded";
        private const string BlockText = "Blocked";
        private const string EvadeText = "Dodged";

        /// <summary>
        /// Height above the owner at which rain projectiles start; they fall to the owner's own
        /// height.
        /// </summary>
        private const float rainHeight = 100f;
        /// <summary>
        /// Rain spawns at a random x in [-13, 13] and a random z in [20, 62] in world space, not
        /// relative to the caster.
        /// </summary>
        private const float clampXPositionRange = 13.0f;
        private const float minZPositionRange = 20f;
        private const float maxZPositionRange = 62f;

        /// <summary>
        /// Square half-width for RainTarget around the target point: 10 when the skill is
        /// overridden, 15 otherwise.
        /// </summary>
        private const float rangeSmall = 10f;
        private const float rangeBig = 15f;
        //=====================================================
        //██ C O N S T R U C T O R ██
        //=====================================================

        public GameMechanicSystem()
        {
            // Each handler added here has a matching RemoveListener in Destructor; keep the two
            // lists in step when adding an event.
            Model.instance.gameEvent.onStartStage.AddListener(StartCalculateDamage);
            Model.instance.gameEvent.onUnitActiveSkill.AddListener(OnUnitActivateSkill);
            Model.instance.gameEvent.onUnitBeingAttacked.AddListener(OnUnitBeingAttacked);

            Model.instance.gameEvent.onStageClearing.AddListener(OnGameEnded);
            Model.instance.gameEvent.onGameOvering.AddListener(OnGameEnded);

            Model.instance.gameEvent.onUnitAddBuff.AddListener(OnUnitAddBuff);
            Model.instance.gameEvent.onUnitRemoveBuff.AddListener(OnUnitRemoveBuff);
            Model.instance.gameEvent.onUnitRemoveAllBuff.AddListener(OnUnitRemoveAllBuff);
            Model.instance.gameEvent.onUnitHeal.AddListener(HealUnit);

            Model.instance.gameEvent.onUnitCreateShadowClone.AddListener(OnUnitCreatedShadowClone);
            Model.instance.gameEvent.onUnitSummon.AddListener(OnUnitSummon);
            Model.instance.gameEvent.onAttackSplited.AddListener(OnAttackSplited);
            Model.instance.gameEvent.onSplashAttack.AddListener(OnSplashAttack);
        }
        //=====================================================
        //████████████████ O V E R R I D E	███████████████████
        //=====================================================

        public override void OnAddActor(Actor actor)
        {
            // unit is null for actors that are not UnitActor; a unit with skills starts with its
            // first skill selected.
            UnitActor unit = actor as UnitActor;
            if(unit != null && unit.skillComponent.skillList.Count > 0)
            {
                unit.skillComponent.currentSkill = unit.skillComponent.skillList[0];
            }

            //pool attack actor
            AttackActor attackActor = actor as AttackActor;
            // Attack actors are kept so HideAllAttack can deactivate them at game end, and they
            // skip the shield and summon setup below.
            if(attackActor != null)
            {
                cachedAttackActor.Add(actor);
                return;
            }

            //check shield unit component
            ShieldUnitComponent shieldUnitComponent = actor.GetComponent<ShieldUnitComponent>();
            if(shieldUnitComponent != null)
            {
                // Shield units are spawned when the actor is added, so OnUnitBeingAttacked can
                // check them from the first hit on.
                shieldUnitComponent.SpawnShields();
            }
            //summon component
            SummonComponent summonComponent = actor.GetComponent<SummonComponent>();
            if(summonComponent != null)
            {
                summonComponent.Init();
                // The summon coroutine runs on the unit itself, which also needs the unit to be a
                // UnitActor.
                unit.StartCoroutine(SummonEnumerator(unit, summonComponent));
            }
        }

        /// <summary>
        /// Drops attack actors from the cache that HideAllAttack walks.
        /// </summary>
        public override void OnRemoveActor(Actor actor)
        {
            //unpool attack actor
            AttackActor attackActor = actor as AttackActor;
            if(attackActor != null)
            {
                cachedAttackActor.Remove(actor);
            }
        }
        //=====================================================
        //███ M E T H O D S ███
        //=====================================================
        private void StartCalculateDamage()
        {
            // Runs on onStartStage; until then OnUnitSpawnAttack returns null and
            // OnUnitBeingAttacked ignores hits.
            attackAble = true;
        }

        /// <summary>
        /// Runs on both stage clear and game over: it stops new attacks and hits and deactivates
        /// every cached attack actor.
        /// </summary>
        private void OnGameEnded()
        {
            attackAble = false;
            HideAllAttack();
        }

        /// <summary>
        /// Called once per frame by the update system: buffs tick first, then damage-over-time
        /// effects.
        /// </summary>
        public void OnUpdate(float deltaTime)
        {
            UpdateAllBuff(deltaTime);
            UpdateDamagePersecond(deltaTime);
        }
        private void UpdateAllBuff(float deltaTime)
        {
            // Loops to the cached count instead of Count, so a buff added while this loop runs is
            // not ticked until the next frame.
            for (int i = 0; i < updateBuffNumber; i++)
            {
                updateBuffList[i].OnUpdate(deltaTime);
            }
        }
        private void UpdateDamagePersecond(float deltaTime)
        {
            // The loop runs backwards so RemoveAt(i) does not skip the next element.
            // damagePerSecondNumbers must stay equal to the list count.
            for (int i = damagePerSecondNumbers - 1; i >= 0; i--)
            {
                // Two timers run on each component: periodCount measures its whole lifetime,
                // frequenceCount the time to the next tick.
                damagePerSecondComponents[i].periodCount += Time.deltaTime;
                damagePerSecondComponents[i].frequenceCount += Time.deltaTime;

                // Example: frequency 0.5 and a 0.016 s frame ticks about every 32 frames; the
                // timer is reset to 0 and not reduced by 0.5, so the time past the threshold is
                // dropped.
                if(damagePerSecondComponents[i].frequenceCount> damagePerSecondComponents[i].frequency)
                {
                    damagePerSecondComponents[i].frequenceCount = 0f;
                    // A tick deals raw damage through OnUnitDirectDamage, skipping shield,
                    // block, evade, crit and defence, and it does not check attackAble.
                    OnUnitDirectDamage(damagePerSecondComponents[i].owner, damagePerSecondComponents[i].damage);
                }

                // Once the lifetime passes period, the component is destroyed on the unit and
                // removed here, so a later hit with damage over time adds a new one.
                if (damagePerSecondComponents[i].periodCount> damagePerSecondComponents[i].period)
                {
                    Object.Destroy(damagePerSecondComponents[i]);
                    //pool
                    damagePerSecondComponents.RemoveAt(i);
                    damagePerSecondNumbers--;
                }
            }
        }

        /// <summary>
        /// The buff data is cloned first, so each unit owns its own copy and the instance passed in
        /// is not changed by OnAddedTo.
        /// </summary>
        private void OnUnitAddBuff(UnitActor unit ,BuffData buffData)
        {
            BuffData buff = buffData.Clone();
            if(buff is IUpdate)
            {
                // Only the clone is registered for per-frame updates; this is the instance that
                // later removal must pass.
                updateBuffList.Add(buff as IUpdate);
                updateBuffNumber = updateBuffList.Count;
            }

            // OnAddedTo runs before the buff joins the unit's buffList.
            buff.OnAddedTo(unit);
            unit.buffComponent.buffList.Add(buff);
        }

        /// <summary>
        /// Removal matches by reference, so buffData must be the clone stored on the unit, not the
        /// shared data passed to OnUnitAddBuff.
        /// </summary>
        private void OnUnitRemoveBuff(UnitActor unit, BuffData buffData)
        {
            buffData.OnRemoveFrom(unit);
            unit.buffComponent.buffList.Remove(buffData);
            if(buffData is IUpdate)
            {
                unit.buffComponent.updateBuffList.Remove(buffData as IUpdate);
                updateBuffList.Remove(buffData as IUpdate);
                updateBuffNumber = updateBuffList.Count;
            }
        }

        /// <summary>
        /// Buffs removed here also leave the system's updateBuffList and the unit's updateBuffList.
        /// </summary>
        private void OnUnitRemoveAllBuff(UnitActor unit)
        {
            // Each buff gets OnRemoveFrom and then Destructor; a buff that is not IUpdate removes
            // null from updateBuffList, which does nothing.
            var count = unit.buffComponent.buffList.Count;
            for (int i = 0; i < count; i++)
            {
                unit.buffComponent.buffList[i].OnRemoveFrom(unit);
                unit.buffComponent.buffList[i].Destructor();
                updateBuffList.Remove(unit.buffComponent.buffList[i] as IUpdate);
            }
            // The lists are cleared after the loop and not inside it, so the indices stay valid
            // while iterating.
            unit.buffComponent.buffList.Clear();
            unit.buffComponent.updateBuffList.Clear();
            updateBuffNumber = updateBuffList.Count;
        }

        /// <summary>
        /// Applies a fixed amount with no crit, and the damage text appears at the unit's own
        /// position, not at an attack's.
        /// </summary>
        private void OnUnitDirectDamage(UnitActor damageTaker, float _damage)
        {
            // A dead unit takes no more ticks; a tick that kills runs the death, split and onUnitDie.
            if (damageTaker.IsDeath())
                return;
            // A new DamageData with isCritical false makes CreateDamageText pick the default text
            // prefab.
            DamageData data = new DamageData();
            data.totalDamage = _damage;
            data.isCritical = false;
            //calculate
            int actualDamage = damageTaker.TakeDamage(data);
            CreateDamageText(data, actualDamage, damageTaker.cachedTransform.position);
            if (damageTaker.IsDeath())
            {
                damageTaker.OnDeath();
                TrySplitActor(damageTaker);
                Model.instance.gameEvent.onUnitDie.Invoke(damageTaker);
            }
        }
        /// <summary>
        /// Who is being attacked?
        /// How damage taker get damage?
        /// </summary>
        private void OnUnitBeingAttacked(UnitActor damageTaker, AttackActor attack)
        {
            // Hits are ignored before stage start and after stage end, and also when the attack
            // has no live owner.
            if (!attackAble) return;
            if(attack.owner == null ||attack.owner.IsDeath())
                return;

            // Units of the same unitType never damage each other.
            if(attack.owner.unitType == damageTaker.unitType)
            {
                return;
            }
            //check sheild contain
            //In some stage, each enemy will have a shield that could prevent doing damage to original health.
            ShieldUnitComponent shieldUnitComponent = damageTaker.GetComponent<ShieldUnitComponent>();
            // While any shield unit is alive, the hit is fully cancelled and shows the guarded
            // text; damage reaches health only after all shields die.
            if(shieldUnitComponent != null &&! shieldUnitComponent.IsAllShieldUnitDeath())
            {
                CreateMessageText(ShieldText, attack.cachedTransform.position);
                return;
            }
            //check block or evade chance
            float random = Random.Range(0, 100);
            if (random < damageTaker.defendComponent.blockChance)
            {
                CreateMessageText(BlockText, attack.cachedTransform.position);
                return;
            }

            // Evade is rolled again only when the block roll failed.
            random = Random.Range(0, 100);
            if (random < damageTaker.defendComponent.evadeChance)
            {
                CreateMessageText(EvadeText, attack.cachedTransform.position);
                return;
            }

            //calculate equipment
            UnitActor attacker = attack.owner;
            DamageData data = CreateDamageData(attacker, attack);
            //calculate passive skill 
            data.totalDamage *= attacker.attackComponent.damageMultiplier;

            //calculate critical damage and chance
            random = Random.Range(0, 100);
            // On a crit, 30 with criticalDamage 2 becomes 60, the crit event fires, and the
            // attacker's maxHP (not hp) grows by increaseHPAmountOnCrit.
            if (random < attacker.attackComponent.criticalChance)
            {
                data.isCritical = true;
                data.totalDamage *= attacker.attackComponent.criticalDamage;

                //notice crit
                Model.instance.gameEvent.onUnitCrit.Invoke(attacker);
                //increase hp;
                attacker.hpComponent.maxHP += attacker.hpComponent.increaseHPAmountOnCrit;
            }

            //calculate defend stats
            data.totalDamage -= (damageTaker.defendComponent.defendPower + damageTaker.defendComponent.defendPerTotalDamage * damageTaker.totalDamageTaken);
            //make sure damage is above zero.
            data.totalDamage = Mathf.Max(1f, data.totalDamage);

            //take damage
            int actualDamage = damageTaker.TakeDamage(data);
            //=========================================
            //lifesteal
            LifeStealComponent lifeStealComponent = attacker.GetComponent<LifeStealComponent>();
            if(lifeStealComponent != null)
            {
                // Example: lifeStealPercentage 0.2 and 45 actual damage heals 9, which goes
                // through HealUnit and so is further scaled by the attacker's healMultiplier.
                float healAmount = lifeStealComponent.lifeStealPercentage * actualDamage;
                Model.instance.gameEvent.onUnitHeal.Invoke(attacker, healAmount);
            }
            //=========================================
            //wake
            WakeDamageTakerFromSleep(actualDamage, damageTaker);
            //create damage text
            CreateDamageText(data, actualDamage, attack.cachedTransform.position);
            //check death
            if (damageTaker.IsDeath())
            {
                //death effect
                if(damageTaker.deathParticle != null)
                {
                    // The pooled death effect is placed at the dead unit and hidden again after
                    // deathParticleTime.
                    GameObject effect = Model.instance.gameFunction.GetPoolInstance(damageTaker.deathParticle);
                    Model.instance.gameEvent.onSpawnEffect.Invoke(effect);
                    effect.transform.position = damageTaker.cachedTransform.position;
                    Model.instance.gameEvent.onRegisterAutoHideObject.Invoke(effect, damageTaker.deathParticleTime);
                }
                // OnDeath, then split, then onUnitDie: the death is handled before listeners hear
                // of it.
                damageTaker.OnDeath();
                //split
                TrySplitActor(damageTaker);
                Model.instance.gameEvent.onUnitDie.Invoke(damageTaker);
                // A killing hit stops here, so armor break, onUnitTakeDamage, knockback, damage
                // over time and splash only follow hits that leave the target alive.
                return;
            }
            //calculate armor break
            ArmorBreakComponent armorBreakComponent = attacker.GetComponent<ArmorBreakComponent>();
            if(armorBreakComponent != null)
            {
                // The chosen amount depends on data.isCritical and is taken straight off
                // defendPower, with no lower bound.
                float amount = data.isCritical ? armorBreakComponent.armorBreakPower : armorBreakComponent.armorBreakPower * 2;
                damageTaker.defendComponent.defendPower -= amount;
            }

            //notice take damage
            Model.instance.gameEvent.onUnitTakeDamage.Invoke(damageTaker);

            //==================================================
            TryPushDamageTaker(attack, damageTaker);
            TryPushDamagePersecondToUnit(attack, damageTaker);
            TrySplashDamage(attack);
        }

        /// <summary>
        /// A sleeping unit wakes only when the hit dealt a non-zero amount.
        /// </summary>
        private void WakeDamageTakerFromSleep(int damage, UnitActor damageTaker)
        {
            if(damage != 0 && damageTaker.statusComponent.status == StatusType.Sleeping)
            {
                damageTaker.statusComponent.status = StatusType.Normal;
            }
        }

        //======================================================
        private DamageData CreateDamageData(UnitActor attacker, AttackActor attack)
        {
            // Base damage is the value SetupDamageWithOwner or SetupDamageWithOtherAttack stored
            // on the attack when it was spawned.
            DamageData data = new DamageData();
            //cal1 chegue attack
            data.totalDamage = attack.damage;
            //cal1 critical
            data.isCritical = false;
            return data;
        }

        private void CreateDamageText(DamageData data, int damage, Vector3 position)
        {
            // Crits use their own text prefab; the text is pooled and returned after
            // damageTextLife seconds.
            GameObject damageTextPrefab = data.isCritical ? Model.instance.resourcesData.criticalDamageText : Model.instance.resourcesData.defaultDamageText;
            GameObject go = Model.instance.gameFunction.GetPoolInstance(damageTextPrefab);
            go.transform.position = position;

            DamageText text = go.GetComponent<DamageText>();
            text.SetDamage(damage);
            Model.instance.gameEvent.onRegisterAutoHideObject.Invoke(text.gameObject, damageTextLife);
        }

        /// <summary>
        /// Uses the normal damage text prefab but shows a word instead of a number.
        /// </summary>
        private void CreateMessageText(string message, Vector3 position)
        {
            GameObject damageTextPrefab = Model.instance.resourcesData.defaultDamageText;
            GameObject go = Model.instance.gameFunction.GetPoolInstance(damageTextPrefab);
            go.transform.position = position;

            DamageText text = go.GetComponent<DamageText>();
            text.SetText(message);
            Model.instance.gameEvent.onRegisterAutoHideObject.Invoke(text.gameObject, damageTextLife);
        }

        /// <summary>
        /// Used by HealUnit for heals of at least 5.
        /// </summary>
        private void CreateHealText(int amount, Vector3 position)
        {
            GameObject damageTextPrefab = Model.instance.resourcesData.healText;
            GameObject go = Model.instance.gameFunction.GetPoolInstance(damageTextPrefab);
            go.transform.position = position;

            DamageText text = go.GetComponent<DamageText>();
            text.SetDamage(amount);
            Model.instance.gameEvent.onRegisterAutoHideObject.Invoke(text.gameObject, damageTextLife);
        }

        private void TrySplitActor(UnitActor unit)
        {
            // Units without a SplitComponent leave nothing behind when they die.
            SplitComponent splitComponent = unit.GetComponent<SplitComponent>();
            if(splitComponent == null)
            {
                return;
            }
            //unit
            UnitActor splitUnit = Object.Instantiate(splitComponent.unitActor);
            // Split pieces are always set up as Monster, whatever type the dead unit had.
            splitUnit.Init(UnitType.Monster);

            // Pieces are placed relative to where the dead unit was.
            Vector3 position = unit.cachedTransform.position;
            //setup posotoin
            int length = splitComponent.splitPositions.Length;
            for (int i = 0; i < length; i++)
            {
                // The first offset moves the unit already instantiated, and every later offset
                // clones that unit; 3 offsets give 3 pieces. If splitPositions is empty, the one
                // instantiated unit keeps the position it was instantiated with.
                if(i == 0)
                {
                    splitUnit.transform.position = position + splitComponent.splitPositions[i];
                    continue;
                }
                UnitActor other = Object.Instantiate(splitUnit);
                other.transform.position = position+ splitComponent.splitPositions[i];
                other.Init(UnitType.Monster);
            }
        }

        //calculate special power
        #region cal special power
        private void TryPushDamageTaker(AttackActor attackActor, UnitActor damageTaker)
        {
            // Knockback comes from the attacker's ForceComponent, not from the attack; a zero or
            // negative force disables it.
            ForceComponent forceComponent = attackActor.owner.GetComponent<ForceComponent>();
            if(forceComponent == null || forceComponent.forceValue <=0f)
            {
                return;
            }

            int random = Random.Range(0, 100);
            // Pushes when the 0 to 99 roll is at most forceChance, so forceChance 30 pushes on 31
            // of the 100 rolls.
            if(random > forceComponent.forceChance)
            {
                return;
            }

            // The push target is always toward world +z by forceValue, whatever the attack's
            // direction; the move is left to the onUnitPushed listener.
            Vector3 position = damageTaker.cachedTransform.position + Vector3.forward * forceComponent.forceValue;
            Model.instance.gameEvent.onUnitPushed.Invoke(damageTaker.moveComponent, position);
        }

        private void TryPushDamagePersecondToUnit(AttackActor actor, UnitActor target)
        {
            // Damage over time is carried by the attack actor itself, not by its owner.
            DamagePerSecondComponent attackDamagePerSecond = actor.GetComponent<DamagePerSecondComponent>();
            if(attackDamagePerSecond == null)
            {
                return;
            }

            DamagePerSecondComponent targetDamagePerSecond = target.GetComponent<DamagePerSecondComponent>();
            //init
            if(targetDamagePerSecond == null)
            {
                // The first such hit adds a component to the target and registers it here so
                // UpdateDamagePersecond ticks it.
                targetDamagePerSecond = target.gameObject.AddComponent<DamagePerSecondComponent>();
                // pool
                damagePerSecondComponents.Add(targetDamagePerSecond);
                damagePerSecondNumbers++;
            }

            //override
            //damage and time
            targetDamagePerSecond.damage = Mathf.Max(targetDamagePerSecond.damage, attackDamagePerSecond.damage);
            targetDamagePerSecond.period += attackDamagePerSecond.period;
            //frequency
            targetDamagePerSecond.frequency = Mathf.Min(attackDamagePerSecond.frequency, targetDamagePerSecond.frequency);
            //update owner
            targetDamagePerSecond.owner = target;
        }

        private void TrySplashDamage(AttackActor actor)
        {
            // The chance comes from the attacker's SplashComponent; a roll at most splashChance
            // triggers it.
            SplashComponent splashComponent = actor.owner.GetComponent<SplashComponent>();
            if(splashComponent == null)
            {
                return;
            }
            //chance
            int random = Random.Range(0, 100);
            if (random > splashComponent.splashChance)
            {
                return;
            }
            OnSplashAttack(actor, splashComponent);
        }

        /// <summary>
        /// Also a direct listener for onSplashAttack: it spawns the splash object at the hit point
        /// with speed 0 and copies the hit attack's damage.
        /// </summary>
        private void OnSplashAttack(AttackActor actor, SplashComponent splash)
        {
            Vector3 inPosition = actor.cachedTransform.position;
            // When attackAble is false this returns null, and SetupDamageWithOtherAttack then does
            // nothing.
            AttackActor attack = OnUnitSpawnAttack(actor.owner, splash.splashObject, inPosition, inPosition, 0f);
            SetupDamageWithOtherAttack(actor, attack);
        }

        //split actor
        private void OnAttackSplited(SplitAttackActor actor)
        {
            // The parent shot is hidden and its children start from where it was.
            actor.gameObject.SetActive(false);
            Vector3 startPosition = actor.cachedTransform.position;

            int length = actor.splitPositions.Count;
            for (int i = 0; i < length; i++)
            {
                //new position
                Vector3 position = actor.splitPositions[i] + startPosition;
                //spawn
                AttackActor attack = OnUnitSpawnAttack(actor.owner, actor.splitAttackActor, startPosition,position, actor.speed);
                SetupDamageWithOtherAttack(actor, attack);

            }
        }

        /// <summary>
        /// Plays the intro animation from the start on layer 0 and reports the action as finished,
        /// even when the unit has no ShadowCloneComponent.
        /// </summary>
        private void OnUnitCreatedShadowClone(UnitActor unitActor)
        {
            ShadowCloneComponent shadowCloneComponent = unitActor.GetComponent<ShadowCloneComponent>();
            if(shadowCloneComponent != null)
            {
                shadowCloneComponent.CreateShadowClone();
            }

            Model.instance.gameEvent.onActorFinishedAction.Invoke(unitActor);
            unitActor.animator.Play("Intro", 0, 0);
            
        }

        private void OnUnitSummon(UnitActor unit)
        {
            SummonComponent summonComponent = unit.GetComponent<SummonComponent>();
            if(summonComponent == null)
            {
                return;
            }

            // The coroutine runs on the unit, so it stops if the unit's object is deactivated.
            unit.StartCoroutine(SummonEnumerator(unit, summonComponent));
        }

        private IEnumerator SummonEnumerator(UnitActor actor,  SummonComponent summonComponent)
        {

           // The summon data is picked by selectedIndex, which must be a valid index into
           // summonDatas.
           var summonData  = summonComponent.summonDatas[summonComponent.selectedIndex];
            //move to position
            Model.instance.gameEvent.onUnitMove.Invoke(actor.moveComponent, summonData.summonerStandPosition);

            // A fixed two-second wait separates the move order from the summon.
            yield return new WaitForSeconds(2f);

            summonComponent.Summon();
            // Cleared only after the summon, so a summon that is cut short leaves shouldSummon as
            // it was.
            summonComponent.shouldSummon = false;
        }
        #endregion
        //Skill
        #region Skill
        public void OnUnitActivateSkill(UnitActor unit, Vector3 targetPosition)
        {
            // Called through onUnitActiveSkill; the whole skill sequence runs as a coroutine on
            // the acting unit.
            unit.StartCoroutine(SkillEnumerator(unit, targetPosition));
        }

        protected virtual IEnumerator SkillEnumerator(UnitActor unitActor, Vector3 position)
        {
            // Death is checked before the animation and again after attackDelay, since the unit
            // may die during the wait. If either check stops the coroutine, onActorFinishedAction
            // is not raised.
            if(unitActor == null || unitActor.IsDeath())
                yield break;


            unitActor.animator.Play("Attack");

            var wait = new WaitForSeconds(unitActor.attackDelay);
            yield return wait;

            if(unitActor == null || unitActor.IsDeath()) 
                yield break;
            //detect attack type
            switch (unitActor.skillComponent.currentSkill.skillType)
            {
                case SkillType.DeafultAttack:
                case SkillType.BigShotAttack:
                    // Not a coroutine: the shot spawns at once, without a yield.
                    DefaultSkillAttack(unitActor, position);
                    break;
                case SkillType.MultiCastAttack:
                    yield return MultiCastSkillEnumerator(unitActor, position);
                    break;
                case SkillType.MultiFire:
                    yield return MultiFireAttackEnumerator(unitActor, position);
                    break;
                case SkillType.Heal:
                    var healSkill = unitActor.skillComponent.currentSkill;
                    // Heal power comes from the same overridePower or defaultPower fields that
                    // other skills use as shot counts.
                    float healAmount = unitActor.skillComponent.isOverrided ? healSkill.overridePower : healSkill.defaultPower;
                    Model.instance.gameEvent.onUnitHeal.Invoke(unitActor, healAmount);
                    break;
                case SkillType.Rain:
                    yield return RainAttackEnumerator(unitActor);
                    break;
                case SkillType.RainTarget:
                    yield return RainTargetAttackEnumerator(unitActor, position);
                    break;
            }

            // Control returns to the caller's turn logic here, through onActorFinishedAction.
            unitActor.animator.Play("Idle");
            Model.instance.gameEvent.onActorFinishedAction.Invoke(unitActor);
        }
        /// <summary>
        /// Creates an attack
        /// </summary>
        /// <param name="owner"></param>
        public AttackActor OnUnitSpawnAttackWithSkill(UnitActor owner, Vector3 position, Vector3 targetPosition)
        {
            // Returns null for a null owner, and OnUnitSpawnAttack also returns null after the
            // stage ends.
            if(owner == null)
                return null;

            SkillData currentSkill = owner.skillComponent.currentSkill;
            // An overridden skill fires its override prefab instead of the default one.
            GameObject attack = owner.skillComponent.isOverrided ? currentSkill.overrideAttackObject : currentSkill.attackObjectPrefab;

            AttackActor attackActor = OnUnitSpawnAttack(owner,attack, position, targetPosition, currentSkill.bulletSpeed);
            // Damage is set right after spawning; the projectile's flight waits at least until
            // fireDelay in ShootAttackEnumerator.
            SetupDamageWithOwner(owner, attackActor);
            return attackActor;
        }

        public AttackActor OnUnitSpawnAttack(UnitActor owner, GameObject attackPrefab, Vector3 position, Vector3 targetPosition, float skillSpeed)
        {     
            // Returns null once attackAble is false; SetupDamageWithOwner and
            // SetupDamageWithOtherAttack check for null.
            if(!attackAble)
                return null;

            // The attack object comes from the pool, and its prefab must carry an AttackActor
            // component.
            GameObject attackObject = Model.instance.gameFunction.GetPoolInstance(attackPrefab);
            Model.instance.gameEvent.onSpawnEffect.Invoke(attackObject);

            Actor actor = attackObject.GetComponent<Actor>();
            actor.cachedTransform.position = position;

            AttackActor attackActor = actor as AttackActor;
            // Init binds the owner, which hit handling later uses for team checks and the
            // attacker's stats.
            attackActor.Init(owner);

            // The flight coroutine runs on the attack itself, so deactivating the attack stops it.
            attackActor.StartCoroutine(ShootAttackEnumerator(attackActor, targetPosition, skillSpeed));

            return attackActor;
        }

        protected IEnumerator ShootAttackEnumerator(AttackActor actor, Vector3 targetPosition, float speed)
        {
            // The projectile waits fireDelay at its spawn point before it moves; if the owner has
            // gone by then it is hidden.
            yield return new WaitForSeconds(actor.fireDelay);

            if(actor.owner == null)
            {
                actor.gameObject.SetActive(false);
                yield break;
            }

            // The aim point is flattened to the owner's height, so shots fly level; rain starts
            // above, so it falls toward that height.
            targetPosition.y = actor.owner.cachedTransform.position.y;
            actor.movementSpeed = speed;
            switch (actor.shootingStyle)
            {
                case ShootingStyle.FireTowardPosition:
                    Vector3 direction = targetPosition - actor.cachedTransform.position;
                    direction = direction.normalized;
                    actor.rigid.velocity = direction * speed;
                break;
                // Speed is set as a fixed rigidbody velocity, so the motion stays constant until
                // something else changes it.
                case ShootingStyle.ForwardDirectionOfOwner:
                    actor.rigid.velocity = actor.owner.cachedTransform.forward * speed;
                break;
                case ShootingStyle.StraightLineOnly:
                    var ownerDirection = actor.owner.cachedTransform.forward;
                    // The owner's facing is snapped to world +z or -z by the sign of its z part,
                    // so this style never moves sideways.
                    if(ownerDirection.z > 0)
                        ownerDirection = Vector3.forward;
                    else
                        ownerDirection = Vector3.back;
                    actor.rigid.velocity = ownerDirection * speed;
                break;
                case ShootingStyle.DistanceDirectionFromOwner:
                    // Moves outward along the line from owner to spawn point, which suits spawn
                    // points offset from the owner.
                    Vector3 differenceDirection = actor.cachedTransform.position - actor.owner.cachedTransform.position;
                    actor.rigid.velocity = differenceDirection.normalized * speed;
                break;
                case ShootingStyle.Area:
                // Area attacks stay where they spawned.
                actor.rigid.velocity = Vector3.zero;
                break;
            }
        }

        public void HideAllAttack()
        {
            // Only deactivates the cached attacks; they stay in cachedAttackActor, since
            // OnRemoveActor handles removal.
            int count = cachedAttackActor.Count;
            for (int i = 0; i < count; i++)
            {
                cachedAttackActor[i].gameObject.SetActive(false);
            }
        }
        #region Setup damage
        private void SetupDamageWithOwner(UnitActor actor, AttackActor attack)
        {
            if(actor == null || attack == null)
                return;

            SkillData skillData = actor.skillComponent.currentSkill;
            if(skillData == null)
                return;
            // Example: attackPower 10 plus extraPower 2 gives 12, and a BigShot skill with
            // defaultPower 5 adds 5 for 17.
            attack.damage = actor.attackComponent.attackPower + skillData.extraPower;
            //big shot skill
            if(actor.skillComponent.currentSkill.skillType == SkillType.BigShotAttack)
            {
                //bonus skill data
                attack.damage += actor.skillComponent.isOverrided ? skillData.overridePower : skillData.defaultPower;
            }
        }

        /// <summary>
        /// Child attacks (split, splash) copy the parent's damage, not the owner's current stats.
        /// </summary>
        private void SetupDamageWithOtherAttack(AttackActor origin,AttackActor target)
        {
            if(origin == null || target == null)
                return;

            target.damage = origin.damage;
        }
        #endregion
        #region skill enumerator
        /// <summary>
        /// Shoot a bullet forward of unit's position
        /// </summary>
        /// <param name="actor"></param>
        /// <param name="targetPosition"></param>
        private void DefaultSkillAttack(UnitActor actor, Vector3 targetPosition)
        {
            // The shot starts offsetDistance in front of the unit.
            Vector3 startPosition = GetDefaultAttackPosition(actor);
            OnUnitSpawnAttackWithSkill(actor, startPosition, targetPosition);
        }
        /// <summary>
        /// Shoots a number of bullets straightly forward of the unit's position
        /// </summary>
        /// <param name="actor"></param>
        /// <param name="position"></param>
        private IEnumerator MultiCastSkillEnumerator(UnitActor actor, Vector3 position)
        {
            SkillData skill = actor.skillComponent.currentSkill;
            // The power value is cut to an int and used as a shot count: 3.7 gives 3 shots.
            int number = (int)(actor.skillComponent.isOverrided ? skill.overridePower : skill.defaultPower);
            var wait = new WaitForSeconds(actor.skillComponent.currentSkill.delayBetweenAttack);

            var startPosition = GetDefaultAttackPosition(actor);
            // All shots start from the same point and aim at the same target, one wait apart.
            for (int i = 0; i < number; i++)
            {
                OnUnitSpawnAttackWithSkill(actor, startPosition, position);
                yield return wait;

                // This check follows the wait, so the first shot is always fired.
                if(actor == null)
                    yield break;
            }
        }
        /// <summary>
        /// Fires multiple bullets in each predetermined direction of attack.
        /// </summary>
        /// <param name="actor"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        private IEnumerator MultiFireAttackEnumerator(UnitActor actor, Vector3 position)
        {
            SkillData skill = actor.skillComponent.currentSkill;
            // Shots cycle through the attack points: 3 points and 5 shots use points 0, 1, 2, 0,
            // 1.
            Vector3[] startPositions = GetMultiFireAttackPosition(actor);
            int number = (int)(actor.skillComponent.isOverrided? skill.overridePower: skill.defaultPower);
            var wait = new WaitForSeconds(actor.skillComponent.currentSkill.delayBetweenAttack);

            int length = startPositions.Length;
            for (int i = 0; i < number; i++)
            {
                OnUnitSpawnAttackWithSkill(actor, startPositions[i %  length], position );
                yield return wait;
                if(actor == null)
                    yield break;
            }
        }

        private IEnumerator RainAttackEnumerator(UnitActor actor)
        {
            SkillData skill = actor.skillComponent.currentSkill;
            // Each drop lands at a random point in the fixed field area, starting rainHeight above
            // the caster and aimed straight down.
            int number = (int)(actor.skillComponent.isOverrided? skill.overridePower: skill.defaultPower);
            var wait = new WaitForSeconds(actor.skillComponent.currentSkill.delayBetweenAttack);
            float ownerHeightY = actor.cachedTransform.position.y;
            float heightY = rainHeight + ownerHeightY;
            for (int i = 0; i < number; i++)
            {                
                float startX = UnityEngine.Random.Range(-clampXPositionRange, clampXPositionRange);
                float startZ = UnityEngine.Random.Range(minZPositionRange, maxZPositionRange);
                var startPos = new Vector3(startX, heightY, startZ);

                var pos = new Vector3(startX, ownerHeightY, startZ);

                OnUnitSpawnAttackWithSkill(actor, startPos, pos);
                yield return wait;

                if(actor == null)
                    yield break;
            }
        }

        private IEnumerator RainTargetAttackEnumerator(UnitActor actor, Vector3 position)
        {
            SkillData skill = actor.skillComponent.currentSkill;
            int number = (int)(actor.skillComponent.isOverrided ? skill.overridePower : skill.defaultPower);
            var wait = new WaitForSeconds(actor.skillComponent.currentSkill.delayBetweenAttack);
            // Overridden uses rangeSmall (10), otherwise rangeBig (15): a square of that
            // half-width around the target.
            float radius = actor.skillComponent.isOverrided ? rangeSmall : rangeBig;

            float ownerHeightY = actor.cachedTransform.position.y;
            float heightY = rainHeight + ownerHeightY;

            for (int i = 0; i < number; i++)
            {
                // Checked before each shot, unlike the other loops, so nothing fires if the actor
                // is gone.
                if(actor == null)
                    yield break;

                float startX = UnityEngine.Random.Range(-radius, radius);
                float startZ = UnityEngine.Random.Range(-radius, radius);
                // Start and aim share the same x and z offset, so each drop falls vertically onto
                // its point.
                var startPos = new Vector3(startX, heightY, startZ) + position;

                var pos = new Vector3(startX, ownerHeightY, startZ) + position;

                OnUnitSpawnAttackWithSkill(actor, startPos, pos);
                yield return wait;
            }
        }
        #endregion

        /// <summary>
        /// Listener for onUnitHeal, used by heal skills and lifesteal.
        /// </summary>
        private void HealUnit(UnitActor actor, float healAmount)
        {
            float newAmount = healAmount * actor.hpComponent.healMultiplier;
            // The threshold tests the raw amount, before healMultiplier: 4 with a multiplier of 2
            // heals 8 with no text or effect.
            if(healAmount >= 5)
            {
                CreateHealText((int)newAmount, actor.cachedTransform.position + new Vector3(0, 2f, -3f));
                //effect
                var effect = Model.instance.gameFunction.GetPoolInstance(Model.instance.resourcesData.healEffect);
                Model.instance.gameEvent.onSpawnEffect.Invoke(effect);
                effect.transform.position = actor.cachedTransform.position;
                Model.instance.gameEvent.onRegisterAutoHideObject.Invoke(effect, 1f);
            }
            actor.hpComponent.hp += newAmount;
            // Healing never goes above maxHP.
            actor.hpComponent.hp = Mathf.Min( actor.hpComponent.hp, actor.hpComponent.maxHP);
        }
        #endregion

        /// <summary>
        /// The point offsetDistance in front of the unit along its forward.
        /// </summary>
        private static Vector3 GetDefaultAttackPosition(UnitActor actor)
        {
            return actor.cachedTransform.position + actor.cachedTransform.forward * actor.skillComponent.offsetDistance;
        }

        private static Vector3[] GetMultiFireAttackPosition(UnitActor actor)
        {
            var positions = new List<Vector3>();
            AttackPointComponent attackPointComponent = actor.GetComponent<AttackPointComponent>();
            if(attackPointComponent == null)
            {
                // Without attack points the unit's own position is the only start point, so the
                // modulo in MultiFireAttackEnumerator always has at least one entry.
                positions.Add(actor.cachedTransform.position);
                return positions.ToArray();
            }
            int length = attackPointComponent.attackPointTransforms.Count;
            for (int i = 0; i < length; i++)
            {
                positions.Add(attackPointComponent.attackPointTransforms[i].position);
            }
            return positions.ToArray();
        }

        /// <summary>
        /// Clears the shared attack and buff lists and removes every listener the constructor
        /// added, so events stop reaching this instance.
        /// </summary>
        public override void Destructor()
        {
            cachedAttackActor.Clear();
            updateBuffList.Clear();
            updateBuffNumber = 0;

            Model.instance.gameEvent.onStartStage.RemoveListener(StartCalculateDamage);
            Model.instance.gameEvent.onUnitActiveSkill.RemoveListener(OnUnitActivateSkill);
            Model.instance.gameEvent.onUnitBeingAttacked.RemoveListener(OnUnitBeingAttacked);

            Model.instance.gameEvent.onStageClearing.RemoveListener(OnGameEnded);
            Model.instance.gameEvent.onGameOvering.RemoveListener(OnGameEnded);

            Model.instance.gameEvent.onUnitAddBuff.RemoveListener(OnUnitAddBuff);
            Model.instance.gameEvent.onUnitRemoveBuff.RemoveListener(OnUnitRemoveBuff);
            Model.instance.gameEvent.onUnitRemoveAllBuff.RemoveListener(OnUnitRemoveAllBuff);
            Model.instance.gameEvent.onUnitHeal.RemoveListener(HealUnit);

            Model.instance.gameEvent.onUnitCreateShadowClone.RemoveListener(OnUnitCreatedShadowClone);
            Model.instance.gameEvent.onUnitSummon.RemoveListener (OnUnitSummon);
            Model.instance.gameEvent.onAttackSplited.RemoveListener(OnAttackSplited);
            Model.instance.gameEvent.onSplashAttack.RemoveListener(OnSplashAttack);
        }
    }
}
