using System.Collections.Generic;
using UnityEngine;
using Sirenix.Serialization;

namespace SaveSystem
{
    public interface ISaveableEntity
    {
        /// <summary>
        /// Returns the list of variables the entity wants persisted.
        /// </summary>
        public List<ISaveableVar> GetVariables { get; }

        /// <summary>
        /// For top-level objects. Once objects are attaching getVariables to them - this method should be called (manager)
        /// </summary>
        public void Save();

    }

    /// <summary>
    /// For each item in child class - call ISaveVariable interface api to change its state.
    /// </summary>
    public interface ISaveableVar
    {
        public SaveVarKey SaveVarKey { get; } 
        public SaveVarTypeKey SaveVarTypeKey { get; }
        /// <summary>
        /// Produces a List&lt;byte&gt;, while LoadBytes takes a byte[]. LoadBytes has to accept
        /// exactly what GetBytes wrote for the same SaveVarTypeKey.
        /// </summary>
        public List<byte> GetBytes();
        public void LoadBytes(byte[] data);
        public void PrintValue();
    }
}
