/*
 * A base for every captain skill. It holds the skill's parameters and two reactive flags,
 * available and received, and raises events when they turn on. The holder sets availability and
 * calls Receive; the derived skills read ReceivedState to decide their bonus values.
 */
using UniRx;

namespace CaptainSkills
{
    public abstract class CaptainSkill
    {
        #region Publics
        public CaptainSkillParams CaptainSkillParams { get; protected set; }

        /// <summary>
        /// Both flags start false. Receiving is one-way here, since nothing in this class sets
        /// ReceivedState back to false.
        /// </summary>
        public ReactiveProperty<bool> ReceivedState { get; private set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> AvailableState { get; private set; } = new ReactiveProperty<bool>();

        public event System.Action<CaptainSkill> OnSkillBecomeAvailable = (CaptainSkill a) => { };
        public event System.Action<CaptainSkill> OnSkillReceived = (CaptainSkill a) => { };

        public CaptainSkill(CaptainSkillParams captainSkillParams)
        {
            CaptainSkillParams = captainSkillParams;
        }

        /// <summary>
        /// The availability event fires on every call with true, even if the skill was already
        /// available; false only updates the flag.
        /// </summary>
        public void SetAvailabilityState(bool v)
        {
            AvailableState.Value = v;

            if (v)
            {
                OnSkillBecomeAvailable(this);
            }
        }

        /// <summary>
        /// The early return makes repeat calls no-ops, so OnSkillReceived fires once per instance.
        /// </summary>
        public void Receive()
        {
            if (ReceivedState.Value)
            {
                return;
            }

            ReceivedState.Value = true;
            CheckCompletion();
        }
        #endregion

        #region Privates
        private void CheckCompletion()
        {
            if (ReceivedState.Value)
            {
                OnSkillReceived(this);
            }
        }
        #endregion
    }
}
