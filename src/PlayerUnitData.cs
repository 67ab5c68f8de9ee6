/*
 * Defines a player unit asset that holds a generated id and two Resources prefab paths, one of
 * them for the home scene.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="PlayerUnit",menuName ="Unit/PlayerUnit/PlayerUnit")]
    public class PlayerUnitData : ScriptableObject
    {
        [IDGenerator("playerUnitData", 100000)]
        public int id;
        [ResourcesPrefabPath]
        public string prefabPath;
        [ResourcesPrefabPath]
        public string homeScenePrefabPath;
    }
}
