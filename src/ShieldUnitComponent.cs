namespace ZenroTia
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Shield units are children of the unit, so they show, hide and move with it. While any of
    /// them lives, hits on the unit do no damage.
    /// </summary>
    public class ShieldUnitComponent : MonoBehaviour
    {
        public UnitActor shieldUnitPrefab;
        public Vector3[] shieldPositions;

        private List<UnitActor> shieldUnits = new List<UnitActor>();

        public void SpawnShields()
        {
            int length = shieldPositions.Length;
            for (int i = 0; i < length; i++)
            {
                UnitActor shieldUnit = Instantiate(shieldUnitPrefab, transform);
                shieldUnit.transform.localPosition = shieldPositions[i];
                shieldUnit.Init(UnitType.Monster);
                shieldUnits.Add(shieldUnit);
            }
        }

        /// <summary>
        /// A destroyed shield unit compares equal to null and counts as dead.
        /// </summary>
        public bool IsAllShieldUnitDeath()
        {
            int count = shieldUnits.Count;
            for (int i = 0; i < count; i++)
            {
                if (shieldUnits[i] != null && !shieldUnits[i].IsDeath())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
