/*
 * Editor helpers for LOD groups. They wrap matching child renderers in new single-level LOD
 * groups, and set the first level's transition height either from each group's size or from a
 * fixed value. They also fill an empty first renderer slot from the first child and log LOD levels
 * without renderers. Matching tests whether a child's name contains NameMaskForWrap.
 */
using System;
using System.Linq;
using UnityEngine;

public class LodGroupTOOL : MonoBehaviour
{
    public string NameMaskForWrap = "Palm";
    public float CullingDistance = 0.15f;
    
    public void UpdateScreenSizeBasedOnObjectSize()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i);
            if (child.name.Contains(NameMaskForWrap))
            {
                var lod = child.GetComponent<LODGroup>();
                var lods = lod.GetLODs();
                // size / 10 / 100 equals size / 1000, so a group of size 20 gets a first-level
                // transition height of 0.02.
                lods[0].screenRelativeTransitionHeight = lod.size / 10 / 100f;
                lod.SetLODs(lods);
            }
        }

        // The component removes itself after this pass.
        RemoveComponent();
    }

    public void RemoveComponent()
    {
        // DestroyImmediate removes only this component, not its GameObject.
        DestroyImmediate(this);
    }

    public void SetCullingDistance()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i);
            if (child.name.Contains(NameMaskForWrap))
            {
                var lod = child.GetComponent<LODGroup>();
                var lods = lod.GetLODs();
                lods[0].screenRelativeTransitionHeight = CullingDistance;
                lod.SetLODs(lods);
            }
        }
    }

    public void CheckLodGroupWithNullRenderer()
    {
        // Searches every loaded LODGroup in the scene, not only children of this object.
        var lodGroups = FindObjectsOfType<LODGroup>();
        foreach (var lodGroup in lodGroups)
        {
            var lods = lodGroup.GetLODs();
            foreach (var lod in lods)
            {
                // Logs one line for each LOD level whose renderer list is empty or starts with
                // null.
                if(lod.renderers.Length == 0 || lod.renderers[0] == null)
                    Debug.Log($"Empty renderer in lod group {lodGroup.name}");
            }
        }
    }

    public void WrapChildRenderersToLODGroup()
    {
        var id = 0;
        // Backward iteration matters here: each moved child leaves index i and its wrapper is
        // added at the end, so lower indices stay valid and wrappers are not revisited.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i);
            var r = child.GetComponent<Renderer>();
            if (child.name.Contains(NameMaskForWrap) && r != null)
            {
                // Wrappers are named from the mask and a running counter, such as LODPalm0 and
                // LODPalm1 with the default mask.
                var newGameObject = new GameObject($"LOD{NameMaskForWrap}{id++}");
                newGameObject.transform.SetParent(transform);
                child.SetParent(newGameObject.transform);
                var lod = newGameObject.AddComponent<LODGroup>();

                // A single level holding the child's renderer, with a transition height of 0.05.
                var lods = new LOD[] {
                    new LOD ( 0.05f, new Renderer[] { r })
                };
                lod.SetLODs(lods);
                lod.RecalculateBounds();
            }
        }
    }

    public void AssignFirstChildRenderer()
    {
        var lodGroups = GetComponentsInChildren<LODGroup>();
        foreach (var lodGroup in lodGroups)
        {
            // Groups with no children are skipped because there is no renderer to take.
            if (lodGroup.transform.childCount == 0) continue;
            var child = lodGroup.transform.GetChild(0);
            var lods = lodGroup.GetLODs();
            // Only an empty first slot of the first level is filled, using the first child's
            // renderer.
            if (lods[0].renderers[0] == null)
            {
                lods[0].renderers = new Renderer[] {child.GetComponent<Renderer>()};
                lodGroup.SetLODs(lods);
                lodGroup.RecalculateBounds();
            }
        }
    }
}
