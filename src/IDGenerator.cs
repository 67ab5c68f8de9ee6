/*
 * Declares a property attribute that tags a field with a save name and a maxNumbers value.
 */
using UnityEngine;


namespace ZenroTia
{
    public class IDGenerator : PropertyAttribute
    {
        public readonly string saveName;
        public readonly int maxNumbers;
        public IDGenerator(string _saveName, int _maxNumbers)
        {
            this.saveName = _saveName;
            this.maxNumbers = _maxNumbers;
        }
    }
}
