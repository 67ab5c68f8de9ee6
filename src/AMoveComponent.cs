namespace ZenroTia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Moves its own transform toward the target given to SetMovementVector at speed units per
    /// second; MoveSystem calls Move each frame while isMoving holds. A move also ends when the
    /// arena's clamp has held the unit short of its target, so that it got no nearer since the
    /// last step.
    /// </summary>
    public class AMoveComponent : MonoBehaviour
    {
        public float speed = 10f;

        [NonSerialized] public Actor owner;
        [NonSerialized] public Transform moveTransform;
        [NonSerialized] public bool isMoving;

        private Vector3 targetPosition;
        private float lastDistance;

        private void Awake()
        {
            moveTransform = transform;
        }

        public void SetMovementVector(Vector3 target)
        {
            targetPosition = target;
            lastDistance = float.MaxValue;
            isMoving = true;
        }

        public void Move()
        {
            Vector3 difference = targetPosition - moveTransform.position;
            float distance = difference.magnitude;
            float step = speed * Time.deltaTime;
            if (distance <= step)
            {
                moveTransform.position = targetPosition;
                isMoving = false;
                return;
            }

            if (distance >= lastDistance)
            {
                isMoving = false;
                return;
            }

            lastDistance = distance;
            moveTransform.position += difference.normalized * step;
        }

        public void Stop()
        {
            isMoving = false;
        }
    }
}
