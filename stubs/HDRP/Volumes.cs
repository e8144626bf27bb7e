// Stand-in for the Scriptable Render Pipeline core package (UnityEngine.Rendering: Volume, VolumeProfile,
// VolumeComponent) and the High Definition Render Pipeline (UnityEngine.Rendering.HighDefinition) as the game's
// scripts use them: volume profiles keep their components; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
    }

    public class Volume : MonoBehaviour
    {
        public VolumeProfile sharedProfile;
        public bool isGlobal = true;
        public float weight = 1f;
        public float priority;

        // Unity hands out an instance of the shared profile here; this stand-in hands out the shared one.
        public VolumeProfile profile
        {
            get
            {
                if (sharedProfile == null) sharedProfile = ScriptableObject.CreateInstance<VolumeProfile>();
                return sharedProfile;
            }
            set => sharedProfile = value;
        }
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    /// <summary>
    /// Empty in this stub, unlike HDRP's Fog, which carries the fog's volume parameters.
    /// </summary>
    public sealed class Fog : VolumeComponent { }

    // The game's scripts only import it with `using static`.
    public class ScalableSettingSchema { }
}
