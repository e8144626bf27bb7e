/*
 * Default graphics toggles and volume levels for a settings record. GetSettingsData copies them
 * into a new Settings object, converting each bool to a BoolID with ToBoolID.
 */
using Data;
using AlvaNex;
using SaveSystem;
using UnityEngine;

namespace GameSetup
{
    [CreateAssetMenu(menuName = "SO/Settings preset")]
    public class SettingsPreset : ScriptableObject
    {
        [SerializeField]
        private bool _shadowsOn;
        [SerializeField]
        private bool _oceanSimplify;
        [SerializeField]
        private bool _fogOn;
        [SerializeField]
        private bool _hideSailorsInsideShip;
        [SerializeField]
        private bool _cloudsOn;

        [SerializeField]
        private float _defaultMasterVolume;
        [SerializeField]
        private float _defaultMusicVolume;
        [SerializeField]
        private float _defaultSoundsVolume;

        /// <summary>
        /// Each call builds a fresh Settings from plain bool and float values, so changing the
        /// result does not alter the asset's fields.
        /// </summary>
        public Settings GetSettingsData()
        {
            return new Settings
            {
                ShadowsOn = {Value = _shadowsOn.ToBoolID()},
                OceanSimplify = {Value = _oceanSimplify.ToBoolID()},
                FogOn = {Value = _fogOn.ToBoolID()},
                CloudsOn = {Value = _cloudsOn.ToBoolID()},
                HideSailorInsideShip = {Value = _hideSailorsInsideShip.ToBoolID()},
                
                MasterVolume = {Value = _defaultMasterVolume},
                MusicVolume = {Value = _defaultMusicVolume},
                SoundsVolume = {Value = _defaultSoundsVolume},
            };
        }
    }
}
