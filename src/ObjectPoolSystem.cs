namespace ZenroTia
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Pools instances per prefab; an instance counts as free when it is inactive, so callers
    /// return one by deactivating it.
    /// </summary>
    public class ObjectPoolSystem : ASystem
    {
        Dictionary<int, List<GameObject>> gameObjectPool = new Dictionary<int, List<GameObject>>();

        public ObjectPoolSystem()
        {
            Model.instance.gameFunction.GetPoolInstance = GetPoolObject;
            Model.instance.gameFunction.GetPoolInstanceWithID = GetPoolObjectWithID;
        }

        private GameObject GetPoolObject(GameObject prefab)
        {
            // Keyed by the prefab's hash code, and the same key is what GetPoolInstanceWithID
            // expects.
            int harsh = prefab.GetHashCode();
            if (gameObjectPool.ContainsKey(harsh) == true)
            {
                return GetPoolObjectWithID(harsh);
            }

            RegisterHarsh(harsh);
            return PushNewInstance(prefab, harsh);
        }

        private GameObject GetPoolObjectWithID(int harsh)
        {
            // Reuses the first inactive instance and turns it on; new instances stay active as
            // they are instantiated.
            int length = gameObjectPool[harsh].Count;
            for (int i = 0; i < length; i++)
            {
                if (gameObjectPool[harsh][i].activeSelf == false)
                {
                    GameObject target = gameObjectPool[harsh][i];
                    target.SetActive(true);
                    return target;
                }
            }

            // When all are busy, clones the first pooled instance instead of the prefab, so it
            // copies that instance's current state.
            return PushNewInstance(gameObjectPool[harsh][0], harsh);
        }

        private GameObject ClonedFrom0Index(int harsh)
        {
            GameObject clonedObject = Object.Instantiate(gameObjectPool[harsh][0]);
            clonedObject.SetActive(true);
            return clonedObject;
        }

        private void RegisterHarsh(int harsh)
        {
            List<GameObject> gameObjects = new List<GameObject>();
            gameObjectPool.Add(harsh, gameObjects);
        }

        private GameObject PushNewInstance(GameObject prefab, int harsh)
        {
            GameObject gameObject = Object.Instantiate(prefab);
            gameObjectPool[harsh].Add(gameObject);
            return gameObject;
        }

        public override void Destructor()
        {
            // Only drops the references; pooled objects stay in the scene.
            gameObjectPool.Clear();
            Model.instance.gameFunction.GetPoolInstance = null;
            Model.instance.gameFunction.GetPoolInstanceWithID = null;
        }
    }
}
