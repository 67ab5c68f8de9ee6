/*
 * Delegate slots that other code fills so callers can query the player and the object pools
 * without a direct reference. Each slot is null, and invoking it throws NullReferenceException,
 * until it has been assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ZenroTia
{
    public class GameFunction{
        public Func<UnitActor> GetPlayerActor;
        public Func<Vector3> GetPlayerPosition;
        public Func<int> GetPlayerSkillRowNumbers;
        public Func<GameObject, GameObject> GetPoolInstance;
        public Func<int, GameObject> GetPoolInstanceWithID;
        public Func<List<SkillData>> GetPlayerSkillData;
    }
}
