/*
 * Settings panel that keeps graphics and audio options in a Settings object and applies them to
 * the scene. Init stores the data, finds the post-processing Volume and applies every stored
 * value. Each Toggle or On...Change handler, wired to a UI control, writes the control's state
 * into the data and then re-applies it from the stored value. Apply methods push the value into
 * the scene and sync the control without firing its event, so a handler is never re-triggered by
 * its own update.
 */
using System.Linq;
using Crest;
using Data;
using SaveSystem;
using ShipPartsHiding;
using Tasks;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

public class SettingsGUI : MonoBehaviour
{    
    [SerializeField] private Toggle _shadowsOn;
    [SerializeField] private Toggle _oceanSimplify;
    [SerializeField] private Toggle _fogOn;    
    [SerializeField] private Toggle _hideSailorsInsideShip;
    [SerializeField] private Toggle _cloudsOn;

    [SerializeField] protected AudioMixer _mixer;
    [SerializeField] protected Slider _masterVolumeSlider;
    [SerializeField] protected Slider _musicVolumeSlider;
    [SerializeField] protected Slider _soundsVolumeSlider;

    /// <summary>
    /// Static so other code can read the current hide-sailors choice without a reference to this
    /// panel.
    /// </summary>
    public static bool HideSailorsInsideShip { get; set; }
    
    public Settings Data { get; private set; }
    
    private Volume _volume;

    public void Init(Settings data)
    {
        Data = data;
        // Found before the apply calls because ApplyFog reads its profile.
        _volume = FindObjectOfType<Volume>();
        
        ApplyShadows(Data.ShadowsOn.Value.ToBool());
        ApplySimplifyOcean(Data.OceanSimplify.Value.ToBool());
        ApplyFog(Data.FogOn.Value.ToBool());
        ApplyHideSailorsInsideShip(Data.HideSailorInsideShip.Value.ToBool());
        ApplyClouds(Data.CloudsOn.Value.ToBool());
        
        ApplyMasterVolume(Data.MasterVolume.Value);
        ApplyMusicVolume(Data.MusicVolume.Value);
        ApplySoundsVolume(Data.SoundsVolume.Value);
    }

    public void ToggleShadows()
    {
        // Stored as a bool ID through ToBoolID and read back with ToBool, so the state that gets
        // applied is the one kept in the data.
        Data.ShadowsOn.Value = _shadowsOn.isOn.ToBoolID();
        ApplyShadows(Data.ShadowsOn.Value.ToBool());
    }

    private void ApplyShadows(bool v)
    {
        // On gives soft shadows; off gives no shadows.
        FindObjectOfType<DayNightCycle>().ApplyShadows(v ? LightShadows.Soft : LightShadows.None);
        _shadowsOn.SetIsOnWithoutNotify(v);
    }
    
    public void ToggleSimplifyOcean()
    {
        Data.OceanSimplify.Value = _oceanSimplify.isOn.ToBoolID();
        ApplySimplifyOcean(Data.OceanSimplify.Value.ToBool());
    }

    private void ApplySimplifyOcean(bool v)
    {
        var ocean = FindObjectOfType<OceanRenderer>();
        // Deactivating and reactivating the ocean object runs its components' OnDisable and
        // OnEnable, so the ocean renderer goes through its disable and enable steps again.
        ocean.gameObject.SetActive(false);
        ocean.gameObject.SetActive(true);
        _oceanSimplify.SetIsOnWithoutNotify(v);
    }
    
    public void ToggleFog()
    {
        Data.FogOn.Value = _fogOn.isOn.ToBoolID();
        ApplyFog(Data.FogOn.Value.ToBool());
    }

    /// <summary>
    /// Switches the first Fog override found in the volume profile on or off.
    /// </summary>
    private void ApplyFog(bool v)
    {
        (_volume.profile.components.FirstOrDefault(t => t is Fog) as Fog).active = v;
        
        _fogOn.SetIsOnWithoutNotify(v);
    }
    
    public void ToggleHideSailorsInsideShip()
    {
        Data.HideSailorInsideShip.Value = _hideSailorsInsideShip.isOn.ToBoolID();
        ApplyHideSailorsInsideShip(Data.HideSailorInsideShip.Value.ToBool());
    }

    private void ApplyHideSailorsInsideShip(bool v)
    {
        HideSailorsInsideShip = v;

        // Every TaskWorker in the scene is shown unless ShipPartsHider marks its current
        // pathfinding grid for hiding.
        var workers = FindObjectsOfType<TaskWorker>();
        foreach (var taskWorker in workers)
        {
            taskWorker.ToggleVisibility(!ShipPartsHider.IsGridToHide_Test(taskWorker.PathfindingUnit.CurrentGrid.GridID));
        }
        
        _hideSailorsInsideShip.SetIsOnWithoutNotify(v);
    }

    public void ToggleClouds()
    {
        Data.CloudsOn.Value = _cloudsOn.isOn.ToBoolID();
        ApplyClouds(Data.CloudsOn.Value.ToBool());
    }

    private void ApplyClouds(bool v)
    {
    }
    
    public void OnMasterVolumeChange()
    {
        Data.MasterVolume.Value = _masterVolumeSlider.value;
        ApplyMasterVolume(Data.MasterVolume.Value);
    }
    
    private void ApplyMasterVolume(float v)
    {
        // Same 0–1 to -40..0 mapping as the main menu: 0.25 gives -30, and exactly 0 is forced to
        // -80.
        _mixer.SetFloat("MasterVolume", Mathf.Lerp(-40f, 0f, v));
        _masterVolumeSlider.SetValueWithoutNotify(v);
        
        if (v == 0f)
        {
            _mixer.SetFloat("MasterVolume", -80f);
        }
    }
    
    public void OnMusicVolumeChange()
    {
        Data.MusicVolume.Value = _musicVolumeSlider.value;
        ApplyMusicVolume(Data.MusicVolume.Value);
    }
    
    /// <summary>
    /// Music uses the same curve and zero override on its own exposed parameter, and syncs its own
    /// slider.
    /// </summary>
    private void ApplyMusicVolume(float v)
    {
        _mixer.SetFloat("MusicVolume", Mathf.Lerp(-40f, 0f, v));
        _musicVolumeSlider.SetValueWithoutNotify(v);
        
        if (v == 0f)
        {
            _mixer.SetFloat("MusicVolume", -80f);
        }
    }
    
    public void OnSoundsVolumeChange()
    {
        Data.SoundsVolume.Value = _soundsVolumeSlider.value;
        ApplySoundsVolume(Data.SoundsVolume.Value);
    }
    
    /// <summary>
    /// Sound effects use the same curve and zero override under the SoundsVolume parameter.
    /// </summary>
    private void ApplySoundsVolume(float v)
    {
        _mixer.SetFloat("SoundsVolume", Mathf.Lerp(-40f, 0f, v));
        _soundsVolumeSlider.SetValueWithoutNotify(v);
        
        if (v == 0f)
        {
            _mixer.SetFloat("SoundsVolume", -80f);
        }
    }
}
