/*
 * Picks and shows a sailor's hair, head, torso and leg parts from serialized groups, each part
 * with a mesh, a material and blend-shape weights. Load either keeps the IDs it is given or, when
 * the flag says they were not randomised, rolls new ones into the same variables. It then stores
 * the IDs in properties, activates the chosen meshes and destroys the inactive children of the
 * visual root. Groups are randomised in a fixed order: hair, head, torso, legs. Each pick adds its
 * incompatible parts to a shared exclusion list, so earlier picks narrow the later ones.
 */
using System;
using System.Collections.Generic;
using AlvaNex;
using SaveSystem;
using UnityEngine;
using Random = System.Random;

public class RandomSailorAppearance : MonoBehaviour
{
    [SerializeField] private Transform _visualRoot = null;
    [SerializeField] private List<SailorPartGroup> _partsGroups = new List<SailorPartGroup>();

    public List<SailorPartGroup> PartGroups => _partsGroups;
    public byte HairMeshID { get; private set; }
    /// <summary>
    /// Each blend-shape list holds indices into _blendShapeWeights, one per blend shape on the
    /// chosen mesh, not the weights themselves.
    /// </summary>
    public List<byte> HairBlendshapesID { get; private set; } = new List<byte>();
    public byte HairMatID { get; private set; }
    
    public byte HeadMeshID { get; private set; }
    public List<byte> HeadBlendshapesID { get; private set; } = new List<byte>();
    public byte HeadMatID { get; private set; }
    
    public byte TorsoMeshID { get; private set; }
    public List<byte> TorsoBlendshapesID { get; private set; } = new List<byte>();
    public byte TorsoMatID { get; private set; }
    
    public byte LegsMeshID { get; private set; }
    public List<byte> LegsBlendshapesID { get; private set; } = new List<byte>();
    public byte LegsMatID { get; private set; }
    
    /// <summary>
    /// Meshes excluded by parts already picked. The list only grows; nothing shown clears it.
    /// </summary>
    private List<GameObject> _ignoredParts = new List<GameObject>();
    /// <summary>
    /// Six weight steps, so an index of 3 gives a weight of 60.
    /// </summary>
    private int[] _blendShapeWeights = new[] {0, 20, 40, 60, 80, 100};

    public void Load(SaveSystemHelpers.BoolID isRandomised,
        byte hairMeshID, byte hairMatID, List<byte> hairBlendshapesID, 
        byte headMeshID, byte headMatID, List<byte> headBlendshapesID, 
        byte torsoMeshID, byte torsoMatID, List<byte> torsoBlendshapesID, 
        byte legsMeshID, byte legsMatID, List<byte> legsBlendshapesID)
    {
        // Randomising appends to the caller's blend-shape lists and overwrites the mesh and
        // material IDs passed by value.
        if (isRandomised == SaveSystemHelpers.BoolID.False)
        {
            RandomizeGroupPartIDs(GroupPartID.Hair, ref hairMeshID, ref hairMatID, hairBlendshapesID);
            RandomizeGroupPartIDs(GroupPartID.Head, ref headMeshID, ref headMatID, headBlendshapesID);
            RandomizeGroupPartIDs(GroupPartID.Torso, ref torsoMeshID, ref torsoMatID, torsoBlendshapesID);
            RandomizeGroupPartIDs(GroupPartID.Legs, ref legsMeshID, ref legsMatID, legsBlendshapesID);
        }
        
        HairMeshID = hairMeshID;
        HairMatID = hairMatID;
        // The properties keep the caller's list instances, not copies.
        HairBlendshapesID = hairBlendshapesID;
        
        HeadMeshID = headMeshID;
        HeadMatID = headMatID;
        HeadBlendshapesID = headBlendshapesID;
        
        TorsoMeshID = torsoMeshID;
        TorsoMatID = torsoMatID;
        TorsoBlendshapesID = torsoBlendshapesID;
        
        LegsMeshID = legsMeshID;
        LegsMatID = legsMatID;
        LegsBlendshapesID = legsBlendshapesID;
        
        ApplyGroupPartIDs(GroupPartID.Hair, hairMeshID, hairMatID, hairBlendshapesID);
        ApplyGroupPartIDs(GroupPartID.Head, headMeshID, headMatID, headBlendshapesID);
        ApplyGroupPartIDs(GroupPartID.Torso, torsoMeshID, torsoMatID, torsoBlendshapesID);
        ApplyGroupPartIDs(GroupPartID.Legs, legsMeshID, legsMatID, legsBlendshapesID);
        
        // Runs after all four groups are activated, so only the parts that were not chosen remain
        // inactive to be destroyed.
        RemoveUnusedParts();
    }

