namespace ZenroTia
{
    /// <summary>
    /// Receives the frame's elapsed seconds; implementers should scale time-based changes by it.
    /// </summary>
    public interface IUpdate
    {
        /// <summary>
        /// deltatime
        /// </summary>
        /// <param name="deltaTime"></param>
        void OnUpdate(float deltaTime);
    }
}
