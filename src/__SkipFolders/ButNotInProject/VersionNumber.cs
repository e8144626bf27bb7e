/*
 * Asset holding an inspector-set version string, exposed read-only, with Validate running
 * OnValidate on demand.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SO/Tools/Version")]
public class VersionNumber : ScriptableObject
{
    [SerializeField]
    private string _version;

    public string Version => _version;

    void OnValidate()
    {
    }

    public void Validate()
    {
        OnValidate();
    }
}
