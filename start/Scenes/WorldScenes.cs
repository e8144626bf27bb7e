using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    // The one-object scenes that SceneSpawner loads additively for the world objects (islands, loot boxes, the NPC
    // ships' trigger zones) and for the NPC ships themselves: each holds one instance of its prefab as its first root.
    public static class WorldScenes
    {
        public static void Register(GameData data)
        {
            foreach (var scene in data.WorldObjectScenes)
            {
                GameObject prefab = scene.Value;
                SceneManager.Register(SceneName(scene.Key), scene.Key, () => Spawn(prefab));
            }

            SceneManager.Register(SceneName(GameData.NpcShipScenePath), GameData.NpcShipScenePath, () =>
            {
                if (data.NpcShipPrefab == null)
                    Debug.LogError("No NPC ship prefab for the NPC ship scene");
                else
                    Spawn(data.NpcShipPrefab);
            });
        }

        private static string SceneName(string path) => System.IO.Path.GetFileNameWithoutExtension(path);

        private static void Spawn(GameObject prefab)
        {
            GameObject instance = Object.Instantiate(prefab);
            instance.name = prefab.name;
        }
    }
}
