namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// The first strategy whose condition holds is the one AISystem acts on.
    /// </summary>
    public class AIComponent : MonoBehaviour
    {
        public AIStrategy[] strategies;
    }
}
