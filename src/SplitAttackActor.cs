namespace ZenroTia
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A shot that, after hitting a unit, splits into splitAttackActor shots flying toward each
    /// offset in splitPositions at speed.
    /// </summary>
    public class SplitAttackActor : AttackActor
    {
        public List<Vector3> splitPositions = new List<Vector3>();
        public GameObject splitAttackActor;
        public float speed = 30f;

        protected override void OnHitUnit(UnitActor unit)
        {
            base.OnHitUnit(unit);
            Model.instance.gameEvent.onAttackSplited.Invoke(this);
        }
    }
}
