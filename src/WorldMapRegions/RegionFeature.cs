/*
 * Asset that pairs a world map region feature's display name with its tooltip data and icon.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "WorldMap/Region feature")]
public class RegionFeature : SerializedScriptableObject
{
	public string DisplayName;
    public GUITooltipData TooltipData;

    public Sprite FeatureIcon;
	
}
