/*
 * Keeps a fixed-length queue of upcoming winds and rotates it as game time passes. Init fills the
 * queue, moves the head into CurrentWind and subscribes to GameTimeManager minutes. Each tick
 * counts down the current wind's duration, and at zero SwitchWind takes the head, turns it from
 * the old direction and enqueues a fresh random wind, so the queue length stays constant.
 * WindForTravel is a separate fixed wind built once in Init.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG;
using DG.Tweening;
using AlvaNex;
using UnityEngine;

namespace Weather
{
    public class WeatherManager : MonoBehaviour
    {
        [SerializeField]
        private Queue<WindItem> _windQueue = new Queue<WindItem>();

        [SerializeField, Min(1)]
        private int _queueLength = 3;

        [SerializeField]
        private int _nextWindHours_min;

        [SerializeField]
        private int _nextWindHours_average;

        [SerializeField]
        private int _nextWindHours_maxFactor = 2;

        [SerializeField]
        private float GlobalWindStrengthModifier = 3f;

        //wind direction
        [SerializeField]
        private int[] _windDirections;

        //strength values (they are multiplied by the global strength modifier)
        private float[] _windStrength = new float[] {0, 5, 10, 11, 12, 13, 14, 15};

        //probabilities chart of winds strength
        private int[] _windStrengthChances = new int[]{0, 0, 15, 15, 15, 15, 20, 20};


        public Wind CurrentWind { get; private set; }
        public Wind WindForTravel { get; private set; }
        public int CurrentWindDuration { get; private set; }

        
        
        
        public void Init()
        {
            for (int i = 0; i < _queueLength; i++)
            {
                // Only the first generated wind gets the fixed 90° start direction.
                WindItem windItem = GetNewWind(i == 0);
                _windQueue.Enqueue(windItem);
            }
            SwitchWind();
            WindForTravel = new Wind(GlobalWindStrengthModifier * _windStrength[2], Vector3.forward,0);
            GameTimeManager.OnMinutesPassed += OnMinutesPassed;    
        }

        private void OnDestroy()
        {
            GameTimeManager.OnMinutesPassed -= OnMinutesPassed;
        }

        private void OnMinutesPassed(int minutesPassed)
        {
            this.CurrentWindDuration -= minutesPassed;
            // One tick switches at most once, and leftover minutes are not taken off the new
            // wind's duration.
            if (this.CurrentWindDuration <= 0)
            {
                this.SwitchWind();
            }
        }
        
        
        
        private void SwitchWind()
        {
            // On the first switch there is no current wind, so the turn starts from
            // Vector3.forward.
            Vector3 currentWindDirection = this.CurrentWind == null ? Vector3.forward : this.CurrentWind.Vector;
            WindItem nextWind = this._windQueue.Dequeue();
            Vector3 nextWindDirection = nextWind.Wind.Vector;
            // The new wind starts at the old direction so that the tween below turns it over 5
            // seconds toward its own generated direction, refreshing Angle on each update.
            nextWind.Wind.Vector = currentWindDirection;
            nextWind.Wind.UpdateAngle();
            
            //create a pseudo current and next angle and pass it to animation value
            //then tween the current birection between
            DOTween.To(() => currentWindDirection, x => nextWind.Wind.Vector = x, nextWindDirection, 5f).OnUpdate(nextWind.Wind.UpdateAngle);
            
            //update current wind
            this.CurrentWind = nextWind.Wind;
            this.CurrentWindDuration = nextWind.DurationMinutes;
            
            //get new wind
            WindItem futureWind = this.GetNewWind();
            this._windQueue.Enqueue(futureWind);
        }


        public WindItem GetNextWindData()
        {
            // Peeks at the head without removing it; this is the wind SwitchWind will use next,
            // and the queue is non-empty once Init has run.
            return this._windQueue.First();
        }
        
        private WindItem GetNewWind(bool startWind = false)
        {
            WindItem nextWindData = new WindItem();

            int nextWindHours = this._nextWindHours_min * 60;
            int windDirectionsCount = this._windDirections.Length;
            int nextwindDirectionIndex = Randomizer.GetRandom(0, windDirectionsCount);
            float nextWindDirection = startWind ? 90 : this._windDirections[nextwindDirectionIndex];
            

            //calculate of power of strenght wind
            int strenghtModifierIndex = 0;
            // The strength index comes from the cumulative chance table. A roll of 37 passes sums
            // 0, 0, 15, 30, 45 and stops at index 4, giving 12 times the global modifier, or 36
            // with the default 3. Indices 0 and 1 carry no chance, and if no sum exceeds the roll
            // the index stays 0.
            int windStrenghtChanceTreshold = Randomizer.GetRandom(0, 100);
            
            int minRandom = 0;
            for (int i = 0; i < this._windStrengthChances.Length; i++)
            {
                minRandom += this._windStrengthChances[i];
                if (minRandom > windStrenghtChanceTreshold)
                {
                    strenghtModifierIndex = i;
                    break;
                }
            }

            // The angle in degrees turns Vector3.forward about the Y axis, so 90 gives
            // Vector3.right.
            nextWindData.Wind = new Wind(
                GlobalWindStrengthModifier * this._windStrength[strenghtModifierIndex],
                Quaternion.AngleAxis(nextWindDirection, Vector3.up) * Vector3.forward,
                nextWindDirection);
            // This is the fallback duration in minutes when no roll below succeeds: with min 2,
            // average 4 and factor 2, (2 + 4) * 2 * 60 = 720.
            nextWindData.DurationMinutes = (this._nextWindHours_min + this._nextWindHours_average) * this._nextWindHours_maxFactor * 60;

            float currentMTTH = (this._nextWindHours_min + this._nextWindHours_average);
            // Steps minute by minute from min hours (120 in that example) up to that cap, calling
            // RollMTTH with a mean of (min + average) hours in minutes; the first success becomes
            // the duration.
            for (; (nextWindHours) < currentMTTH * this._nextWindHours_maxFactor * 60; nextWindHours++)
            {
                if (RandomizerExtensions.RollMTTH(currentMTTH * 60, Randomizer.GetRandom))
                {
                    nextWindData.DurationMinutes = nextWindHours;
                    break;
                }
            }
            
            return nextWindData;
        }
        
    }
}
