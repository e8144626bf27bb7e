/*
 * Keeps one GUIEnemyHull marker per enemy ship under a UI root: adding instantiates and
 * initialises a marker, and removing finds it by its EntityRefs, drops it from the list and
 * destroys its GameObject.
 */
using System.Collections.Generic;
using Ship;
using UnityEngine;

namespace Combat.Naval
{
    public class GUIEnemiesSystems : MonoBehaviour
    {
        [SerializeField] private GUIEnemyHull _enemySystemsPrefab;
        [SerializeField] private RectTransform _root;
        
        private List<GUIEnemyHull> _enemiesSystemsEntries = new();

        public void AddEnemyShipRefs(EntityRefs npcRefs, CameraControl.CameraControl cameraControl)
        {
            var newEnemyEntry = Instantiate(_enemySystemsPrefab, _root);
            newEnemyEntry.Init(npcRefs, cameraControl);
            _enemiesSystemsEntries.Add(newEnemyEntry);
        }
        
        public void RemoveEnemyShipRefs(EntityRefs npcRefs)
        {
            // Find yields the first match or null, so an unknown ship leaves the list untouched.
            var entry = _enemiesSystemsEntries.Find(t => t.EntityRefs == npcRefs);
            
            if (entry == null)
            {
                return;
            }
            
            _enemiesSystemsEntries.Remove(entry);
            Destroy(entry.gameObject);
        }
    }
}
