/*
 * Saveable entity that wraps the game Settings container. The constructor gives it default
 * settings through Settings.Init(), and Load passes incoming data to Settings.Init(data).
 */
using UnityEngine;
using VInspector;

namespace SaveSystem
{
    public class GameEnvironment : SaveableEntity
    {
        [field:SerializeField, Foldout ( nameof ( Settings ) )]
        public Settings Settings { get; private set; } = new Settings ();

        public GameEnvironment () {
            Settings.Init ();
        }

        public override void Save () {

        }

        public override void Load ( Data data ) {
            Settings.Init ( data );
        }
    }
}
