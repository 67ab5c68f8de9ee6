/*
 * Defines a buff asset that adds force chance and force value to a ForceComponent on the owner,
 * and attaches that component on the fly when the owner has none.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="ForceBuff",menuName ="Buff/Force Buff")]
    public class ForceBuffData : BuffData
    {
        public int forceChance = 10;
        public float forceValue = 3;

        public override void OnAddedTo(UnitActor _owner)
        {
            // Unity's GetComponent gives null when the component is absent, so the first buff of
            // this kind attaches a ForceComponent and later ones stack onto that same instance.
            ForceComponent _forceComponent = _owner.GetComponent<ForceComponent>();
            if(_forceComponent == null)
            {
                _forceComponent = _owner.gameObject.AddComponent<ForceComponent>();
            }
            _forceComponent.forceValue += forceValue;
            _forceComponent.forceChance += forceChance;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            ForceComponent _forceComponent = _owner.GetComponent<ForceComponent>();
            if (_forceComponent == null)
            {
                _forceComponent = _owner.gameObject.AddComponent<ForceComponent>();
            }
            _forceComponent.forceValue -= forceValue;
            _forceComponent.forceChance -= forceChance;
        }
    }
}
