/*
 * Central registry of named event channels shared through Model.instance.gameEvent, so producers
 * and consumers only agree on a field instead of holding references to each other. Each field is a
 * Communicator of matching arity. Apart from the three-argument class, every arity calls its
 * newest listener first, and Clear empties all channels at once.
 */
using UnityEngine;

namespace ZenroTia
{
    public class GameEvent{
        /// <summary>
        /// Raised by ApplicationManager whenever the application gains or loses focus.
        /// </summary>
        public Communicator<bool> onApplicationFocus = new Communicator<bool>();
        /// <summary>
        /// MasterSystem subscribes to these two to forward actors to its systems. Actor.OnDestroy
        /// raises the destroyed one unless the application is quitting.
        /// </summary>
        public Communicator<Actor> onAddedActor = new Communicator<Actor>();
        public Communicator<Actor> onDestroyedActor = new Communicator<Actor>();
        /// <summary>
        /// Stage loading: StageManager raises startLoadStage before it creates the stage object,
        /// and raises onFinishedLoadStage after the stage's start routine has finished.
        /// </summary>
        public Communicator startLoadStage = new Communicator();
        public Communicator onFinishedLoadStage = new Communicator();
        public Communicator onStartStage = new Communicator();
        public Communicator<GameObject> onUpdateClickGround = new Communicator<GameObject>();
        /// <summary>
        /// Gameplay channels for units, attacks, buffs, skills and spawned objects. Their parameter
        /// types fix what each raiser must pass; for example, onUnitBeingAttacked passes a
        /// UnitActor and an AttackActor.
        /// </summary>
        public Communicator<AMoveComponent, Vector3> onUnitMove = new Communicator<AMoveComponent, Vector3>();
        public Communicator<AMoveComponent, Vector3> onUnitPushed = new Communicator<AMoveComponent, Vector3>();
        public Communicator<UnitActor, AttackActor> onUnitBeingAttacked = new Communicator<UnitActor, AttackActor>();
        public Communicator<UnitActor> onUnitTakeDamage = new Communicator<UnitActor>();
        public Communicator<UnitActor> onUnitDie = new Communicator<UnitActor>();
        public Communicator<bool> onSetActiveMonsterHP = new Communicator<bool>();
        public Communicator<int> onUnitChangedSkill = new Communicator<int>();
        public Communicator<UnitActor, Vector3> onUnitActiveSkill = new Communicator<UnitActor, Vector3>();
        public Communicator<UnitActor> onUnitCreateShadowClone = new Communicator<UnitActor>();
        public Communicator<GameObject, GameObject> onGameObjectTriggered = new Communicator<GameObject, GameObject>();
        public Communicator<GameObject> onSpawnEffect = new Communicator<GameObject>();
        public Communicator<UnitActor, float> onUnitHeal = new Communicator<UnitActor, float>();
        public Communicator<UnitActor, BuffData> onUnitAddBuff = new Communicator<UnitActor, BuffData>();
        public Communicator<UnitActor, BuffData> onUnitRemoveBuff = new Communicator<UnitActor, BuffData>();
        public Communicator<UnitActor> onUnitRemoveAllBuff = new Communicator<UnitActor>();
        public Communicator<UnitActor, SkillData> onUnitAddedSkill = new Communicator<UnitActor, SkillData>();
        public Communicator<float> onMonsterSpeedChanged = new Communicator<float>();
        public Communicator onPlayerStaminaChanged = new Communicator();
        public Communicator<UnitActor> onUnitSummon = new Communicator<UnitActor>();
        public Communicator<float> onIncreaseCooldownReduction = new Communicator<float>();
        public Communicator<float> onIncreaseCooldownImmediateOnCrit = new Communicator<float>();
        public Communicator<UnitActor> onUnitCrit = new Communicator<UnitActor>();
        public Communicator<GameObject, float> onRegisterAutoHideObject = new Communicator<GameObject, float>();
        public Communicator<SplitAttackActor> onAttackSplited = new Communicator<SplitAttackActor>();
        public Communicator<AttackActor, SplashComponent> onSplashAttack = new Communicator<AttackActor, SplashComponent>();
        public Communicator<int> onAddGoldChance = new Communicator<int>();
        public Communicator<int> onAddHeartChance = new Communicator<int>();

        /// <summary>
        /// Turn and stage flow channels: actor turns, stage clearing, game over and reward
        /// selection.
        /// </summary>
        public Communicator<Actor> onActorTakingTurn = new Communicator<Actor>();
        public Communicator<Actor> onActorFinishedAction = new Communicator<Actor>();
        public Communicator onStageClearing = new Communicator();
        public Communicator<Stage> onStageCleared = new Communicator<Stage>();
        public Communicator onGameOvering = new Communicator();
        public Communicator onGameOvered = new Communicator();
        public Communicator<RewardCrystal> onPlayerSelectedCrystal = new Communicator<RewardCrystal>();
        public Communicator onPlayerFinishedSelectReward = new Communicator();
        public Communicator onPlayerClickedReportReward = new Communicator();

        /// <summary>
        /// Clears all 43 channels, so any new channel field must also be cleared here or its
        /// listeners survive this call. Only the listeners are dropped and the channel objects
        /// stay, so code holding a channel reference keeps a usable, empty channel.
        /// </summary>
        public void Clear(){
            onApplicationFocus.Clear();
            onAddedActor.Clear();
            onDestroyedActor.Clear();
            startLoadStage.Clear();
            onFinishedLoadStage.Clear();
            onStartStage.Clear();

            onUpdateClickGround.Clear();
            onUnitMove.Clear();
            onUnitPushed.Clear();
            onUnitBeingAttacked.Clear();
            onUnitTakeDamage.Clear();
            onUnitDie.Clear();
            onSetActiveMonsterHP.Clear();
            onUnitChangedSkill.Clear();
            onUnitActiveSkill.Clear();
            onUnitCreateShadowClone.Clear();
            onGameObjectTriggered.Clear();
            onSpawnEffect.Clear();
            onUnitHeal.Clear();
            onUnitAddBuff.Clear();
            onUnitRemoveBuff.Clear();
            onUnitRemoveAllBuff.Clear();
            onUnitAddedSkill.Clear();
            onMonsterSpeedChanged.Clear();
            onPlayerStaminaChanged.Clear();

            onUnitSummon.Clear();
            onIncreaseCooldownReduction.Clear();
            onIncreaseCooldownImmediateOnCrit.Clear();
            onUnitCrit.Clear();
            onRegisterAutoHideObject.Clear();
            onAttackSplited.Clear();
            onSplashAttack.Clear();
            onAddGoldChance.Clear();
            onAddHeartChance.Clear();
            onActorTakingTurn.Clear();
            onActorFinishedAction.Clear();

            onStageClearing.Clear();
            onStageCleared.Clear();
            onGameOvering.Clear();
            onGameOvered.Clear();
            onPlayerSelectedCrystal.Clear();
            onPlayerFinishedSelectReward.Clear();
            onPlayerClickedReportReward.Clear();
        }
    }
}
