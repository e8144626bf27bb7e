/*
 * Caches the Crest ShapeGerstnerBatched component on Awake; RequireComponent makes sure the object
 * has one.
 */
using Crest;
using UnityEngine;

namespace Tile {
    [RequireComponent(typeof(ShapeGerstnerBatched))]
    public class OceanWavesChanger : MonoBehaviour {
        private ShapeGerstnerBatched _shapeGerstnerBatched;

        private void Awake() {
            _shapeGerstnerBatched = GetComponent<ShapeGerstnerBatched>();
        }
    }
}
