// Stand-in for Crest Ocean System (Crest, not served by NuGet here): the ocean the game's scripts query is a flat
// sea at the OceanRenderer's height, so heights come back as the sea level, normals as up and velocities as zero.
using UnityEngine;

namespace Crest
{
    public interface ICollProvider
    {
        // Fills the result arrays (any may be null) for the query points; returns a status for RetrieveSucceeded.
        int Query(int i_ownerHash, float i_minSpatialLength, Vector3[] i_queryPoints, float[] o_resultHeights,
            Vector3[] o_resultNorms, Vector3[] o_resultVels);

        bool RetrieveSucceeded(int queryStatus);
    }

    // The flat sea's answers.
    internal sealed class FlatSeaCollProvider : ICollProvider
    {
        private readonly OceanRenderer _ocean;

        public FlatSeaCollProvider(OceanRenderer ocean)
        {
            _ocean = ocean;
        }

        public int Query(int i_ownerHash, float i_minSpatialLength, Vector3[] i_queryPoints, float[] o_resultHeights,
            Vector3[] o_resultNorms, Vector3[] o_resultVels)
        {
            int count = i_queryPoints == null ? 0 : i_queryPoints.Length;
            for (int i = 0; i < count; i++)
            {
                if (o_resultHeights != null && i < o_resultHeights.Length) o_resultHeights[i] = _ocean.SeaLevel;
                if (o_resultNorms != null && i < o_resultNorms.Length) o_resultNorms[i] = Vector3.up;
                if (o_resultVels != null && i < o_resultVels.Length) o_resultVels[i] = Vector3.zero;
            }
            return 0;
        }

        public bool RetrieveSucceeded(int queryStatus) => queryStatus == 0;
    }

    public class OceanRenderer : MonoBehaviour
    {
        private ICollProvider _collProvider;

        // The enabled ocean, as Crest keeps it.
        public static OceanRenderer Instance { get; private set; }

        // The sea level is the height of the ocean's transform.
        public float SeaLevel => transform.position.y;

        public ICollProvider CollisionProvider => _collProvider ?? (_collProvider = new FlatSeaCollProvider(this));

        // Set by the game's encounter screens (a field the game's copy of Crest carries).
        public bool IsInEncounter { get; set; }

        private void OnEnable()
        {
            Instance = this;
        }

        private void OnDisable()
        {
            if (Instance == this) Instance = null;
        }
    }

    public abstract class TimeProviderBase : MonoBehaviour
    {
        public abstract float CurrentTime { get; }
        public abstract float DeltaTime { get; }
        public abstract float DeltaTimeDynamics { get; }
    }

    // Gerstner waves: the flat sea has none to shape.
    public class ShapeGerstnerBatched : MonoBehaviour { }

    // Bakes the sea-floor depth around it; the flat sea needs none.
    public class OceanDepthCache : MonoBehaviour
    {
        public bool IsCachePopulated { get; private set; }

        public void PopulateCache(bool updateComponents = false) => IsCachePopulated = true;
    }
}
