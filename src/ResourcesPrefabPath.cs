/*
 * An empty property attribute that marks string fields as Resources prefab paths.
 */
using UnityEngine;

namespace ZenroTia
{
    public class ResourcesPrefabPath : PropertyAttribute
    {

    }
}
