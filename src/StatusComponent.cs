namespace ZenroTia
{
    using UnityEngine;
    using System;

    /// <summary>
    /// Runtime-only status of a unit, not serialized.
    /// </summary>
    public class StatusComponent : MonoBehaviour
    {
        [System.NonSerialized] public StatusType status;
    } 
}
