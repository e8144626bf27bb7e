// Stand-in for the Unity engine's particle and terrain modules (UnityEngine.ParticleSystemModule,
// UnityEngine.TerrainModule) as the game's scripts use them: they keep their state; nothing is simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _playing;

        // From Play() until Stop().
        public bool isPlaying => _playing;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps._playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps._playing = false;
        }

        private ParticleSystem[] Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public class TerrainData : Object
    {
        public TerrainData() { name = ""; }

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
    }

    public class Terrain : Behaviour
    {
        [SerializeField] private TerrainData m_TerrainData;

        public TerrainData terrainData { get => m_TerrainData; set => m_TerrainData = value; }
    }
}
