/*
 * A singleton that gives other code one shared sailor animations asset.
 */
using UnityEngine;

public class SailorsAnimationsHolder : MonoSingleton<SailorsAnimationsHolder>
{
    public SailorAnimationsHolderSO Animations;
}
