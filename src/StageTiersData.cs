/*
 * Asset that lists stage names per tier, from which GetRandomStageName picks one uniformly. Tiers
 * are 1-based, so tier 1 reads stageTiers[0]. An out-of-range tier or an empty name list throws.
 */
using UnityEngine;

namespace ZenroTia
{
    [System.Serializable]
    public class StageTier
    {
        public string[] stageNames;
    }

    [CreateAssetMenu(fileName = "Tiers data", menuName = "Tier Data")]
   public class StageTiersData : ScriptableObject
   {
      public StageTier[] stageTiers;

      public string GetRandomStageName(int tier)
      {
         string[] stageNameList = stageTiers[tier -1].stageNames;

         int index = UnityEngine.Random.Range(0, stageNameList.Length);

         return stageNameList[index];
      }
   }
}
