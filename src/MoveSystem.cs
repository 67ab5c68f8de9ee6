namespace ZenroTia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Moves units each frame until their move component stops, then plays Idle and ends the
    /// actor's action.
    /// </summary>
    public class MoveSystem : ASystem, IUpdateSystem
    {
        private List<AMoveComponent> components = new List<AMoveComponent>();
        /// <summary>
        /// Cached count of components; it must be kept in step with the list, since OnUpdate loops
        /// by it.
        /// </summary>
        private int currentMoveComponentNumber;

        #region Constants for Move System
        const float clampXPositionRange = 10;
        /// <summary>
        /// Arena bounds: x from -10 to 10 and z from 0 to 60.
        /// </summary>
        const float clampZPositionRange = 60;

        #endregion
        
        public MoveSystem()
        {
            Model.instance.gameEvent.onUnitMove.AddListener(OnUnitMove);
            Model.instance.gameEvent.onUnitPushed.AddListener(OnUnitPushed);
        }

        public override void OnRemoveActor(Actor actor)
        {
            AMoveComponent component = actor.GetComponent<AMoveComponent>();
            if (component != null)
            {
                components.Remove(component);
                currentMoveComponentNumber = components.Count;
            }
        }

        private void OnUnitMove(AMoveComponent moveComponent, Vector3 vector)
        {
            UnitActor unit = moveComponent.owner as UnitActor;
            if (unit != null)
            {
                unit.animator.Play("Move");
            }

            // A move already running gets its new target here, and it is not added twice.
            moveComponent.SetMovementVector(vector);

            if (components.Contains(moveComponent))
            {
                return;
            }

            components.Add(moveComponent);
            currentMoveComponentNumber = components.Count;
        }

        /// <summary>
        /// Like OnUnitMove but plays no animation.
        /// </summary>
        private void OnUnitPushed(AMoveComponent moveComponent, Vector3 vector)
        {
            moveComponent.SetMovementVector(vector);

            if (components.Contains(moveComponent) == true)
            {
                return;
            }

            components.Add(moveComponent);
            currentMoveComponentNumber = components.Count;
        }

        public void OnUpdate(float deltaTime)
        {
            // Loops backwards so RemoveAt is safe. The finish event fires from inside this loop.
            for (int i = currentMoveComponentNumber - 1; i >= 0; i--)
            {
                if (components[i].isMoving == true)
                {
                    components[i].Move();
                    ClampPosition(components[i].moveTransform);
                }
                else
                {
                    UnitActor unit = components[i].owner as UnitActor;
                    if (unit != null)
                    {
                        unit.animator.Play("Idle");
                    }

                    Actor owner = components[i].owner;
                    components.RemoveAt(i);
                    currentMoveComponentNumber = components.Count;
                    Model.instance.gameEvent.onActorFinishedAction.Invoke(owner);
                }
            }
        }

        private void ClampPosition(Transform moveTransform)
        {
            Vector3 position = moveTransform.position;
            position.x = Mathf.Clamp(position.x, -clampXPositionRange, clampXPositionRange);
            position.z = Mathf.Clamp(position.z, 0, clampZPositionRange);
            moveTransform.position = position;
        }

        public override void Destructor()
        {
            components.Clear();
            currentMoveComponentNumber = 0;
            Model.instance.gameEvent.onUnitMove.RemoveListener(OnUnitMove);
            Model.instance.gameEvent.onUnitPushed.RemoveListener(OnUnitPushed);
        }
    }
}
