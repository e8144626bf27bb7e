/*
 * Spawns a prefab stored as a scene. It loads the scene additively, takes its first root object,
 * places it at a world position, moves it into the target scene under a parent, unloads the source
 * scene and hands component T to a callback. The static _currentCoroutine slot lets only one spawn
 * run at a time. Callers queue by yielding on RegisterSpawnCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace AlvaNex
{
    public static class SceneSpawner
    {
        public static string GameSceneName { get; private set; } = "Main";
        
        private static IEnumerator _currentCoroutine;
        
        public static IEnumerator RegisterSpawnCoroutine<T>(
            Scene destinationScene, Transform destinationRoot, Vector3 worldPos, SceneReference prefab, Action<T> onSpawn)
        {
            // Waits one frame at a time while another spawn holds the slot.
            while (_currentCoroutine != null)
            {
                yield return null;
            }

            _currentCoroutine = SpawnCoroutine(destinationScene, destinationRoot, worldPos, prefab, onSpawn);
            
            yield return _currentCoroutine;
        }
        
        private static IEnumerator SpawnCoroutine<T>(
            Scene destinationScene, Transform destinationRoot, Vector3 worldPos, SceneReference prefab, Action<T> onSpawn)
        {
            AsyncOperation ao = SceneManager.LoadSceneAsync(prefab, LoadSceneMode.Additive);
            
            while (!ao.isDone)
            {
                yield return null;
            }
            
            Scene scene = SceneManager.GetSceneByPath(prefab.ScenePath);

            // Waits until the loaded scene exposes its root objects.
            while (scene.rootCount == 0)
            {
                yield return null;
            }

            if (scene.rootCount == 0)
            {
                yield break;
            }

            var go = scene.GetRootGameObjects()[0];

            go.transform.position = worldPos;

            // The object is moved out before its source scene is unloaded, so it does not go away
            // with that scene.
            SceneManager.MoveGameObjectToScene(go, destinationScene);
            
            go.transform.SetParent(destinationRoot);
            
            SceneManager.UnloadSceneAsync(scene);
            
            onSpawn(go.GetComponent<T>());

            _currentCoroutine = null;
        }
    }
}
