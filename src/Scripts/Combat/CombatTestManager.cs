/*
 * Pits two CombatShipTest instances against each other. It runs the whole simulation up front,
 * then shows recorded frames by stepping, scrubbing or a timed playback coroutine. Each ship is
 * the other's enemy, and every view reads the same _currentFrame.
 */
using UnityEngine;
using UnityEngine.ProBuilder;
using System.Collections;

public class CombatTestManager : MonoBehaviour
{
    [SerializeField] private CombatShipTest _agent;
    [SerializeField] private CombatShipTest _target;
   
    [SerializeField] private int _simTime = 100;

    [SerializeField] private int _simStepPlaySize = 10;
    
    [SerializeField] private Vector2 _windDirection;

    [SerializeField] private int _currentFrame;
    
    private void Simulate()
    {
        _agent.StartSim(_windDirection , _target);
        _target.StartSim(_windDirection , _agent);
        _currentFrame = 0;
        // StartSim already records frame 0, so _simTime - 1 steps yield exactly _simTime samples;
        // 100 gives 99 steps and frames 0 to 99. The agent steps before the target, so the target
        // reacts to the agent's new state each step.
        for (var i = 0; i < _simTime-1; i++)
        {
            _agent.SimulateStep();
            _target.SimulateStep();
        }
    }

    private void Awake()
    {
        _agent.Init(_windDirection , _target);
        _target.Init(_windDirection , _agent);
    }
    
    private void Reset()
    {
        _currentFrame = 0;
        ShowFrame();
    }
    
    private void Play()
    {
        StartCoroutine(PlayCoroutine());
    }
    
    private void Stop()
    {
        // Stops every coroutine on this component and leaves the current frame displayed.
        StopAllCoroutines();
    }

    private IEnumerator PlayCoroutine()
    {
        _currentFrame = 0;
        // Advances one frame every _simStepPlaySize rendered frames, and the first advance happens
        // at i = 0, so playback starts at frame 1; with 100 and 10 it runs 1000 frames and the
        // clamp holds the last frame at 99.
        for (var i = 0; i < _simTime * _simStepPlaySize; i++)
        {
            if (i % _simStepPlaySize == 0)
            {
                _currentFrame = System.Math.Clamp(_currentFrame + 1, 0, _simTime - 1);
                ShowFrame();
            }
            
            yield return null;
        }
    }

    private void ShowFrame()
    {
        _agent.ShowFrame(_currentFrame);
        _target.ShowFrame(_currentFrame);
    }
    
    private void Previous()
    {
        // Clamping keeps the index within the recorded range 0 to _simTime - 1.
        _currentFrame = System.Math.Clamp(_currentFrame - 1, 0, _simTime - 1);
        ShowFrame();
    }
    
    private void Next()
    {
        _currentFrame = System.Math.Clamp(_currentFrame + 1, 0, _simTime - 1);
        ShowFrame();
    }
    
    
}
