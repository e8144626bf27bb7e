/*
 * Serializable group of hit zones under one tag, listing the ammo types that can damage it.
 * ShipTargetsInfo filters and looks up groups by these two fields.
 */
using System;
using Interactables;

namespace Combat.Naval
{
    [Serializable]
    public class ShipTargetsGroup
    {
        #region Fields

        [UnityEngine.SerializeField] private ShipTargetTagsID _tag;
        [UnityEngine.SerializeField] private InteractableObjectID[] _targetableFrom;

        #endregion

        #region Properties

        public ShipTargetTagsID Tag => _tag;
        public InteractableObjectID[] TargetableFrom => _targetableFrom;

        #endregion
    }
}
