/*
 * Contract for a system advanced by elapsed time each update.
 */
namespace ZenroTia
{
    public interface IUpdateSystem
    {
        public void OnUpdate(float deltaTime);
    }
}
