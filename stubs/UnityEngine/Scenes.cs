// A stand-in for the Unity engine: scene loads, single and additive, and scene unloads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        public string name { get; }

        internal Scene(string name)
        {
            this.name = name;
        }
    }

    public static class SceneManager
    {
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        /// <summary>
        /// The load is carried out at the start of the next frame.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            pending.Add((sceneName, mode, operation));
            return operation;
        }

        /// <summary>
        /// Destroys the objects that belong to that scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // Unity unloads over later frames; here the scene's root objects go at once, and the
            // returned operation is already done.
            foreach (var gameObject in Engine.objects.Where(o => o.transform.parent == null && o.sceneName == sceneName).ToArray())
            {
                Engine.DestroyNow(gameObject);
            }
            return new AsyncOperation { isDone = true };
        }

        internal static void RunPendingLoads()
        {
            var loads = pending.ToArray();
            pending.Clear();
            foreach (var (name, mode, operation) in loads)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var gameObject in Engine.objects.Where(o => o.transform.parent == null && o.sceneName != Engine.DontDestroyOnLoadScene).ToArray())
                    {
                        Engine.DestroyNow(gameObject);
                    }
                    Engine.activeScene = name;
                }
                Console.WriteLine($"scene {name}");
                operation.isDone = true;
                sceneLoaded?.Invoke(new Scene(name), mode);
            }
        }
    }
}
