/*
 * Main menu controller. On start it gathers scene services, hands the save core and setup data to
 * the save slot list, and applies the stored master and music volume to the mixer. Starting a new
 * game prepares fresh data and loads the world. Continuing reads the selected slot's save info,
 * selects its scenario and captain story, loads the save and reseeds the randomizer before loading
 * the world. The save slot list calls back into ShowScenarios and Continue, and the canvas hides
 * itself when the loader reports that a load has started.
 */
using System.Linq;
using Crest;
using Cysharp.Threading.Tasks;
using Data;
using Game;
using AlvaNex;
using SaveSystem;
using Scenario;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private GameSetupUI _gameSetupUI;
    [SerializeField] private SceneReference _gameScene;
    [SerializeField] private GameObject _guildelinesRef;
    [SerializeField] private TextMeshProUGUI _version;
    [SerializeField] private GameObject _continueButton;
    [SerializeField] protected AudioMixer _mixer;
    [SerializeField] protected Slider _volumeSlider;
    [SerializeField] protected SavesSlotsUI _savesSlotsUI;
    [SerializeField] protected GameObject _quickTutorialButton;
    [SerializeField] protected GameObject _quickScenarioButton;

    private bool isLoadingStarted;
    private SaveSystemCore _saveSystemCore;
    private GameSetupData _gameSetupData;

    private GameEnvironmentState _gameEnvironmentState;
    private ISaveableEntity _gameEnvironment;
    private Settings _settings;

    private void OnEnable()
    {
        // OnLoadStart is a static event, so this subscription is paired with the removal in
        // OnDisable and the disabled menu is not called.
        ALoader.OnLoadStart += OnLoadStart;
        
        FindObjectOfType<AudioController>().ChangeMusicMode(AudioController.MusicMode.Menu);
    }

    private void OnDisable()
    {
        ALoader.OnLoadStart -= OnLoadStart;
    }

    private void OnLoadStart()
    {
        GetComponent<Canvas>().enabled = false;
    }

    private void Start()
    {
        _saveSystemCore = FindObjectOfType<SaveSystemCore>();
        _gameSetupData = FindObjectOfType<GameSetupData>();
        // Initialised before the save slots are set up, since each slot entry indexes into its
        // Scenarios list.
        _gameSetupData.Init();
        var resourcer = FindObjectOfType<Resourcer>();
        FindObjectOfType<SavesSlotsUI>().Init(_saveSystemCore, this, _gameSetupData, resourcer);
        
        // Falls back to an empty label when no Persistent object is found.
        _version.text = FindObjectOfType<Persistent>()?.VersionNumber.Version ?? "";
        
        FindObjectOfType<GameSetupUI>()?.Init(_gameSetupData);
        
        _gameEnvironmentState = FindObjectOfType<GameEnvironmentState>();
        _gameEnvironment = _gameEnvironmentState.SaveableEntities.FirstOrDefault(t => t is GameEnvironment);
        // Volumes are applied only when the environment state holds a GameEnvironment; otherwise
        // _settings stays unset.
        if (_gameEnvironment != null)
        {
            _settings = ((GameEnvironment)_gameEnvironment).Settings;
            
            ApplyMasterVolume(_settings.MasterVolume.Value);
            ApplyMusicVolume(_settings.MusicVolume.Value);
        }
        
        _quickTutorialButton.SetActive(false);
        _quickScenarioButton.SetActive(false);
    }

    public void StartNewGame()
    {
        FindObjectOfType<GlobalInitializer>().SetupDataForNewGame();

        ILoad load = new WorldLoad();
        
        FindObjectOfType<ALoader>().Load(load);
    }

    public void Continue()
    {
        FindObjectOfType<GlobalInitializer>().NewGameWasStarted = false;
        
        var saveFileInfo = _saveSystemCore.GetSaveFileInfo(_saveSystemCore.CurrentSaveFileID);
        if (saveFileInfo == null)
        {
            Debug.LogError("Incorrect save info file");
            return;
        }
        
        // Scenario and captain story are taken from the slot's save info before the save itself is
        // loaded.
        _gameSetupData.SelectScenario(saveFileInfo.ScenarioID);
        
        _gameSetupData.SetCaptainStoryIndex(saveFileInfo.CaptainStoryID);
        
        // A failed load stops here, and the scenario and story selections made above stay applied.
        if (!_saveSystemCore.LoadSave())
        {
            Debug.Log("Can't load save");
            return;
        }

        var world = FindObjectOfType<GameState>().SaveableEntities.FirstOrDefault(t => t is SaveSystem.World) as SaveSystem.World;
        
        // Must follow LoadSave, because the seed and invoke count are read from the loaded world's
        // data.
        Randomizer.SetSeed(world.WorldData.RandomizerSeed.Value, world.WorldData.RandomInvokesCount.Value);

        ILoad load = new WorldLoad();
        
        FindObjectOfType<ALoader>().Load(load);
    }

    public void ShowSavesSlots()
    {
        _savesSlotsUI.Show();
    }

    public void ShowGuidelines()
    {
        _guildelinesRef.gameObject.SetActive(true);
    }

    public void ShowScenarios()
    {
        _gameSetupUI.Show();
    }

    public void Exit()
    {
        Application.Quit();
    }
    
    public void OnVolumeChange()
    {
        // The setting is written first and then applied from the stored value, so the mixer, the
        // slider and the setting agree.
        _settings.MasterVolume.Value = _volumeSlider.value;
        ApplyMasterVolume(_settings.MasterVolume.Value);
    }
    
    private void ApplyMasterVolume(float v)
    {
        // Maps the 0–1 value linearly onto -40..0, so 0.5 gives -20. Mathf.Lerp clamps v, so
        // values outside 0–1 land on the ends.
        _mixer.SetFloat("MasterVolume", Mathf.Lerp(-40f, 0f, v));
        // Updates the slider without raising its change event, so OnVolumeChange is not
        // re-entered.
        _volumeSlider.SetValueWithoutNotify(v);
        
        // Exactly zero is overridden to -80, far below the -40 the curve bottoms out at. The
        // lowest slider position therefore sits well under the quietest non-zero step.
        if (v == 0f)
        {
            _mixer.SetFloat("MasterVolume", -80f);
        }
    }
    
    /// <summary>
    /// Same curve and zero override as master volume, on the music parameter; no slider is synced
    /// here.
    /// </summary>
    private void ApplyMusicVolume(float v)
    {
        _mixer.SetFloat("MusicVolume", Mathf.Lerp(-40f, 0f, v));
        
        if (v == 0f)
        {
            _mixer.SetFloat("MusicVolume", -80f);
        }
    }
}
