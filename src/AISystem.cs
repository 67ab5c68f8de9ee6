namespace ZenroTia
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Picks an action for a monster each time it takes its turn. Every path must end in an action
    /// or onActorFinishedAction, or the turn never ends.
    /// </summary>
    public class AISystem : ASystem
    {
        bool isGameOver;
        /// <summary>
        /// Linecasts only hit the Monster layer, so they test for other monsters in the way.
        /// </summary>
        static int monsterCastMask = LayerMask.GetMask("Monster");

        /// <summary>
        /// Extra distance on top of the unit's movement range that still counts as close to the
        /// player.
        /// </summary>
        const float minPlayerDistance = 3f;
        const float unitWaitPeriod = 0.3f;
        WaitForSeconds unitWait;

        /// <summary>
        /// OnGameOver listens to onGameOvering, after which monsters pick no more actions.
        /// </summary>
        public AISystem()
        {
            Model.instance.gameEvent.onActorTakingTurn.AddListener(OnMonsterMakeTurn);
            Model.instance.gameEvent.onUnitTakeDamage.AddListener(OnUnitTakeDamage);
            Model.instance.gameEvent.onGameOvering.AddListener(OnGameOver);
            unitWait = new WaitForSeconds(unitWaitPeriod);
        }

        public void OnMonsterMakeTurn(Actor actor)
        {
            if (isGameOver == true)
            {
                return;
            }

            UnitActor unitActor = actor as UnitActor;
            AIComponent aI = actor.GetComponent<AIComponent>();
            // Non-AI actors are ignored and do not end the turn here.
            if (aI == null || unitActor == null)
            {
                return;
            }

            int actionIndex = SearchAIActionIndex(unitActor, aI);
            if (actionIndex == -1)
            {
                Model.instance.gameEvent.onActorFinishedAction.Invoke(unitActor);
                return;
            }

            OnAISelectedAction(unitActor, aI.strategies[actionIndex].actionType);
        }

        /// <summary>
        /// Returns the first strategy whose condition holds, so strategy order sets priority;
        /// returns -1 if none match. Distance uses only the z axis.
        /// </summary>
        private int SearchAIActionIndex(UnitActor unit, AIComponent ai)
        {
            int length = ai.strategies.Length;

            Vector3 unitPosition = unit.cachedTransform.position;
            Vector3 playerPosition = Model.instance.gameFunction.GetPlayerPosition();
            float playerDistance = Mathf.Abs(unitPosition.z - playerPosition.z);

            MovementRangeComponent movement = unit.GetComponent<MovementRangeComponent>();
            float movementRange = 0;
            if (movement != null)
            {
                movementRange = movement.movementRange;
            }

            // With a movement range of 5 the unit counts as close at 8 or less on z.
            float closeToPlayerDistance = movementRange + minPlayerDistance;

            for (int i = 0; i < length; i++)
            {
                switch (ai.strategies[i].conditionTypes)
                {
                    case AIConditionType.None:
                        return i;

                    case AIConditionType.CloseToPlayer:
                        if (playerDistance <= closeToPlayerDistance)
                        {
                            return i;
                        }
                        break;

                    case AIConditionType.FarFromPlayer:
                        if (playerDistance > closeToPlayerDistance)
                        {
                            return i;
                        }
                        break;

                    case AIConditionType.CanAttack:
                        // CanAttack needs an AttackRangeCommponent on the unit, or this throws.
                        AttackRangeCommponent attackRange = unit.GetComponent<AttackRangeCommponent>();
                        if (playerDistance <= attackRange.range)
                        {
                            return i;
                        }
                        break;

                    case AIConditionType.ShouldShadowClone:
                        ShadowCloneComponent shadow = unit.GetComponent<ShadowCloneComponent>();
                        if (shadow != null && shadow.shouldCreateShadowClone == true)
                        {
                            return i;
                        }
                        break;

                    case AIConditionType.ShouldSummon:
                        SummonComponent summon = unit.GetComponent<SummonComponent>();
                        if (summon != null && summon.ShouldSummon() == true)
                        {
                            return i;
                        }
                        break;

                    // Moves only when far from the player and the space behind is free. If the
                    // space in front holds a monster, or the player is out of attack range, it
                    // moves.
                    case AIConditionType.ShouldMove:
                        if (playerDistance <= closeToPlayerDistance)
                        {
                            continue;
                        }

                        // Casts from one unit above the feet so the ray starts clear of the
                        // ground.
                        Vector3 movementStartPosition = unitPosition + Vector3.up;
                        Vector3 movementBack = movementStartPosition + new Vector3(0, 0, -movementRange);
                        bool isMovementMaskHitBack = Physics.Linecast(movementStartPosition, movementBack, monsterCastMask);
                        if (isMovementMaskHitBack == true)
                        {
                            continue;
                        }

                        Vector3 movementFront = movementStartPosition + new Vector3(0, 1, movementRange);
                        bool isMovementMaskHitFront = Physics.Linecast(movementStartPosition, movementFront, monsterCastMask);
                        if (isMovementMaskHitFront == true)
                        {
                            return i;
                        }

                        AttackRangeCommponent attackRangeComponent = unit.GetComponent<AttackRangeCommponent>();
                        if (playerDistance > attackRangeComponent.range)
                        {
                            return i;
                        }

                        break;

                    default: 
                        break;
                }
            }

            return -1;
        }

        /// <summary>
        /// Turns the chosen action into an event. Only Wait and the default end the turn here; the
        /// other actions rely on their handlers to end it.
        /// </summary>
        private void OnAISelectedAction(UnitActor unit, AIActionType actionType)
        {
            Vector3 playerPosition = Model.instance.gameFunction.GetPlayerPosition();
            MovementRangeComponent movement = unit.GetComponent<MovementRangeComponent>();
            float movementRange = 0;
            if (movement != null)
            {
                movementRange = movement.movementRange;
            }

            switch (actionType)
            {
                case AIActionType.Wait:
                    unit.StartCoroutine(MakeUnitWait(unit));
                    return;

                case AIActionType.Attack:
                    Model.instance.gameEvent.onUnitActiveSkill.Invoke(unit, playerPosition);
                    return;

                case AIActionType.Heal: // 지금 현재는 하드코딩
                    Model.instance.gameEvent.onUnitActiveSkill.Invoke(unit, unit.cachedTransform.position);
                    return;
                    
                case AIActionType.Summon:
                    Model.instance.gameEvent.onUnitSummon.Invoke(unit);
                    return;

                case AIActionType.CreateShadowClone:
                    Model.instance.gameEvent.onUnitCreateShadowClone.Invoke(unit);
                    return;

                case AIActionType.MoveForward:
                    // hard coding
                    Vector3 movementForward = unit.cachedTransform.position + new Vector3(0, 0, -movementRange);
                    Model.instance.gameEvent.onUnitMove.Invoke(unit.moveComponent, movementForward);
                    return;

                case AIActionType.MoveBack:
                    // hard coding
                    Vector3 movementBack = unit.cachedTransform.position + new Vector3(0, 0, movementRange);
                    Model.instance.gameEvent.onUnitMove.Invoke(unit.moveComponent, movementBack);
                    return;

                case AIActionType.MoveLeft:
                    // hard coding
                    Vector3 movementLeft = unit.cachedTransform.position + new Vector3(-movementRange, 0, 0);
                    Model.instance.gameEvent.onUnitMove.Invoke(unit.moveComponent, movementLeft);
                    return;

                case AIActionType.MoveRight:
                    // hard coding
                    Vector3 movementRight = unit.cachedTransform.position + new Vector3(movementRange, 0, 0);
                    Model.instance.gameEvent.onUnitMove.Invoke(unit.moveComponent, movementRight);
                    return;
                    
                default:
                    Model.instance.gameEvent.onActorFinishedAction.Invoke(unit); 
                    return;
            }
        }

        private void OnUnitTakeDamage(UnitActor unitActor)
        {
            ShadowCloneComponent shadowCloneComponent = unitActor.GetComponent<ShadowCloneComponent>();
            if (shadowCloneComponent != null)
            {
                shadowCloneComponent.shouldCreateShadowClone = true;
            }
        }

        /// <summary>
        /// Waits for unitWaitPeriod and then picks an action again, so a Wait strategy repeats
        /// until another strategy's condition holds.
        /// </summary>
        IEnumerator MakeUnitWait(UnitActor unitActor)
        {
            yield return unitWait;

            // Stops any other coroutines on the unit before it acts again.
            unitActor.StopAllCoroutines();
            OnMonsterMakeTurn(unitActor);
        }

        private void OnGameOver()
        {
            isGameOver = true;
        }

        public override void Destructor()
        {
            Model.instance.gameEvent.onActorTakingTurn.RemoveListener(OnMonsterMakeTurn);
            Model.instance.gameEvent.onUnitTakeDamage.RemoveListener(OnUnitTakeDamage);
            Model.instance.gameEvent.onGameOvering.RemoveListener(OnGameOver);

            base.Destructor();
        }
    }
}
