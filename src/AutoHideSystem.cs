/*
 * Hides each registered game object once it has been live longer than its given period, timed by
 * summing update delta time. Registrations arrive through a game event that the constructor hooks
 * and Destructor unhooks. Each frame OnUpdate advances every entry, then deactivates and drops the
 * expired ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    public class AutoHideSystem : ASystem, IUpdateSystem
    {
        private List<AutoHideObject> autoHideObjects = new List<AutoHideObject>();
    
        /// <summary>
        /// Mirrors autoHideObjects.Count and is refreshed after every add and removal, so the loop
        /// bound follows the list.
        /// </summary>
        private int numbers = 0;
        
        public AutoHideSystem()
        {
            Model.instance.gameEvent.onRegisterAutoHideObject.AddListener(RegisterHideObject);
        }

        public void RegisterHideObject(GameObject gameObject, float period)
        {
            AutoHideObject autoHideObject = new AutoHideObject(gameObject, period);
            autoHideObjects.Add(autoHideObject);
            numbers = autoHideObjects.Count;
        }

        public void OnUpdate(float deltaTime)
        {
            // Walking backwards lets RemoveAt drop an entry without shifting entries not yet
            // visited.
            for (int i = numbers - 1; i >= 0; i -- )
            {
                autoHideObjects[i].count += deltaTime;
                // The comparison is strict: with period 2 and steps of 0.5 the count reaches 2 on
                // the fourth frame, and the object is hidden on the fifth.
                if (autoHideObjects[i].count > autoHideObjects[i].lifeTime)
                {
                    autoHideObjects[i].targetObject.SetActive(false);
                    autoHideObjects.RemoveAt(i);
                    numbers = autoHideObjects.Count;
                }
            }
        }

        public override void Destructor()
        {
            Model.instance.gameEvent.onRegisterAutoHideObject.RemoveListener(RegisterHideObject);
            autoHideObjects.Clear();
            numbers = 0;
        }

        /// <summary>
        /// There is one entry per registration, so registering the same object twice gives two
        /// independent timers.
        /// </summary>
        public class AutoHideObject
        {
            public GameObject targetObject;
            public float count;
            public float lifeTime;

            public AutoHideObject(GameObject gameObject, float period)
            {
                targetObject = gameObject;
                lifeTime = period;
            }
        }
    }
}
