/*
 * Pairs AI condition types with one AI action, serializable by Unity.
 */
namespace ZenroTia
{
    [System.Serializable]
    public struct AIStrategy
    {
        public AIConditionType conditionTypes;
        public AIActionType actionType;
    }
}
