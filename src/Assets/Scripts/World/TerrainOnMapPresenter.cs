/*
 * Holds map display settings for terrain: a default TerrainData, land and water sprites, and a Y
 * angle.
 */
namespace World
{
    using System;
    using UnityEngine;

    [Serializable]
    public class TerrainOnMapPresenter : MonoBehaviour
    {
        [SerializeField] private TerrainData _defaultTerrainData;
        [SerializeField] private Sprite _terrainSprite;
        [SerializeField] private Sprite _terrainSpriteWater;
        [SerializeField] private Transform _rotatableRoot;
        [SerializeField] private float _yEuler;

        public TerrainData DefaultTerrainData => _defaultTerrainData;
        public Sprite TerrainSprite => _terrainSprite;
        public Sprite TerrainSpriteWater => _terrainSpriteWater;

        /// <summary>
        /// The setter also rotates _rotatableRoot by the negated angle, so 30 gives local Y -30; an
        /// Inspector edit of the field rotates nothing.
        /// </summary>
        public float YEuler
        {
            get => _yEuler;
            set
            {
                _yEuler = value;
                _rotatableRoot.localRotation = Quaternion.Euler(0, -_yEuler, 0);
            }
        }
    }
}
