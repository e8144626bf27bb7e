/*
 * Extends ShipStats for the player's ship by tying the captain's hull bonus skill to the hull stat
 * and by ending the game when the hull falls to zero. Init has to run before SecondInit, which
 * subscribes to the hull stat that the base Init creates. The sinking subscription lives in a list
 * that is disposed on disable and right after sinking, so it stops calling back.
 */
using System;
using System.Collections.Generic;
using CaptainSkills;
using Combat.Naval;
using Empire;
using Sailors;
using SaveSystem;
using Ship;
using UniRx;
using Workplaces;

namespace Stats
{
    public class PlayerShipStats : ShipStats
    {
        private WorkplacesRegistry _workplacesRegistry;

        private float _hpChangeFromFatiguePenalty;

        private List<IDisposable> _disposables = new List<IDisposable>();

        private float _crewHealthBonusFromFood;

        public void SetCrewFatiguePenaltyFromFatigueState(float v)
        {
            _hpChangeFromFatiguePenalty = v;
        }

        private void OnDisable()
        {
            Dispose();
        }

        public void Init(EntityRefs shipRefs, ShipData shipData, CaptainSkillsHolder captainSkillsHolder)
        {
            Init(shipRefs, shipData);

            _workplacesRegistry = shipRefs.Get<WorkplacesRegistry>();
            _workersRegistry = shipRefs.Get<WorkersRegistry>();

            // The holder must contain a Hull_Bonus skill; Find and the cast both give null
            // otherwise.
            var hullBonus = captainSkillsHolder.CaptainSkills.Find(t => t is Hull_Bonus) as Hull_Bonus;

            // Subscribers run in order, so the hull max is raised before the second one adds the
            // bonus, and the clamp in ModifyValue keeps all of it.
            hullBonus.ReceivedState.Subscribe(x => { _shipHull.SetBonusMaxValue(hullBonus.Bonus); }).AddTo(this);
            hullBonus.ReceivedState.Subscribe(x =>
            {
                _shipHull.ModifyValue(
                    x ? hullBonus.Bonus : 0);
            }).AddTo(this);
        }

        public override void SecondInit()
        {
            GetStat(StatID.ShipHull).ValueFLOAT.Subscribe(x =>
            {
                if (x <= 0)
                {
                    SinkShip();
                }
            }).AddTo(_disposables);
        }

        public void ModifyStatValueByTask(Stat_Base stat, float value)
        {
            // A zero change returns early, so no forced notifications or critical checks fire.
            if (value == 0)
            {
                return;
            }

            ModifyStat(stat, value);
        }

        private void ModifyStat(Stat_Base statBase, float value)
        {
            statBase.ModifyValue(value);
        }

        public void SinkShip()
        {
            GUIHub.Me.ShowGameOver(GameOverReason.Hull);
            Dispose();
        }

        public void LowerShoalsDamage()
        {
            _shoalsDamage /= 2;
        }

        private void Dispose()
        {
            _disposables.ForEach(t => t.Dispose());
            _disposables.Clear();
        }
    }
}
