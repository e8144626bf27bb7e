/*
 * Save state for settings: registers one GameEnvironment entity, then lets SaveState.Init build
 * its key-to-variable map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SaveSystem
{
    public class GameEnvironmentState : SaveState
    {
        public override Dictionary<SaveVarKey, bool> RequiredKeys => RequiredSaveKeys.KeysEnvironment;

        public override void Init()
        {
            _saveableEntities.Add(new GameEnvironment());

            base.Init();
        }
    }
}
