/*
 * Gives every registered actor that has a TurnComponent a timer that fills with scaled frame time.
 * When a timer reaches turnPeriod, the actor is flagged busy and onActorTakingTurn fires; the
 * timer stays frozen until onActorFinishedAction resets it to zero. Actors join and leave through
 * OnAddActor and OnRemoveActor. Listeners are registered in the constructor and removed in
 * Destructor, a speed event scales all timers alike, and damage resets a timer when its component
 * asks for that.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    public class TurnSystem : ASystem, IUpdateSystem
    {
        /// <summary>
        /// Tracks turnComponents.Count; OnUpdate loops up to this value, so the two have to change
        /// together.
        /// </summary>
        int turnComponentCount;
        List<TurnComponent> turnComponents = new List<TurnComponent>();

        /// <summary>
        /// One multiplier for all timers; SetTurnSpeedMultiplier keeps it at 0.2 or above.
        /// </summary>
        private float turnSpeedMultiplier = 1;

        /// <summary>
        /// Constructing subscribes to game events, so Model.instance.gameEvent must already exist;
        /// Destructor removes the same listeners.
        /// </summary>
        public TurnSystem()
        {
            Model.instance.gameEvent.onMonsterSpeedChanged.AddListener(SetTurnSpeedMultiplier);
            Model.instance.gameEvent.onActorFinishedAction.AddListener(OnActorFinishedAction);
            Model.instance.gameEvent.onUnitTakeDamage.AddListener(OnUnitTakeDamage);
        }

        private void OnUnitTakeDamage(UnitActor unitActor)
        {
            TurnComponent turnComponent = unitActor.GetComponent<TurnComponent>();
            if (turnComponent != null)
            {
                if (turnComponent.resetActionOnHit)
                {
                    // Only the timer resets; isDoingTurnAction is left as is, so an actor already
                    // mid-action is not interrupted.
                    turnComponent.turnCount = 0;
                }
            }
        }

        public override void OnAddActor(Actor actor)
        {
            TurnComponent turnComponent = actor.GetComponent<TurnComponent>();
            if (turnComponent != null)
            {
                turnComponent.Init(actor, true);
                turnComponents.Add(turnComponent);
                turnComponentCount++;
            }
        }
        public override void OnRemoveActor(Actor actor)
        {

            TurnComponent turnComponent = actor.GetComponent<TurnComponent>();
            if (turnComponent != null)
            {
                turnComponents.Remove(turnComponent);
                turnComponentCount--;
            }
        }

        public void OnUpdate(float deltaTime)
        {
            for (int i = 0; i < turnComponentCount; i++)
            {
                if (turnComponents[i].isDoingTurnAction)
                {
                    continue;
                }

                // Example: with turnPeriod 2 and multiplier 1.5, the timer gains 1.5 per second,
                // so the turn fires after about 1.33 seconds.
                turnComponents[i].turnCount += deltaTime * turnSpeedMultiplier;
                if (turnComponents[i].turnUI != null)
                {
                    // The UI receives the fill ratio, which can go past 1 on the frame the period
                    // is crossed.
                    turnComponents[i].turnUI.SetPercentageImmediate(turnComponents[i].turnCount / turnComponents[i].turnPeriod);
                }

                if (turnComponents[i].turnCount >= turnComponents[i].turnPeriod)
                {
                    // Flagged before the event, so later updates skip this timer until
                    // OnActorFinishedAction clears the flag.
                    turnComponents[i].isDoingTurnAction = true;
                    Model.instance.gameEvent.onActorTakingTurn.Invoke(turnComponents[i].owner);
                }
            }

        }

        public void SetTurnSpeedMultiplier(float speed)
        {
            // Example: a speed of 0 or 0.1 becomes 0.2, so timers never stop, while 3 stays 3.
            turnSpeedMultiplier = Mathf.Max(0.2f, speed);
        }

        public void OnActorFinishedAction(Actor actor)
        {
            TurnComponent targetTurnComponent = actor.GetComponent<TurnComponent>();
            if (targetTurnComponent == null)
            {
                return;
            }

            // Shows the turn UI again and restarts the timer from zero.
            targetTurnComponent.SetActiveUI(true);
            targetTurnComponent.turnCount = 0;
            targetTurnComponent.isDoingTurnAction = false;
        }

        public override void Destructor()
        {
            // The list and count are cleared together, so OnUpdate's loop stays in range.
            turnComponents.Clear();
            turnComponentCount = 0;

            Model.instance.gameEvent.onMonsterSpeedChanged.RemoveListener(SetTurnSpeedMultiplier);
            Model.instance.gameEvent.onActorFinishedAction.RemoveListener(OnActorFinishedAction);
            Model.instance.gameEvent.onUnitTakeDamage.RemoveListener(OnUnitTakeDamage);
            base.Destructor();
        }
    }
}
