/*
 * Swaps a SkinnedMeshRenderer's shared mesh between the mesh captured in Awake and NewMesh, with
 * MeshChanged recording which one is shown.
 */
using UnityEngine;

public class SwapMeshesSharedMesh : MonoBehaviour
{
    public Mesh NewMesh;
    public SkinnedMeshRenderer _meshFilter;
    private Mesh _defaultMesh;
    
    public bool MeshChanged { get; private set; }


    private void Awake()
    {
        _defaultMesh = _meshFilter.sharedMesh;
    }

    public void ChangeMesh()
    {
        _meshFilter.sharedMesh = NewMesh;
        MeshChanged = true;
    }

    public void ResetMesh()
    {
        _meshFilter.sharedMesh = _defaultMesh;
        MeshChanged = false;
    }
}
