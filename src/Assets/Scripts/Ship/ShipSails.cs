/*
 * Computes how much forward wind power a ship's sails produce and caps it by a maximum speed built
 * from sail, skill and working-mode bonuses, sail health and wind strength. Init builds the sails
 * from their parameters and hooks captain skill bonuses; SecondInit then links the riggers
 * workplace and applies the saved raised state, and that link must exist before any sail-state
 * change. Raising or lowering sails goes through the riggers workplace, which may refuse.
 * ShipMotor runs SimulateSails every LateUpdate and turns its forward power into the ship's target
 * speed.
 */
using System;
using UniRx;
using UnityEngine;
using Ship.Sails;
using Weather;
using Workplaces;
using Quests;
using static SaveSystem.SaveSystemHelpers;

namespace Ship
{
    public class ShipSails : MonoBehaviour
    {
        /// <summary>
        /// Inspector readouts rewritten on each simulation; nothing reads them back into the
        /// results.
        /// </summary>
        [SerializeField] protected float _debugForwardWindPowerInSails;

        [SerializeField] protected String[] _debugForwardWindPowerInSailsArray;
        [SerializeField] protected float[] _debugSailsAnglesToShipArray;

        protected SailParams_Base[] _shipSailsParams;

        public Sail[] Sails => _sails;
        public ReactiveProperty<float> MaxSpeedWindFactor { get; protected set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> MAXShipSpeedAbsoluteForTravel { get; private set; } = new ReactiveProperty<float>();
        public float ShipSpeedBonusFromManeuver { get; protected set; }
        public Riggers RiggersWorkplace { get; protected set; }
        public ReactiveProperty<bool> IsAnchorRaised { get; protected set; } = new ReactiveProperty<bool>();
        protected Sail[] _sails;

        protected Weather.WeatherManager _weather;
        protected ShipRefs _shipRefs;
        private ShipResources.ShipResourcesHolder _shipResourcesHolder;
        private Empire.EmpiresFury _empiresFury;

        public ReactiveProperty<SailsRaisedStateID> CurrentSailsRaisedStateID { get; private set; } = new ReactiveProperty<SailsRaisedStateID>();
        
        public float SailsHealthFactor { get; private set; } = 1;

        public float MAXShipSpeedAbsolute { get; private set; }
        public float MAXShipSpeedAbsoluteBeltetor { get; private set; }
        public float CurrentForwardWindPowerInSailsAbsolute { get; private set; }
        public float ForwardWindPowerInSailsNormalized { get; private set; }
        public float TurnWindPowerInSailsAbsolute { get; private set; }

        public float MaxSpeedBonusFromSkills { get; set; }
        public float MaxSpeedBonusFromSails { get; set; }
        public float MaxSpeedBonusFromWorkingMode { get; protected set; }

        public float ShipSpeedBonusToWorkerSkillsFromCaptainSkill { get; private set; }
        public float ShipSpeedBonusFromManeuverBetter { get; private set; }
        
        /// <summary>
        /// Forward power of the sail last processed in SimulateSail.
        /// </summary>
        protected float currentCheckSailForwardAbsolutePower;

        private bool _isInitialized = false;
        bool _goalCompleted_SetSails;

        /// <summary>
        /// A null params array keeps whatever _shipSailsParams already holds. Deployed states are
        /// applied by index, so sailsState must not be longer than the sail list; extra sails keep
        /// their default state. Both captain skills must be present in the holder.
        /// </summary>
        public void Init(ShipRefs shipRefs, SailParams_Base[] shipSailsParams, BoolID[] sailsState)
        {
            _shipRefs = shipRefs;
            _weather = FindObjectOfType<WeatherManager>();
            _shipResourcesHolder = _shipRefs.Get<ShipResources.ShipResourcesHolder>();

            if(shipSailsParams != null)
                _shipSailsParams = shipSailsParams;

            _sails = new Sail[_shipSailsParams.Length];
            
            for (int i = 0; i < _shipSailsParams.Length; i++)
            {
                _sails[i] = _shipSailsParams[i].CreateSail();
            }

            for (int i = 0; i < sailsState.Length; i++)
            {
                _sails[i].SetDeployedState(sailsState[i] == BoolID.True ? 1 : 0);
            }

            _debugForwardWindPowerInSailsArray = new string[_sails.Length];
            _debugSailsAnglesToShipArray = new float[_sails.Length];

            var captainSkills = FindObjectOfType<CaptainSkills.CaptainSkillsHolder>();
            var speedBoost = captainSkills.CaptainSkills.Find(t => t is CaptainSkills.Ship_Speed_Boost) as CaptainSkills.Ship_Speed_Boost;
            // Each skill update reruns the bonus sum, but only once SecondInit has set the riggers
            // workplace.
            speedBoost.ReceivedState.Subscribe(x =>
            {
                ShipSpeedBonusToWorkerSkillsFromCaptainSkill = speedBoost.BonusShipSpeed;
                if (RiggersWorkplace) UpdateSummarySkill(RiggersWorkplace.SummaryWorkersAttributes.Value);
            }).AddTo(this);

            var betterManeuverSkill = captainSkills.CaptainSkills.Find(t => t is CaptainSkills.BetterOrder_Maneuver) as CaptainSkills.BetterOrder_Maneuver;
            betterManeuverSkill.ReceivedState.Subscribe(x =>
            {
                ShipSpeedBonusFromManeuverBetter = betterManeuverSkill.BonusShipSpeed;
                if (RiggersWorkplace) UpdateSummarySkill(RiggersWorkplace.SummaryWorkersAttributes.Value);
            }).AddTo(this);

            _isInitialized = true;
        }

        /// <summary>
        /// Subscribing to the reactive property fires UpdateSummarySkill with the current value at
        /// once, so the max speed is computed before the saved state is applied.
        /// </summary>
        public void SecondInit(byte currentSailsRaisedStateID)
        {
            var workplaces = _shipRefs.Get<WorkplacesRegistry>();
            RiggersWorkplace = workplaces.GetWorkplaceByID(WorkplaceID.Riggers) as Riggers;
            RiggersWorkplace.SummaryWorkersAttributes.Subscribe(UpdateSummarySkill).AddTo(this);

            UpdateSailsState((SailsRaisedStateID)currentSailsRaisedStateID);
        }

        public void SubscribeSpeedBonusToManeuverOrder(Combat.Naval.CombatOrder order)
        {
            order.IsActive.Subscribe(x =>
            {
                // An active maneuver order gives 3 plus the better-maneuver bonus, e.g. 3 + 2 = 5,
                // and 0 when inactive.
                ShipSpeedBonusFromManeuver = x ? 3 + ShipSpeedBonusFromManeuverBetter : 0;
                if (RiggersWorkplace) UpdateSummarySkill(RiggersWorkplace.SummaryWorkersAttributes.Value);
            }).AddTo(this);
        }

        public void IncreaseSailsState()
        {
            // The tutorial quest step is advanced on each raise until it reports completion.
            if (!_goalCompleted_SetSails)
            {
                _goalCompleted_SetSails = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_SetSails);
            }
            
            // Clamped to 2, so raising from 2 yields 2 again and UpdateSailsState returns without
            // change.
            var stateToSet = (SailsRaisedStateID)(byte)Mathf.Clamp((byte)CurrentSailsRaisedStateID.Value + 1, 0, 2);
            UpdateSailsState(stateToSet);
        }

