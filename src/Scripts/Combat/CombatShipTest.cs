/*
 * Simulates one ship of a two-ship duel on the XY plane in discrete steps, records each step's
 * position and heading, replays a recorded step onto the transform and draws the recorded path as
 * gizmos. Each step picks a behaviour from the distance to the enemy and derives a desired heading
 * from where the enemy is predicted to be. It then turns toward that heading within a per-step
 * limit and moves forward at a wind-dependent speed. The two ships read each other's
 * CurrentPosition and CurrentDirection, so StartSim or Init must set _enemy before stepping, and
 * the ship that steps second sees the other's already-updated state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.ProBuilder;

public class CombatShipTest : MonoBehaviour
{
    public enum Behaviour
    {
        Idle,
        Chase,
        Evade,
        Attack
    }
    
    public enum ControllerType
    {
        Player,
        AI
    }

    [SerializeField] private ControllerType _controller;
    /// <summary>
    /// Maps the angle between heading and wind to a multiplier of _maxSpeed.
    /// </summary>
    [SerializeField] private AnimationCurve _speedWindCurve;
    [SerializeField] private float _maxSpeed = 10f;
    [SerializeField] private float _turnSpeed = 10f;

    private Vector2 _windDirection;

    [SerializeField] private Color _gizmoColor;
    /// <summary>
    /// Recorded path: index 0 is the start state from StartSim, then one entry per SimulateStep;
    /// ShowFrame indexes these lists.
    /// </summary>
    public List<Vector3> _simPoints = new();
    public List<Vector3> _simDirections = new();
    
    public List<Behaviour> _behaviours = new();

    [SerializeField] private float _gizmoDotRadius = 0.5f;

    [SerializeField] private float _fireRange = 650f;

    public Behaviour CurrentBehaviour;
    
    public ControllerType Controller => _controller;
    public Vector3 CurrentPosition { get; private set; }
    public Vector3 CurrentDirection { get; private set; }

    private CombatShipTest _enemy;

    /// <summary>
    /// Number of steps ahead that PredictEnemyPosition extrapolates the enemy.
    /// </summary>
    [SerializeField] private int _predictionPrecision = 10;

    [SerializeField] private float _timePrecision = 1f;

    public float GetSpeedAtPoint(Vector2 direction, Vector2 windDirection)
    {
        var angle = direction.AngleBetweenVector2(windDirection);
        // Speed per step is the max speed scaled by the curve; a curve value of 0.5 with _maxSpeed
        // 10 gives 5 units per step.
        return _maxSpeed * _speedWindCurve.Evaluate(angle);
    }

    public void StartSim(Vector2 windDirection, CombatShipTest enemy)
    {
        _windDirection = windDirection;
        _enemy = enemy;
        CurrentPosition = transform.position;
        CurrentDirection = transform.up;
        CurrentBehaviour = Behaviour.Idle;
        // Unlike Init, this resets the recording so each list starts with the initial sample;
        // after N steps each list holds N + 1 entries.
        _simPoints = new(){CurrentPosition};
        _simDirections = new(){CurrentDirection};
        _behaviours = new() {CurrentBehaviour};
    }
    
    private Behaviour ChooseBehaviour(Vector3 myPosition, Vector3 myDirection, Vector3 enemyPosition, Vector3 enemyDirection)
    {
        // Only Chase or Attack come out of here, and at exactly _fireRange the ship attacks; ships
        // 700 apart with the default 650 give Chase.
        if (Vector3.Distance(myPosition, enemyPosition) > _fireRange)
        {
            return Behaviour.Chase;
        }

        return Behaviour.Attack;
    }

    public void Init(Vector2 windDirection, CombatShipTest enemy)
    {
        _windDirection = windDirection;
        _enemy = enemy;
        CurrentPosition = transform.position;
        CurrentDirection = transform.up;
        CurrentBehaviour = Behaviour.Idle;
    }

    private void CalculateStuff()
    {
        CurrentBehaviour = ChooseBehaviour(CurrentPosition, CurrentDirection, _enemy.CurrentPosition, _enemy.CurrentDirection);

        var desiredDirection = CalculateDesiredDirection();
        
        // _turnSpeed is in degrees per step, converted to radians; a max magnitude delta of 0
        // keeps the unit length from transform.up, so the next line moves exactly the speed's
        // distance.
        CurrentDirection = Vector3.RotateTowards(CurrentDirection, desiredDirection, _turnSpeed * Mathf.PI / 180, 0);

        CurrentPosition += CurrentDirection * GetSpeedAtPoint(CurrentDirection.GetXYVec2(), _windDirection);
    }

    public void SimulateStep()
    {
        CalculateStuff();
        _simPoints.Add(CurrentPosition);
        _simDirections.Add(CurrentDirection);
    }
    
    private Vector3 CalculateDesiredDirection()
    {
        switch (CurrentBehaviour)
        {
            case Behaviour.Chase:
                // Chase steers straight at the enemy's predicted position.
                return (PredictEnemyPosition() - CurrentPosition).normalized;
            case Behaviour.Attack:
                var predictedPosition = PredictEnemyPosition();
                var helico = (predictedPosition - CurrentPosition).normalized;
                // Attack takes the perpendicular, turning (x, y) into (-y, x), a 90 degree
                // counterclockwise turn on the XY plane with z dropped, so the ship circles the
                // predicted point instead of closing on it; (1, 0, 0) becomes (0, 1, 0).
                return new Vector3(-helico.y,helico.x,0);
        }

        // Idle and Evade keep the current heading.
        return CurrentDirection;
    }

    private Vector3 PredictEnemyPosition()
    {
        var enemyDirection = _enemy.CurrentDirection;
        // Straight-line extrapolation along the enemy's heading for _predictionPrecision steps,
        // with the speed taken from this ship's own curve and max speed; speed 5 and precision 10
        // put the point 50 units ahead.
        return _enemy.CurrentPosition + enemyDirection * GetSpeedAtPoint(enemyDirection, _windDirection)  * _predictionPrecision;
    }

    public void ShowFrame(int frame)
    {
        // frame must be below _simPoints.Count, which equals the manager's _simTime after a full
        // Simulate.
        transform.position = _simPoints[frame];
        transform.rotation = Quaternion.Euler(0,0,-_simDirections[frame].GetXYVec2().AngleBetweenVector2(Vector3.up));
    }
    
    private void OnDrawGizmos()
    {
        // Draws nothing until a recording exists; otherwise it draws a sphere for each sample and
        // a line between each consecutive pair.
        if (_simPoints == null || _simPoints.Count == 0) return;
        Gizmos.color = _gizmoColor;
        Gizmos.DrawSphere(_simPoints[0],_gizmoDotRadius);
        for (var i = 1; i < _simPoints.Count; i++)
        {
            Gizmos.DrawSphere(_simPoints[i], _gizmoDotRadius);
            Gizmos.DrawLine(_simPoints[i-1],_simPoints[i]);
        }
    }
}
