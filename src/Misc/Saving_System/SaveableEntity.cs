/*
 * Base class for saveable objects. On construction it reflects over its own public properties and
 * reads the object held by each property whose type derives directly from Data. From each such
 * object it collects every public field of an ISaveableVar type into one list, which GetVariables
 * exposes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace SaveSystem
{
    public abstract class SaveableEntity : ISaveableEntity
    {
        public List<ISaveableVar> GetVariables => _variables;
        private List<ISaveableVar> _variables = new List<ISaveableVar>();

        public SaveableEntity()
        {
            var type = GetType();
            // Only a direct subclass of Data matches. A type that derives from one of those
            // subclasses is skipped, along with all its fields.
            var variableHolders = type.GetProperties().Where(t => t.PropertyType.BaseType == typeof(Data)).ToArray();
            for (int i = 0; i < variableHolders.Length; i++)
            {
                var fields = variableHolders[i].PropertyType.GetFields().Where(t => typeof(ISaveableVar).IsAssignableFrom(t.FieldType)).ToArray();
                for (var j = 0; j < fields.Length; j++)
                {
                    _variables.Add((ISaveableVar)fields[j].GetValue(variableHolders[i].GetValue(this)));
                }
            }

            if (_variables.Count == 0)
            {
                // Construction still completes with an empty list; the only effect is this logged
                // error.
                Debug.LogError($"No variables were added in {type}");
            }
        }

        public abstract void Save();
        public abstract void Load(Data data);
    }
}
