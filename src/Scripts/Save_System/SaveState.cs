/*
 * Base for a set of saveable entities whose variables are gathered into one map keyed by
 * SaveVarKey. Subclasses fill _saveableEntities and then call base Init. GetState has the entities
 * save, then writes every mapped variable's bytes behind an MD5 hash. SetState feeds parsed
 * sections back into matching variables. The map, not the entity list, decides what is written and
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SaveSystem
{
    public abstract class SaveState : MonoBehaviour
    {
        public List<ISaveableEntity> SaveableEntities => _saveableEntities;
        public Dictionary<SaveVarKey, ISaveableVar> Variables => _variables;
        
        public abstract Dictionary<SaveVarKey, bool> RequiredKeys { get; }

        protected List<ISaveableEntity> _saveableEntities = new List<ISaveableEntity>();
        protected Dictionary<SaveVarKey, ISaveableVar> _variables = new Dictionary<SaveVarKey, ISaveableVar>();
        
        /// <summary>
        /// Rebuilds the map from scratch; when two entities expose the same key, the first one
        /// added keeps it.
        /// </summary>
        public virtual void Init()
        {
            _variables.Clear();
            foreach (var saveableEntity in _saveableEntities)
            {
                foreach (var variable in saveableEntity.GetVariables)
                {
                    if (!_variables.ContainsKey(variable.SaveVarKey))
                    {
                        _variables.Add(variable.SaveVarKey, variable);
                    }
                }
            }

            // Walks every key below 3006 and removes those listed in ExcludedFromSaving. It skips
            // undefined values and names that are all upper case, so NONE is never removed.
            for (var i = SaveVarKey.NONE; i < (SaveVarKey)3006; i++)
            {
                if (!Enum.IsDefined(typeof(SaveVarKey), i) || i.ToString().All(char.IsUpper) ||
                    !ExcludedFromSaving.Keys.ContainsKey(i))
                {
                    continue;
                }

                _variables.Remove(i);
            }
        }

        /// <summary>
        /// Saving only variables that will be in dictionary
        /// </summary>
        /// <returns></returns>
        public byte[] GetState()
        {
            // Entities first push their live values into their variables; without this step, stale
            // values would be written.
            _saveableEntities.ForEach(t => t.Save());

            var byteStates = new List<byte>();
            var debugString = "";

            foreach (var variable in _variables)
            {
                if (variable.Value == null)
                {
                    Debug.LogError($"Key {variable.Key} don't have data and don't excluded");
                    continue;
                }

                var bytes = variable.Value.GetBytes();

                debugString += "\nDATA " + variable.Key.ConvertToString(true) + "\n";
                foreach (var b in bytes)
                {
                    debugString += BitConverter.ToString(new[] { b });
                }

                var bytes1 = variable.Value.GetBytes();
                byteStates.AddRange(bytes1);
            }

            // The hash covers only the record bytes and is put in front, so the file is hash then
            // records; SaveSystemCore.IsSaveValid checks it on load.
            var hash = SaveSystemHelpers.CreateMD5Hash(byteStates.ToArray());
            byteStates.InsertRange(0, hash);

            var s = "";

            for (var i = 0; i < hash.Length; i++)
            {
                s += BitConverter.ToString(new[] { hash[i] });
            }

            Debug.Log(s);
            return byteStates.ToArray();
        }

        //Applying is moving state but where state is an array of bytes with values of each saveable variable
        //Saving and applying depends on SaveVarKey and SaveVarType
        public void SetState(SaveSection[] saveSections)
        {
            // Unknown keys are logged and skipped; each known key gets its section's raw bytes
            // through LoadBytes.
            for (var i = 0; i < saveSections.Length; i++)
            {
                if (!_variables.ContainsKey(saveSections[i].SaveVarKey))
                {
                    Debug.Log($"Provided key {saveSections[i].SaveVarKey} not found");
                    continue;
                }

                _variables[saveSections[i].SaveVarKey].LoadBytes(saveSections[i].Values);
            }
        }
    }
}
