using UnityEngine;

namespace ZenroTia.Tests
{
    /// <summary>
    /// The game booted as Loading boots it (save, assets, camera, sound, events), with no scene,
    /// for tests that build the systems they look at.
    /// </summary>
    public static class Rules
    {
        class Host : MonoBehaviour
        {
        }

        public static GameEvent Boot()
        {
            Play.Fresh();
            new GameObject("Boot").AddComponent<Host>().StartCoroutine(Model.Init());
            Play.Until(() => Model.instance?.gameEvent != null);
            return Model.instance.gameEvent;
        }

        public static UnitActor Unit(string name, UnitType type, Vector3 position)
        {
            var unit = Object.Instantiate(Resources.Load<UnitActor>("Prefabs/Units/" + name));
            unit.transform.position = position;
            unit.Init(type);
            return unit;
        }
    }
}
