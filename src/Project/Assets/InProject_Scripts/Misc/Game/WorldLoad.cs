/*
 * An ILoad that loads the game scene additively and reports status. It fires the load-finish
 * callback once the scene is in, then starts the scene's entry point, whose completion relays to
 * the init-finish callback. ConfirmLoad forwards to that same entry point.
 */
using AlvaNex;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    public class WorldLoad : ILoad
    {
        private AsyncOperation ao;
        
        /// <summary>
        /// Kept so OnSceneInitFinish can relay to it once the entry point finishes.
        /// </summary>
        private Action OnSceneInitFinishCallback;
        
        public IEnumerator StartLoad(
            Action<string> onStatusChangeCallback, Action onLoadFinishCallback, Action onSceneInitFinishCallback)
        {
            OnSceneInitFinishCallback = onSceneInitFinishCallback;

            TestExecution.Tick("Start loading");
            
            ao = SceneManager.LoadSceneAsync(SceneSpawner.GameSceneName, LoadSceneMode.Additive);
            
            onStatusChangeCallback.Invoke("Generating world..");

            while (!ao.isDone)
            {
                yield return null;
            }
            
            TestExecution.Tick("Loading scene finished");

            // Runs before the entry point starts, so ALoader switches the active scene and starts
            // unloading the old one first.
            onLoadFinishCallback.Invoke();

            UnityEngine.Object.FindObjectOfType<SceneEntryPoint>().Init(OnSceneInitFinish);

            yield break;
        }

        private void OnSceneInitFinish()
        {
            OnSceneInitFinishCallback.Invoke();
        }

        public void ConfirmLoad()
        {
            UnityEngine.Object.FindObjectOfType<SceneEntryPoint>().ConfirmLoad();
        }
    }
}
