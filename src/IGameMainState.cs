/*
 * Contract for a main game state advanced by elapsed time.
 */
namespace ZenroTia
{
    public interface IGameMainState
    {
        void OnUpdate(float deltaTime);
    }
}