        public void DecreaseSailsState()
        {
            // Lowering from 0 gives -1, which is clamped to 0.
            var stateToSet = (SailsRaisedStateID)(byte)Mathf.Clamp((byte)CurrentSailsRaisedStateID.Value - 1, 0, 3);
            UpdateSailsState(stateToSet);
        }

        public void SetSailsHealthFactor(float v) => SailsHealthFactor = v;
        
        protected void UpdateSailsState(SailsRaisedStateID newState)
        {
            if (newState == CurrentSailsRaisedStateID.Value)
                return;
            
            // When the riggers workplace rejects the change, neither the anchor nor the state is
            // updated.
            if (!RiggersWorkplace.UpdateSailsRaisedState(newState))
            {
                return;
            }

            // Any state other than 0 counts as anchor raised.
            IsAnchorRaised.Value = (byte) newState == 0 ? false : true;

            CurrentSailsRaisedStateID.Value = newState;
        }

        public virtual void SimulateSails()
        {
            // Outside sailing and battle modes nothing is recomputed and the previous values stay.
            if (MonoSingleton<Game.GameMode>.Me.GameModeID != Game.GameModeID.Sailing && MonoSingleton<Game.GameMode>.Me.GameModeID != Game.GameModeID.Battle)
                return;
            
            // Max speed is refreshed first so the clamp below uses the current cap.
            UpdateMaxShipSpeed();

            CurrentForwardWindPowerInSailsAbsolute = 0;
            TurnWindPowerInSailsAbsolute = 0;
            
            for (int i = 0; i < _sails.Length; i++)
            {
                SimulateSail(i);
            }

            var v = CurrentForwardWindPowerInSailsAbsolute;
            // The raw sail sum is scaled by wind strength and the max wind factor, then clamped to
            // the cap; a negative raw sum raises the lower bound to 3. Sum 0.8, wind 10 and factor
            // 1.3 give power 10.4 under a cap of 13, normalized 0.8.
            CurrentForwardWindPowerInSailsAbsolute *= _weather.CurrentWind.Strength * MaxSpeedWindFactor.Value;

            CurrentForwardWindPowerInSailsAbsolute = Mathf.Clamp(CurrentForwardWindPowerInSailsAbsolute, v < 0 ? 3 : 0, MAXShipSpeedAbsolute);

            ForwardWindPowerInSailsNormalized = MAXShipSpeedAbsolute == 0 ? 0 : CurrentForwardWindPowerInSailsAbsolute / MAXShipSpeedAbsolute;
            // The base SimulateSail adds only forward power, and turn power is scaled by wind
            // strength alone, without the max wind factor.
            TurnWindPowerInSailsAbsolute *= _weather.CurrentWind.Strength;

            _debugForwardWindPowerInSails = CurrentForwardWindPowerInSailsAbsolute;
        }

