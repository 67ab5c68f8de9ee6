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
            int hash = prefab.GetHashCode();
            if (gameObjectPool.ContainsKey(hash) == true)
            {
                return GetPoolObjectWithID(hash);
            }

            RegisterHash(hash);
            return PushNewInstance(prefab, hash);
        }

        private GameObject GetPoolObjectWithID(int hash)
        {
            // Reuses the first inactive instance and turns it on; new instances stay active as
            // they are instantiated.
            int length = gameObjectPool[hash].Count;
            for (int i = 0; i < length; i++)
            {
                if (gameObjectPool[hash][i].activeSelf == false)
                {
                    GameObject target = gameObjectPool[hash][i];
                    target.SetActive(true);
                    return target;
                }
            }

            // When all are busy, clones the first pooled instance instead of the prefab, so it
            // copies that instance's current state.
            return PushNewInstance(gameObjectPool[hash][0], hash);
        }

        private GameObject ClonedFrom0Index(int hash)
        {
            GameObject clonedObject = Object.Instantiate(gameObjectPool[hash][0]);
            clonedObject.SetActive(true);
            return clonedObject;
        }

        private void RegisterHash(int hash)
        {
            List<GameObject> gameObjects = new List<GameObject>();
            gameObjectPool.Add(hash, gameObjects);
        }

        private GameObject PushNewInstance(GameObject prefab, int hash)
        {
            GameObject gameObject = Object.Instantiate(prefab);
            gameObjectPool[hash].Add(gameObject);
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
