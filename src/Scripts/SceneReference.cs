/*
 * A serializable wrapper around a scene path string that converts implicitly to that path; its
 * serialization callbacks do nothing.
 */
using UnityEngine;

[System.Serializable]
public class SceneReference : ISerializationCallbackReceiver
{
    [SerializeField] private string scenePath = string.Empty;
    public string ScenePath
    {
        get => scenePath;
        set => scenePath = value;
    }
    
    /// <summary>
    /// Dereferences its argument, so converting a null reference throws.
    /// </summary>
    public static implicit operator string(SceneReference sceneReference)
    {
        return sceneReference.ScenePath;
    }

    public void OnBeforeSerialize()
    {
        
    }

    public void OnAfterDeserialize()
    {
        
    }
}
