/*
 * Holds an object's condition, starting as Intact. Repair resets it to Intact, while InitState and
 * DamageToState set any state they are given; only Broken makes the object unusable.
 */
using UnityEngine;

namespace Interactables
{
    [System.Serializable]
    public class InteractableObjectState
    {
        #region Props

        [SerializeField] InteractableObjectStateType _currentState;

        public InteractableObjectStateType CurrentState => _currentState;

        #endregion

        public InteractableObjectState()
        {
            _currentState = InteractableObjectStateType.Intact;
        }

        public void InitState(InteractableObjectStateType state)
        {
            _currentState = state;
        }

        public void Repair()
        {
            _currentState = InteractableObjectStateType.Intact;
        }

        public void DamageToState(InteractableObjectStateType state)
        {
            _currentState = state;
        }

    }
}
