/*
 * Manages save files on disk. Init must run first: it creates Documents/productName/Saves, builds
 * per-slot save and info paths, and finds GameState, GameEnvironmentState and GameSetupData in the
 * scene. A slot save writes GameState bytes plus a JSON SaveFileInfo, and settings write
 * GameEnvironmentState bytes to Settings.sav. Loading reads a file, validates it in IsSaveValid,
 * and passes the parsed sections to SetState only on success. CurrentSaveFileID picks the slot
 * that saving, clearing and loading use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SaveSystem
{
    public class SaveSystemCore : MonoBehaviour
    {
        /// <summary>
        /// Sets the size of both path arrays built in Init, so slot ids must be from 0 to
        /// SavesSlotsCount - 1.
        /// </summary>
        public static int SavesSlotsCount { get; private set; } = 3;
        private string GameFolderPath;
        private string SavesFolderPath;
        private string[] SaveFilesPaths;
        private string[] SaveFilesInfosPaths;
        private string SaveSettingsPath;

        private GameState _gameState;
        private GameEnvironmentState _gameEnvironmentState;
        private Scenario.GameSetupData _gameSetupData;


        public int CurrentSaveFileID { get; private set; }
        /// <summary>
        /// There is no range check; an id of 3 or more, or a negative one, makes later path lookups
        /// throw IndexOutOfRangeException.
        /// </summary>
        public void SetCurrentSaveFileID(int id) => CurrentSaveFileID = id;

        public void Init()
        {
            // The ?? "" keeps Path.Combine from getting null if the special folder lookup yields
            // nothing.
            GameFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) ?? "", Application.productName);
            SavesFolderPath = Path.Combine(GameFolderPath ?? "", "Saves");

            if (!Directory.Exists(GameFolderPath))
            {
                Directory.CreateDirectory(GameFolderPath);
            }

            if (!Directory.Exists(SavesFolderPath))
            {
                Directory.CreateDirectory(SavesFolderPath);
            }

            SaveSettingsPath = Path.Combine(GameFolderPath, "Settings.sav");

            SaveFilesPaths = new string[SavesSlotsCount];
            for (var i = 0; i < SavesSlotsCount; i++)
            {
                // File names are 1-based: slot 0 becomes Slot_1.sav and slot 2 becomes Slot_3.sav;
                // info files follow the same scheme.
                SaveFilesPaths[i] = Path.Combine(SavesFolderPath, $"Slot_{i + 1}.sav");
            }

            SaveFilesInfosPaths = new string[SavesSlotsCount];
            for (var i = 0; i < SavesSlotsCount; i++)
            {
                SaveFilesInfosPaths[i] = Path.Combine(SavesFolderPath, $"SlotInfo_{i + 1}.info");
            }

            // FindObjectOfType returns null if no such object is in the scene, so these objects
            // must exist before Init or later save and load calls fail.
            _gameState = FindObjectOfType<GameState>();
            _gameEnvironmentState = FindObjectOfType<GameEnvironmentState>();
            _gameSetupData = FindObjectOfType<Scenario.GameSetupData>();
        }

        public bool IsSaveFileExists(int id)
        {
            return IsSaveFileExists(SaveFilesPaths[id]);
        }

        private bool IsSaveFileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Deletes both the slot file and its info file if present; missing files are ignored.
        /// </summary>
        public void ClearCurrentSave()
        {
            if (Directory.Exists(SavesFolderPath))
            {
                if (File.Exists(SaveFilesPaths[CurrentSaveFileID]))
                {
                    File.Delete(SaveFilesPaths[CurrentSaveFileID]);
                }

                if (File.Exists(SaveFilesInfosPaths[CurrentSaveFileID]))
                {
                    File.Delete(SaveFilesInfosPaths[CurrentSaveFileID]);
                }
            }
        }

        public void SaveData()
        {
            // The binary state is written before the info, and GetState runs every entity's Save
            // as part of this call.
            File.WriteAllBytes(SaveFilesPaths[CurrentSaveFileID], _gameState.GetState());
            var info = new SaveFileInfo(_gameState.SelectedScenarioID,
                _gameState.CaptainStoryName,
                _gameState.CaptainName,
                FindObjectOfType<CaptainExp.CaptainExp>().CurrentLevel.Value,
                _gameState.CaptainStoryID,
                DateTime.Now.ToString(CultureInfo.CurrentCulture),
                Application.version,
                $"Day {GameTimeManager.Me.GameTime.Day}",
                _gameState.SelectedFlagID,
                FindObjectOfType<global::World.TravelSystem>().CurrentRegionParams.Name);
            File.WriteAllText(SaveFilesInfosPaths[CurrentSaveFileID], JsonUtility.ToJson(info));
        }

        public void SaveSettings()
        {
            File.WriteAllBytes(SaveSettingsPath, _gameEnvironmentState.GetState());
        }

        /// <summary>
        /// Returns null when the info file is missing, empty or doesn't start with '{'. Otherwise
        /// the text goes to JsonUtility.FromJson.
        /// </summary>
        public SaveFileInfo GetSaveFileInfo(int id)
        {
            var text = IsSaveFileExists(SaveFilesInfosPaths[id]) ? File.ReadAllText(SaveFilesInfosPaths[id]) : string.Empty;

            if (text.Length == 0)
            {
                return null;
            }

            if (text[0] != '{')
            {
                return null;
            }

            var info = new SaveFileInfo();
            info = JsonUtility.FromJson<SaveFileInfo>(text);
            // Exact string match: a file saved with version "1.2" read by "1.2.1" gets IsValid
            // false.
            info.IsValid = string.Equals(info.Version, Application.version);

            return info;
        }

        public bool LoadSave() => LoadSave(SaveFilesPaths[CurrentSaveFileID], _gameState);
        /// <summary>
        /// Same loading path as slots, but with the settings file and GameEnvironmentState.
        /// </summary>
        public bool LoadSettings_Test() => LoadSave(SaveSettingsPath, _gameEnvironmentState);


        /// <summary>
        /// Returns false for a missing file or failed validation; the state is changed only when
        /// SetState runs, after both checks pass.
        /// </summary>
        private bool LoadSave(string path, SaveState saveState)
        {
            if (!IsSaveFileExists(path))
            {
                return false;
            }
            var bytes = File.ReadAllBytes(path);
            var (isSaveValid, sections) = IsSaveValid(bytes, saveState);
            if (!isSaveValid)
            {
                return false;
            }
            saveState.SetState(sections);

            return true;
        }

        /// <summary>
        /// Expects HASHSIZE hash bytes followed by records of key, type key, length and values
        /// until the stream ends. It returns the validity flag and the sections it accepted.
        /// </summary>
        private (bool, SaveSection[]) IsSaveValid(byte[] data, SaveState saveState)
        {
            // Empty data is invalid from the start, so the record loop never runs; the
            // required-key check still runs.
            var isSaveValid = data.Length != 0;
            var sections = new List<SaveSection>();
            var memoryStream = new MemoryStream(data);
            var readHash = SaveSystemHelpers.ReadValues(ref memoryStream, SaveSystemHelpers.HASHSIZE);
            var calculatedHash = SaveSystemHelpers.CreateMD5Hash(Extensions.SubArray(data, SaveSystemHelpers.HASHSIZE, 0));

            // A stored hash that differs from the one computed over the data marks the file
            // invalid before any record is read.
            if (!readHash.SequenceEqual(calculatedHash))
            {
                Debug.LogError("Incorrect save file, wrong hash");
                isSaveValid = false;
            }

            // A failed check stops the loop on its next test; continue only skips the rest of the
            // current record.
            while (isSaveValid && memoryStream.Position < memoryStream.Length)
            {
                var saveVarKey = SaveSystemHelpers.ReadSaveVarKey(ref memoryStream);
                var saveVarTypeKey = SaveSystemHelpers.ReadSaveVarTypeKey(ref memoryStream);
                var valuesLength = SaveSystemHelpers.ReadValuesLength(ref memoryStream);
                var values = SaveSystemHelpers.ReadValues(ref memoryStream, valuesLength);

                if (saveVarKey == SaveVarKey.NONE)
                {
                    Debug.LogError("Incorrect save file, SaveVarKey is None");
                    isSaveValid = false;
                    continue;
                }

                if (saveVarTypeKey == SaveVarTypeKey.NONE)
                {
                    Debug.LogError("Incorrect save file, SaveVarTypeKey is None");
                    isSaveValid = false;
                    continue;
                }

                // Records whose key isn't in the map are read past and dropped without error, so
                // unknown keys don't fail the load.
                saveState.Variables.TryGetValue(saveVarKey, out var variable);
                if (variable != null)
                {
                    if (variable.SaveVarTypeKey != saveVarTypeKey)
                    {
                        Debug.LogError($"Incorrect save file, Var type keys don't match {saveVarTypeKey} {variable.SaveVarTypeKey}");
                        isSaveValid = false;
                        continue;
                    }

                    // Catches a record whose byte count doesn't match its declared length.
                    if (valuesLength != values.Length)
                    {
                        Debug.LogError("Incorrect save file, Values length and values.Length don't match");
                        isSaveValid = false;
                        continue;
                    }

                    sections.Add(new SaveSection(saveVarKey, saveVarTypeKey, valuesLength, values));
                }
            }

            // Every RequiredKeys key must appear among the accepted sections, and the bool value
            // is ignored. For GameState this is PlayerShipPositionZ. The first missing key ends
            // the check.
            if (saveState.RequiredKeys != null)
            {
                foreach (var (key, value) in saveState.RequiredKeys)
                {
                    var contains = false;
                    for (var i = 0; i < sections.Count; i++)
                    {
                        if (sections[i].SaveVarKey == key)
                        {
                            contains = true;
                            break;
                        }
                    }

                    if (!contains)
                    {
                        Debug.LogError($"Incorrect save file, required key {key} not exist in save file");
                        isSaveValid = false;
                        break;
                    }
                }
            }

            // Sections are returned even when invalid; LoadSave checks the flag before using them.
            return (isSaveValid, sections.ToArray());
        }
    }
}
