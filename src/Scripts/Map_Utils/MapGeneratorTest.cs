/*
 * Builds a world map from a scenario, in both edit and play mode, and spawns its objects under
 * WorldObjectRoot. Generate destroys the objects from the last run and seeds the randomizer from
 * TestSeed, so the same seed gives the same layout. It then builds the map data and starts a
 * coroutine that spawns the objects one after another. Spawned objects are kept in the serialized
 * _worldObjects list so the next run can remove them.
 */
using System.Collections;
using System.Collections.Generic;
using Encounters;
using AlvaNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using World;

[ExecuteInEditMode]
public class MapGeneratorTest : MonoBehaviour
{
    public WorldObjectsData WorldObjectsData;
    public EncountersData EncountersData;
    public Transform WorldObjectRoot;
    public Scenario.GameScenario Scenario;
    public int TestSeed;
    [SerializeField] private List<WorldObject> _worldObjects = new List<WorldObject>();
    private WorldCreator _worldCreator;

    private void Generate()
    {
        // DestroyImmediate is used because this also runs in edit mode.
        _worldObjects.ForEach(t => DestroyImmediate(t.gameObject));
        _worldObjects.Clear();
        
        Randomizer.SetSeed(TestSeed, 0);
        if (_worldCreator == null)_worldCreator = new WorldCreator();
        // Only the first element of the returned tuple, the world objects to spawn, is used.
        var (worldObjects, _, _, _, _) = _worldCreator.CreateMapFromPreset(Scenario, this.WorldObjectsData, this.EncountersData);
        StartCoroutine(SpawnCoroutine(worldObjects));
    }

    private IEnumerator SpawnCoroutine(List<WorldObjectParamsWrapper> initializeData)
    {
        var currentScene = SceneManager.GetSceneByName(SceneSpawner.GameSceneName);
        foreach (var info in initializeData)
        {
            var index = 0;
            // Null entries and entries without params are skipped.
            if (info != null && info.WorldObjectParams != null)
            {
                // Waiting on each spawn coroutine makes objects appear one at a time in list
                // order.
                yield return StartCoroutine(SceneSpawner.RegisterSpawnCoroutine<WorldObject>(
                    currentScene,
                    WorldObjectRoot,
                    new Vector3(info.MapPosition.x, info.MapPosition.y, info.MapPosition.z),
                    info.WorldObjectParams.SceneReference,
                    worldObject =>
                    {
                        worldObject.transform.position = new Vector3(info.MapPosition.x, info.MapPosition.y,
                            info.MapPosition.z);
                        // Only a Y rotation is applied.
                        worldObject.transform.rotation = Quaternion.Euler(0, info.EulersY, 0);
                        worldObject.name = $"{info.WorldObjectParams.WorldObjectID}_{index}_{info.MapPosition}";
                        _worldObjects.Add(worldObject);
                    }));
            }
        }
    }

    private void GenerateWithNewSeed()
    {
        Randomizer.RandomizeSeed();
        // The new seed is written back to TestSeed so Generate can rebuild the same map later.
        TestSeed = Randomizer.Seed;
        Generate();
    }
}
