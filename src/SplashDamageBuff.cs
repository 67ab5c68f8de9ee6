/*
 * Defines a buff asset that raises the splash chance on the owner's SplashComponent, and attaches
 * that component with this buff's splash object when the owner has none.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="SplashBuff",menuName ="Buff/Splash")]
    public class SplashDamageBuff : BuffData
    {
        public float increaseSplashChance = 5;
        public GameObject splashDamageObject;
        public override void OnAddedTo(UnitActor _owner)
        {
            SplashComponent _splashComponent = _owner.GetComponent<SplashComponent>();
            if(_splashComponent == null)
            {
                _splashComponent = _owner.gameObject.AddComponent<SplashComponent>();
                // The splash object is set only when the component is created here, so a component
                // that already exists keeps its own splash object.
                _splashComponent.splashObject = splashDamageObject;
            }
            _splashComponent.splashChance += increaseSplashChance;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            SplashComponent _splashComponent = _owner.GetComponent<SplashComponent>();
            if (_splashComponent == null)
            {
                _splashComponent = _owner.gameObject.AddComponent<SplashComponent>();
                _splashComponent.splashObject = splashDamageObject;
            }
            _splashComponent.splashChance -= increaseSplashChance;
        }

    }
}
