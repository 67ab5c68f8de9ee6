namespace ZenroTia
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The points MultiFire shots start from, in turn.
    /// </summary>
    public class AttackPointComponent : MonoBehaviour
    {
        public List<Transform> attackPointTransforms = new List<Transform>();
    }
}
