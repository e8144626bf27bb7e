/*
 * Links two ship grids by ID and by reference and can carry a movement animation clip. On Awake
 * the wait time is set to the clip's length, or to 0 when no clip is assigned.
 */
using UnityEngine;

namespace EldaTro
{
    public class GridConnection : MonoBehaviour
    {
        [SerializeField] public GridID SourceID;
        [SerializeField] public GridID TargetID;

        public ShipGrid Source;
        public ShipGrid Target;
        public bool SpecialMovement;
        public float MoveAnimWaitTime;
        public AnimationClip AnimationClip;
        public Vector3 RotationOnClipEnd;

        public GridConnection relatedConnection;

        private void Awake()
        {
            MoveAnimWaitTime = AnimationClip ? AnimationClip.length : 0;
        }
    }
}
