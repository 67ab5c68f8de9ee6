/*
 * Holds the game systems, forwarding actor add and remove events to all of them and per-frame
 * updates only to those implementing IUpdateSystem. The constructor subscribes to the shared actor
 * events, and Destructor unsubscribes and tears every system down. Model.instance.gameEvent must
 * therefore exist before construction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia{
    public class MasterSystem
    {
        private ASystem[] systems;
        private IUpdateSystem[] updateSystems;

        private int systemsCount;
        private int updateSystemCount;
        private const int InvalidIndex = -1;

        public MasterSystem(params ASystem[] _systems){
            systems = _systems;
            systemsCount = systems.Length;

            // The update subset is filtered once here, so the set of systems is fixed for this
            // object's lifetime.
            var updateSystemList =  new List<IUpdateSystem>();
            for (int i = 0; i < systemsCount; i++)
            {
                if(systems[i] is IUpdateSystem){
                    updateSystemList.Add(systems[i] as IUpdateSystem);
                }
            }

            updateSystems = updateSystemList.ToArray();
            updateSystemCount = updateSystems.Length;
            // Passing the same method groups later lets RemoveListener in Destructor match these
            // delegates by equality.
            Model.instance.gameEvent.onAddedActor.AddListener(AddActor);
            Model.instance.gameEvent.onDestroyedActor.AddListener(RemoveActor);
        }

        public void AddActor(Actor actor) {
            for (int i = 0; i < systemsCount; i++)
            {
                systems[i].OnAddActor(actor);
            }
        }

        public void RemoveActor(Actor actor) {
            for (int i = 0; i < systemsCount; i++)
            {
                systems[i].OnRemoveActor(actor);
            }
        }

        public void OnUpdate(float deltaTime) {
            for (int i = 0; i < updateSystemCount; i++) {
                updateSystems[i].OnUpdate(deltaTime);
            }
        }

        public void Destructor() {
            Model.instance.gameEvent.onAddedActor.RemoveListener(AddActor);
            Model.instance.gameEvent.onDestroyedActor.RemoveListener(RemoveActor);
            foreach (var system in systems)
            {
                system.Destructor();
            }
            // The arrays are nulled, so no other method may be called after Destructor.
            systems = null;
            updateSystems = null;
        }
    }
}
