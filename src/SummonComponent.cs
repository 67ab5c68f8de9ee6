namespace ZenroTia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Runs summon waves in order: each SummonData is one wave, and the next becomes available only
    /// after every unit added since Init has died.
    /// </summary>
    public class SummonComponent : MonoBehaviour
    {
        public List<SummonData> summonDatas = new List<SummonData>();
        public int selectedIndex;
        [NonSerialized] public bool shouldSummon = true;
        private List<UnitActor> summonedUnit = new List<UnitActor>();

        /// <summary>
        /// Listeners are removed in OnDestroy; Init must run once per instance or events will be
        /// handled twice.
        /// </summary>
        public void Init()
        {
            Model.instance.gameEvent.onAddedActor.AddListener(OnAddedUnit);
            Model.instance.gameEvent.onUnitDie.AddListener(OnUnitDie);

            selectedIndex = 0;
        }

        /// <summary>
        /// Spawns every entry of the current wave; the caller must check ShouldSummon first, or
        /// this indexes past the list.
        /// </summary>
        public void Summon()
        {
            SummonData summonData = summonDatas[selectedIndex];
            int length = summonData.spawnDatas.Count;
            for (int i = 0; i < length; i++)
            {
                SpawnMonster(summonData.spawnDatas[i]);
            }
        }

        /// <summary>
        /// False once every wave has been used, so selectedIndex may equal summonDatas.Count.
        /// </summary>
        public bool ShouldSummon()
        {
            return shouldSummon && selectedIndex < summonDatas.Count;
        }

        private void SpawnMonster(SpawnData spawnData)
        {
            // Each spawn is a fresh instance, not a pooled one.
            Actor monster = Instantiate(spawnData.targetActor);
            float height = transform.position.y;
            // Spawns at the summoner's height, so only x and z from the wave data are used.
            spawnData.position.y = height;
            monster.transform.position = spawnData.position;
            monster.transform.forward = Vector3.back; 

            // The as-cast gives null if targetActor is not a UnitActor, so Init would then throw.
            UnitActor unitActor = monster as UnitActor;
            unitActor.Init(UnitType.Monster);
        }

        /// <summary>
        /// Counts every UnitActor added to the game, not only this summoner's spawns.
        /// </summary>
        private void OnAddedUnit(Actor actor)
        {
            if (actor is UnitActor)
            {
                summonedUnit.Add(actor as UnitActor);
            }
        }

        private void OnUnitDie(UnitActor actor)
        {
            // When the tracked list empties, the next wave is unlocked and summoning is allowed
            // again.
            if (summonedUnit.Remove(actor) && summonedUnit.Count <= 0)
            {
                shouldSummon = true;
                ++selectedIndex;
            }
        } 

        private void OnDestroy()
        {
            Model.instance.gameEvent.onAddedActor.RemoveListener(OnAddedUnit);
            Model.instance.gameEvent.onUnitDie.RemoveListener(OnUnitDie);
        } 

        /// <summary>
        /// Editor preview of the current wave: blue for where the summoner stands, red for each
        /// spawn point.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (selectedIndex >= summonDatas.Count)
            {
                return;
            }

            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(summonDatas[selectedIndex].summonerStandPosition, 2f);
            Gizmos.color = Color.red;
            int length = summonDatas[selectedIndex].spawnDatas.Count;
            for (int i = 0; i < length; i++)
            {
                SpawnData data = summonDatas[selectedIndex].spawnDatas[i];
                Gizmos.DrawSphere(data.position, 1);
            }
        }
    } 

    [System.Serializable]
    public class SummonData
    {
        public Vector3 summonerStandPosition;
        public List<SpawnData> spawnDatas = new List<SpawnData>();
    }
}
