/*
 * Toggles an object between its default look and an alternate one: it either instantiates a prefab
 * as a child or swaps the MeshFilter's mesh. MeshChanged records the current state.
 */
using UnityEngine;

public class SwapMeshes : MonoBehaviour
{
    [SerializeField] private GameObject _objectToAdd;
    public Mesh NewMesh;
    public MeshFilter _meshFilter;
    private Mesh _defaultMesh;
    private GameObject _addedObject;
    
    public bool MeshChanged { get; private set; }


    private void Awake()
    {
        if (_meshFilter)
        {
            // Reading MeshFilter.mesh returns this filter's own mesh instance, which ResetMesh
            // later restores.
            _defaultMesh = _meshFilter.mesh;
        }
    }

    public void ChangeMesh()
    {
        if (_objectToAdd)
        {
            // Each call instantiates a new child, but only the latest is remembered for ResetMesh
            // to destroy.
            _addedObject = Instantiate(_objectToAdd, transform);
        }
        else
        {
            _meshFilter.mesh = NewMesh;
        }

        MeshChanged = true;
    }

    public void ResetMesh()
    {
        if (_objectToAdd)
        {
            Destroy(_addedObject);
        }
        else
        {
            _meshFilter.mesh = _defaultMesh;
        }

        MeshChanged = false;
    }
}
