/*
 * Steers the player ship's rudder from two keys. Keys count only in Sailing or Battle mode, and
 * the rudder moves in scaled game time.
 */
using Game;
using UnityEngine;

namespace Ship
{
    public class PlayerRudder : Rudder
    {
        [SerializeField] private KeyCode _turnLeftKey = KeyCode.A;
        [SerializeField] private KeyCode _turnRightKey = KeyCode.D;

        private void Update()
        {
            // When rotation is blocked, Dir is zeroed but RudderValue stays where it is.
            if (!_canRotateRudder)
            {
                Dir = 0;
                return;
            }

            _input = 0;
            if (MonoSingleton<GameMode>.Me.GameModeID == GameModeID.Sailing ||
                MonoSingleton<GameMode>.Me.GameModeID == GameModeID.Battle)
            {
                if (Input.GetKey(_turnLeftKey))
                {
                    // Holding both keys cancels out to zero, and the rudder then returns toward
                    // its default.
                    _input -= 1;
                }

                if (Input.GetKey(_turnRightKey))
                {
                    _input += 1;
                }
            }

            Dir = _input;

            // Game delta time is zero while paused and scaled by game speed, so the rudder freezes
            // or speeds up with it.
            float deltaTime = MonoSingleton<GameTimeManager>.Me.DeltaTime;
            if (_input != 0)
            {
                // The bonus is a percentage: a bonus of 50 makes the rotate speed 1.5 times the
                // base.
                float rotateSpeed = _rotateSpeed * (1f + _bonusRotateSpeed * 0.01f);
                RudderValue = Mathf.MoveTowards(RudderValue, _input, rotateSpeed * deltaTime);
            }
            else
            {
                RudderValue = Mathf.MoveTowards(RudderValue, _defaultAngle, _maxTurnBackSpeed * deltaTime);
            }
        }
    }
}
