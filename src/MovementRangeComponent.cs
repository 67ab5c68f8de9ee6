/*
 * Holds a movement range per object, five units by default.
 */
namespace ZenroTia
{
    using UnityEngine;

    public class MovementRangeComponent : MonoBehaviour
    {
        public float movementRange = 5f;
    }
}
