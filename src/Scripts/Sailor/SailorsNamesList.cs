/*
 * Keeps a pool of sailor names formed from every first-name and last-name pair, each keyed by a
 * ushort ID, and hands out IDs without repeats. Init must run first. After that, _allNamesID stays
 * fixed for lookups, while _availableNamesID shrinks as names are taken.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaNex;
using UnityEngine;
using Random = System.Random;

[CreateAssetMenu(menuName = "Sailor/Names")]
public class SailorNamesList : ScriptableObject
{
    [SerializeField] private List<string> _firstNames;
    [SerializeField] private List<string> _lastNames;
    public List<string> FirstNames => _firstNames;
    public List<string> LastNames => _lastNames;

    private Dictionary<ushort, ushort[]> _availableNamesID = new Dictionary<ushort, ushort[]>();
    private Dictionary<ushort, ushort[]> _allNamesID = new Dictionary<ushort, ushort[]>();

    /// <summary>
    /// Initializes the availableNamesID dictionary
    /// </summary>
    public void Init()
    {
        _availableNamesID.Clear();
        _allNamesID.Clear();

        // IDs run row by row: id = i * lastCount + j. With 3 first names and 4 last names there
        // are 12 IDs, and ID 6 maps to first name 1 and last name 2.
        ushort id = 0;
        for (ushort i = 0; i < _firstNames.Count; i++)
        {
            for (ushort j = 0; j < _lastNames.Count; j++)
            {
                _availableNamesID.Add(id, new ushort[2] {i, j});
                _allNamesID.Add(id, new ushort[2] {i, j});
                id++;
            }
        }
    }

    /// <returns>Returns unique valid name ID from availableNamesID dictionary</returns>
    public ushort GetRandomUniqueNameID()
    {
        ushort randomIndex = (ushort)Randomizer.GetRandom(0, _availableNamesID.Count);

        ushort key = 0;
        // When the pool is empty, this returns 0 and removes nothing.
        if (_availableNamesID.Count > 0)
        {
            key = _availableNamesID.ElementAt(randomIndex).Key;
            _availableNamesID.Remove(key);
        }

        return key;
    }

    /// <summary>
    /// Returns name by name key ID and removes name from availableNamesID dictionary
    /// </summary>
    public string GetNameByID(ushort id)
    {
        // Looks the ID up in the full table, so already-taken IDs still resolve. An unknown ID
        // throws KeyNotFoundException.
        ushort[] pairs = _allNamesID[id];
        string fullName = _firstNames[pairs[0]] + " " + _lastNames[pairs[1]];
        
        if(_availableNamesID.ContainsKey(id))
            _availableNamesID.Remove(id);
        
        return fullName;
    }

    public ushort GetFullNameIndexByIDS(params ushort[] ids)
    {
        // Searches only the available names and reads ids[0] and ids[1]. If no pair matches,
        // FirstOrDefault yields the default entry and the result is 0.
        return _availableNamesID.FirstOrDefault(t => t.Value[0] == ids[0] && t.Value[1] == ids[1]).Key;
    }
}
