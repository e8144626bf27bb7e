/*
 * An asset holding the sailor animation clips: walking, standing, stairs, bench sitting, carrying
 * items, taking and putting items, sleeping and steering the wheel. Other code reads it through a
 * shared holder.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SO/SailorAnimations")]
public class SailorAnimationsHolderSO : ScriptableObject
{
    public AnimationClip Walk;
    public AnimationClip Stand;
    public AnimationClip MoveUpStairs;
    public AnimationClip MoveDownStairs;
    
    public AnimationClip SitOnBenchWithPlate;
    public AnimationClip StandFromBenchWithPlate;
    
    public AnimationClip CarryBox;
    public AnimationClip CarryBarrel;
    public AnimationClip CarryFish;
    public AnimationClip CarrySalt;
    public AnimationClip CarryFishNet;
    public AnimationClip CarryPlate;
    public AnimationClip CarryLog;

    public AnimationClip TakeBarrel;
    public AnimationClip PutBarrel;
    public AnimationClip TakeLog;
    /// <summary>
    /// Take and put clips are named by reach height (down, middle or up) and by whether one or two
    /// hands are used.
    /// </summary>
    public AnimationClip TakeFromDownSingleHand;
    public AnimationClip TakeFromDownTwoHands;
    public AnimationClip TakeFromMiddleSingleHand;
    public AnimationClip TakeFromUpTwoHands;
    public AnimationClip PutInDownSingleHand;
    public AnimationClip PutInDownTwoHands;
    public AnimationClip PutInMiddleSingleHand;
    public AnimationClip PutInUpTwoHands;
    
    public AnimationClip Sleep;

    public AnimationClip SteerWheelRight;
    public AnimationClip SteerWheelLeft;
    public AnimationClip SteerWheelIdle;
}
