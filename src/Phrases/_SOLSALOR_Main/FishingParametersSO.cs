/*
 * An asset type holding one animation curve, FishEquation, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="SO/FishingParameters")]
public class FishingParametersSO : ScriptableObject
{
    public AnimationCurve FishEquation;
}
