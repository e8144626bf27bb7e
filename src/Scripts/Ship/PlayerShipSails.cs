/*
 * Player version of ShipSails. It uses serialized default sail params and raises or lowers the
 * sails with two keys, but only in Sailing or Battle mode. It scales the headwind penalty by a
 * captain skill bonus and halves negative sail power when the static LessSailsPenaltyBonus is set.
 * It also adds a max-speed bonus from the predicted working mode. Update does nothing until Init
 * has run.
 */
using System;
using CaptainSkills;
using Combat.Naval;
using Game;
using static SaveSystem.SaveSystemHelpers;
using Ship.Sails;
using UniRx;
using UnityEngine;
using WorkingMode;

namespace Ship
{
    public class PlayerShipSails : ShipSails
    {
        [SerializeField] private KeyCode _sailsOnKey = KeyCode.W;
        [SerializeField] private KeyCode _sailsOffKey = KeyCode.S;

        protected static readonly int Tint = Shader.PropertyToID("_BaseColor");
        protected static readonly int IsActive = Shader.PropertyToID("_IsActive");
        protected static readonly int TimeAdd = Shader.PropertyToID("_TimeAdd");

        [SerializeField] private SailParams_Base[] _defaultPlayerShipSailsParams;

        [SerializeField] protected Color _badSailColor;

        private bool _isInitiated;

        public static event Action<bool> OnSailsEfficiencyToggled;
        /// <summary>
        /// Static, so setting it affects every PlayerShipSails at once.
        /// </summary>
        public static bool LessSailsPenaltyBonus {get; set;}

        private float _lessHeadwindPenaltyBonus;

        private ShipMotor _shipMotor;
        private WorkingModeOnShip _workingModeOnShip;
        
        public void Init(CaptainSkillsHolder captainSkillsHolder, ShipRefs shipRefs,
            SailParams_Base[] shipSailsParams, BoolID[] sailsState)
        {
            // The defaults are assigned before the base Init runs, and the shipSailsParams
            // argument is still passed on to it.
            _shipSailsParams = _defaultPlayerShipSailsParams;
            Init(shipRefs, shipSailsParams, sailsState);

            _shipMotor = _shipRefs.Get<ShipMotor>();

            // Uses the first captain skill of type Decrease_Headwind_Penalty; each ReceivedState
            // emission copies its current Bonus into the field.
            var lessHeadwindPenaltyBonus = captainSkillsHolder.CaptainSkills
                .Find(t => t is Decrease_Headwind_Penalty) as Decrease_Headwind_Penalty;
            lessHeadwindPenaltyBonus.ReceivedState.Subscribe(x => { _lessHeadwindPenaltyBonus = lessHeadwindPenaltyBonus.Bonus; }).AddTo(this);
            _workingModeOnShip = shipRefs.Get<WorkingModeOnShip>();
            // Reacts to the predicted working mode, not the current one.
            _workingModeOnShip.CurrentWorkingModePredict.Subscribe(OnWorkingModeChanged).AddTo(this);

            _isInitiated = true;
        }

        private void OnEnable()
        {
            GameTimeManager.OnGamePauseToggle += OnGamePaused;
        }

        private void OnDisable()
        {
            GameTimeManager.OnGamePauseToggle -= OnGamePaused;
        }

        private void Update()
        {
            if (!_isInitiated)
            {
                return;
            }

            if (MonoSingleton<GameMode>.Me.GameModeID != GameModeID.Sailing &&
                MonoSingleton<GameMode>.Me.GameModeID != GameModeID.Battle)
            {
                return;
            }

            // Both keys are checked in the same frame, so pressing both raises and then lowers the
            // state.
            if (Input.GetKeyDown(_sailsOnKey))
            {
                IncreaseSailsState();
            }

            if (Input.GetKeyDown(_sailsOffKey))
            {
                DecreaseSailsState();
            }
        }

        private void OnWorkingModeChanged(WorkingModeID workingModeID)
        {
            // ShipSpeed is read as a percentage: a value of 20 becomes a 0.2 bonus.
            MaxSpeedBonusFromWorkingMode = 0.01f * _workingModeOnShip.WorkingModesData.WorkingModes.Find(t => t.WorkingModeID == workingModeID).ShipSpeed;
            UpdateMaxShipSpeed();
        }

        /// <summary>
        /// Only negative power is halved: -0.6 becomes -0.3, and positive values pass through
        /// unchanged.
        /// </summary>
        protected override float GetSailForwardPower(Sail sail)
        {
            var result = base.GetSailForwardPower(sail);

            if (result < 0f && LessSailsPenaltyBonus)
            {
                return result * 0.5f;
            }

            return result;
        }

        protected override float CompensateNegativeSailFactor(float v)
        {
            // Scales the base result by the skill bonus, then clamps it to [-1, 0]. A base of -0.8
            // with bonus 0.5 gives -0.4; until the skill emits, the bonus is 0, so the result is
            // 0.
            return Mathf.Clamp(base.CompensateNegativeSailFactor(v) * _lessHeadwindPenaltyBonus, -1f, 0f);
        }

        private void OnGamePaused(bool v)
        {
        }
    }
}