    /// <summary>
    /// Candidates are the parts whose skin matches and whose mesh is not excluded. meshID is stored
    /// as the part's index in the full group list, because that is how ApplyGroupPartIDs looks it
    /// up. For example, with parts A, B and C where B is excluded, the candidates are A and C;
    /// picking C (candidate index 1) stores meshID 2.
    /// </summary>
    private void RandomizeGroupPartIDs(GroupPartID groupPartID, ref byte meshID, ref byte matID, List<byte> blendshapesID)
    {
        var list = new List<SailorPart>();
        var parts = _partsGroups[GroupIndex(groupPartID)].Parts;
        
        for (var i = 0; i < parts.Count; i++)
        {
            var part = parts[i];
            if (IsSkinCompatible(part) && !_ignoredParts.Contains(part.Mesh))
            {
                list.Add(part);
            }
        }

        var rnd = Randomizer.GetRandom(0, list.Count);
        var randomPart = list[rnd];
        meshID = (byte) parts.IndexOf(randomPart);

        var mesh = randomPart.Mesh;

        var meshRenderer = mesh.GetComponent<SkinnedMeshRenderer>();
        // A part with no materials leaves matID at the value passed in.
        if (randomPart.Materials.Length > 0)
        {
            matID = (byte) Randomizer.GetRandom(0, randomPart.Materials.Length);
            meshRenderer.material = randomPart.Materials[matID];
        }
            
        var sharedMesh = meshRenderer.sharedMesh;
        var blendshapesNum = sharedMesh.blendShapeCount;
        // Rolls one weight index per blend shape of the chosen mesh.
        for (var i = 0; i < blendshapesNum; i++)
        {
            var weightIDNum = (byte) Randomizer.GetRandom(0, _blendShapeWeights.Length);
            blendshapesID.Add(weightIDNum);
        }
        
        // The exclusions affect only groups randomised after this one.
        _ignoredParts.AddRange(randomPart.IncompatibleParts);
    }

    /// <summary>
    /// blendshapesID must hold at least as many entries as the mesh has blend shapes, each in 0–5,
    /// because entries are read from index 0 and used to index _blendShapeWeights.
    /// </summary>
    private void ApplyGroupPartIDs(GroupPartID groupPartID, byte meshID, byte matID, List<byte> blendshapesID)
    {
        var part = _partsGroups[GroupIndex(groupPartID)].Parts[meshID];
        part.Mesh.SetActive(true);
        
        var meshRenderer = part.Mesh.GetComponent<SkinnedMeshRenderer>();
        if (part.Materials.Length > 0)
        {
            meshRenderer.material = part.Materials[matID];
        }
        
        for (var i = 0; i < meshRenderer.sharedMesh.blendShapeCount; i++)
        {
            meshRenderer.SetBlendShapeWeight(i, _blendShapeWeights[blendshapesID[i]]);
        }
    }

    /// <summary>
    /// Returns the index of the first group with the given ID, or -1 when none matches.
    /// </summary>
    private int GroupIndex(GroupPartID groupPartID)
    {
        for (var i = 0; i < _partsGroups.Count; i++)
        {
            if (_partsGroups[i].GroupPartID == groupPartID)
            {
                return i;
            }
        }

        return -1;
    }

    private void RemoveUnusedParts()
    {
        // Checks only direct children, using activeSelf, so a parent's state is ignored.
        for (var i = _visualRoot.childCount - 1; i >= 0; i--)
        {
            var t = _visualRoot.GetChild(i);
            var go = t.gameObject;
            if (!go.activeSelf)
            {
                Destroy(go);
            }
        }
    }

    private SailorPart.SkinType _selectedSkin = SailorPart.SkinType.Any;

    /// <summary>
    /// Any on either side always matches; otherwise the skins must be equal. For example, Light
    /// against Dark gives false.
    /// </summary>
    private bool IsSkinCompatible(SailorPart part)
    {
        if (_selectedSkin == SailorPart.SkinType.Any || part.Skin == SailorPart.SkinType.Any)
        {
            return true;
        }

        return part.Skin == _selectedSkin;
    }
    
    [Serializable]
    public class SailorPartGroup
    {
        [SerializeField] private GroupPartID _groupPartID = GroupPartID.Head;
        public GroupPartID GroupPartID => _groupPartID;
        
        [SerializeField] private List<SailorPart> _parts = null;
        public List<SailorPart> Parts => _parts;
    }
    
    [Serializable]
    public class SailorPart
    {
        public GameObject Mesh;
        /// <summary>
        /// Meshes excluded from later picks once this part is chosen.
        /// </summary>
        public List<GameObject> IncompatibleParts;
        public Material[] Materials;
        public SkinType Skin;
        public enum SkinType
        {
            Any,
            Light,
            Dark
        }
    }

    
    public enum GroupPartID
    {
        Hair,
        Head,
        Torso,
        Legs
    }
}
