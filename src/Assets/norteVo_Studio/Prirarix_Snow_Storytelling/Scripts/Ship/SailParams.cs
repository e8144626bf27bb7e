/*
 * Sail settings assets: a power curve, a forward speed factor for a fully deployed sail and a
 * hidden turn factor. CreateSail makes the runtime sail by reflection and passes the asset itself
 * to the constructor. Most subclasses only add asset menu entries, while the mizzen one builds a
 * SailMizzen.
 */
using System;
using UnityEngine;

namespace Ship.Sails
{
    public abstract class SailParams_Base : ScriptableObject
    {
        [SerializeField]
        private AnimationCurve _curve;
        public AnimationCurve Curve => _curve;

        [SerializeField]
        protected float _maxForwardSpeedFactorOnDeployed;
        public float MaxForwardSpeedFactorOnDeployed => _maxForwardSpeedFactorOnDeployed;
        
        [SerializeField, HideInInspector]
        protected float _maxTurnSpeedFactorOnDeployed = 0;
        public float MaxTurnSpeedFactorOnDeployed => _maxTurnSpeedFactorOnDeployed;

        public virtual Sail CreateSail()
        {
            // Type.GetType with true throws if the name cannot be resolved, and the sail
            // constructor must accept this params type.
            return (Sail)Activator.CreateInstance(Type.GetType($"{typeof(Sail).Namespace}.{typeof(Sail).Name}", true), new object[] { this });
        }
    }

    [CreateAssetMenu(menuName = "Ship/Sails/Sprit")]
    public class SailParams_Bowsprit : SailParams_Base
    {
        
    }

    [CreateAssetMenu(menuName = "Ship/Sails/Fore low")]
    public class SailParams_ForeLow : SailParams_Base
    {

    }

    [CreateAssetMenu(menuName = "Ship/Sails/Fore top")]
    public class SailParams_ForeTop : SailParams_Base
    {
    }

    [CreateAssetMenu(menuName = "Ship/Sails/Main low")]
    public class SailParams_MainLow : SailParams_Base
    {
    }

    [CreateAssetMenu(menuName = "Ship/Sails/Main top")]
    public class SailParams_MainTop : SailParams_Base
    {
    }

    public class SailParams_Mizzen : SailParams_Base
    {
        public override Sail CreateSail()
        {
            // Same reflection path, but it builds a SailMizzen.
            return (Sail)Activator.CreateInstance(Type.GetType($"{typeof(SailMizzen).Namespace}.{typeof(SailMizzen).Name}", true), new object[] { this });
        }
    }
}
