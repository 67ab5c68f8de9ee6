/*
 * A game state whose update does nothing, leaving the loop idle.
 */
using UnityEngine;

namespace ZenroTia
{
    public class EmptyState : IGameMainState
    {
        public EmptyState()
        {

        }

        public void OnUpdate(float deltaTime)
        {

        }
    }

}
