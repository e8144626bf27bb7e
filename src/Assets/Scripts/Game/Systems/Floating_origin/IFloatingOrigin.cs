/*
 * Declares a single-method contract through which a new Vector3 origin is passed to SetOrigin.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using UnityEngine.Rendering.HighDefinition;
using DistantLands.Cozy;
using DistantLands.Cozy.Data;
using Unity.Burst.CompilerServices;

namespace CYNOVIA
{
    public interface IFloatingOrigin
    {
        public void SetOrigin(Vector3 newOrigin);
    }
}
