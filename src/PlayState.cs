/*
 * Game state that steps physics by the frame's delta, then updates the master system.
 */
using UnityEngine;

namespace ZenroTia
{
    public class PlayState : IGameMainState
    {
        public void OnUpdate(float deltaTime)
        {
            Physics.Simulate(deltaTime); // for fixed timestep
            Model.instance.masterSystem.OnUpdate(deltaTime);
        }
    }
}
