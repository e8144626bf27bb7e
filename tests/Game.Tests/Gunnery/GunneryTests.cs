/*
 * Checks the cannon aiming math against a plain step-by-step flight. The first test solves an arc
 * to a still target, passes the flight time to the target predictor with zero target velocity,
 * solves again for the predicted point, and then integrates the low arc to see that it lands
 * within half a unit of the target. The second test expects a far target to give no solution and a
 * zero arc.
 */
using ShipShooting;
using ShipShooting.Math;
using UnityEngine;
using Xunit;

namespace Game.Tests.Gunnery
{
    public class GunneryTests
    {
        [Fact]
        public void ACannonShotSolvedForAStillTargetLandsOnIt()
        {
            var cannonsParams = ScriptableObject.CreateInstance<ShipCannonsParams>();
            var shootPoint = new Vector3(0f, 4f, 0f);
            var target = new Vector3(220f, 1f, 260f);
            // The solver takes gravity negated, while the integration below applies it exactly as
            // Physics reports it.
            float gravity = Physics.gravity.y;

            CannonsShootMath.SolveBallisticArc(shootPoint, cannonsParams.ShootForce, target, -gravity,
                out Vector3 lowArc, out Vector3 highArc, out float timeOfFlight);
            // With a zero target velocity, the predicted point should come out at the target
            // itself, so the second solve aims at the same spot.
            Vector3 chosenPoint = CannonsShootMath.ApproximateTargetPositionBallisticSimple(shootPoint,
                cannonsParams.ShootForce, timeOfFlight, target, Vector3.zero);
            int solutions = CannonsShootMath.SolveBallisticArc(shootPoint, cannonsParams.ShootForce, chosenPoint, -gravity,
                out lowArc, out highArc, out timeOfFlight);

            Vector3 position = shootPoint;
            Vector3 velocity = lowArc;
            const int steps = 20000;
            // Velocity is updated before position in each step; 20000 small steps over the flight
            // time keep the integration error well under the half-unit tolerance.
            float deltaTime = timeOfFlight / steps;
            for (int i = 0; i < steps; i++)
            {
                velocity.y += gravity * deltaTime;
                position += velocity * deltaTime;
            }

            Assert.Equal(2, solutions);
            // The low arc's launch speed must equal the configured shoot force to two decimals.
            Assert.Equal(cannonsParams.ShootForce, lowArc.magnitude, 2);
            Assert.True(Vector3.Distance(position, target) < 0.5f, $"The shot landed at {position}, the target is at {target}");
        }

        [Fact]
        public void ATargetOutOfRangeHasNoSolution()
        {
            var cannonsParams = ScriptableObject.CreateInstance<ShipCannonsParams>();
            var shootPoint = new Vector3(0f, 4f, 0f);
            var target = new Vector3(1500f, 1f, 0f);

            int solutions = CannonsShootMath.SolveBallisticArc(shootPoint, cannonsParams.ShootForce, target,
                -Physics.gravity.y, out Vector3 lowArc, out Vector3 highArc, out float timeOfFlight);

            Assert.Equal(0, solutions);
            // When there is no solution, the low arc is left as the zero vector.
            Assert.Equal(Vector3.zero, lowArc);
        }
    }
}
