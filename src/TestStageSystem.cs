/*
 * A StageManager variant whose stage always comes from one fixed tier and stage name. It loads
 * that Stage prefab asynchronously from Resources, polling every frame, then instantiates it as
 * currentStage and initialises it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    public class TestStageSystem : StageManager
    {
        protected int tier;
        protected string stageName = string.Empty;

        public TestStageSystem(int _tier, string _stageName)
        {
            tier = _tier;
            stageName = _stageName;
        }

        protected override IEnumerator CreateStageObject()
        {
            string path = Model.instance.resourcesData.GetStagePath(tier, stageName);

            ResourceRequest request = Resources.LoadAsync<Stage>(path);
            while (request.isDone == false)
            {
                yield return null;
            }

            Stage newStagePrefab = request.asset as Stage;
            currentStage = GameObject.Instantiate(newStagePrefab);
            currentStage.Init();
        }
    }

}
