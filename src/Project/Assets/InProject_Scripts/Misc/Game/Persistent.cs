/*
 * Keeps its object across scene loads. Awake initializes the game state, environment state and
 * save system in that order. When LoadSettings_Test returns false, it loads the default settings
 * into the first GameEnvironment entity. IsDemo always returns true, and VersionInfo holds a
 * serialized version string.
 */
using System;
using System.Linq;
using SaveSystem;
using Scenario;
using UnityEngine;

public class Persistent : MonoBehaviour
{
    [Serializable]
    public class VersionInfo
    {
        [SerializeField] private string _version;

        public string Version => _version;
    }

    [SerializeField] private VersionInfo _versionNumber;

    public static bool IsDemo => true;

    public VersionInfo VersionNumber => _versionNumber;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        GetComponentInChildren<GameState>().Init();
        GetComponentInChildren<GameEnvironmentState>().Init();

        var saveSystemCore = GetComponentInChildren<SaveSystemCore>();
        saveSystemCore.Init();

        if (!saveSystemCore.LoadSettings_Test())
        {
            var environment = GetComponentInChildren<GameEnvironmentState>().SaveableEntities.OfType<GameEnvironment>().First();
            environment.Load(GetComponentInChildren<GameSetupData>().DefaultSettings.GetSettingsData());
        }
    }
}