        protected virtual void SimulateSail(int sailIndex)
        {
            // Each sail's forward speed factor times its wind angle factor is added to the running
            // total.
            currentCheckSailForwardAbsolutePower = GetSailForwardPower(_sails[sailIndex]);
            CurrentForwardWindPowerInSailsAbsolute += currentCheckSailForwardAbsolutePower;

            _debugForwardWindPowerInSailsArray[sailIndex] =
                currentCheckSailForwardAbsolutePower +
                " absolute " +
                (currentCheckSailForwardAbsolutePower / _sails[sailIndex].SailParamsBase.MaxForwardSpeedFactorOnDeployed) +
                " relative";

            _debugSailsAnglesToShipArray[sailIndex] = _sails[sailIndex].WindToSailEuler(_weather.CurrentWind.Vector, _shipRefs.EntityTransform);
        }

        protected virtual float GetSailForwardPower(Sail sail)
        {
            return sail.CurrentForwardSpeedFactor() * GetSailPowerFactor(sail);
        }

        protected float GetSailPowerFactor(Sail sail)
        {
            // Negative factors go through the overridable compensation before the final clamp to
            // [-1, 1]; the base compensation keeps them within [-1, 0].
            var delta = sail.GetSailPowerFactor(_weather.CurrentWind.Vector, _shipRefs.EntityTransform);
            
            if (delta < 0)
                delta = CompensateNegativeSailFactor(delta);

            return Mathf.Clamp(delta, -1, 1);
        }

        protected virtual float CompensateNegativeSailFactor(float v)
        {
            return Mathf.Clamp(v, -1, 0);
        }

        float _maxSpeedWindFactorBeltetor;

        /// <summary>
        /// Guarded so skill callbacks arriving before Init do nothing. Sails bonus 1.2 plus skills
        /// 0.1 gives 1.3, times health 0.5 is 0.65, and wind strength 10 gives a max of 6.5; the
        /// second cap uses the sails bonus alone, 1.2 × 0.5 × 10 = 6.
        /// </summary>
        public void UpdateMaxShipSpeed()
        {
            if (!_isInitialized)
                return;
            
            var windFactor = 0f;
            windFactor += MaxSpeedBonusFromSails;
            windFactor += MaxSpeedBonusFromSkills;
            windFactor += MaxSpeedBonusFromWorkingMode;
            windFactor *= SailsHealthFactor;
            
            MaxSpeedWindFactor.Value = windFactor;
            MAXShipSpeedAbsolute = _weather.CurrentWind.Strength * MaxSpeedWindFactor.Value;
            // The travel cap uses the travel wind instead of the current wind.
            MAXShipSpeedAbsoluteForTravel.Value = _weather.WindForTravel.Strength * MaxSpeedWindFactor.Value;
            
            _maxSpeedWindFactorBeltetor = MaxSpeedBonusFromSails;
            _maxSpeedWindFactorBeltetor *= SailsHealthFactor;
            
            MAXShipSpeedAbsoluteBeltetor = _weather.CurrentWind.Strength * _maxSpeedWindFactorBeltetor;
        }

        protected void UpdateSummarySkill(float v)
        {
            // Captain and maneuver bonuses are in percentage points: 5 + 5 gives 0.1, which is
            // added to the riggers' summary attributes.
            MaxSpeedBonusFromSkills = (ShipSpeedBonusFromManeuver + ShipSpeedBonusToWorkerSkillsFromCaptainSkill) * 0.01f + RiggersWorkplace.SummaryWorkersAttributes.Value;
            UpdateMaxShipSpeed();
        }
    }
}
