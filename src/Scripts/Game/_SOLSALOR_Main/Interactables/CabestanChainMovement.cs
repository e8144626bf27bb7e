/*
 * Animates the chain pieces of a capstan, moving one step each time MoveChain is called with a
 * direction. A visible chain scrolls every piece along local z and wraps any piece that passes one
 * end to the other, giving an endless loop. A hidden chain instead slides pieces between their
 * starting points and points offset by _chainLerpZ, switching renderers off or on as the chain is
 * drawn in or paid out. Start records the positions both modes rely on, so it needs at least one
 * piece.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class CabestanChainMovement : MonoBehaviour
{
    /// <summary>
    /// Chooses the mode used by MoveChain and ResetHiddenChainPos.
    /// </summary>
    [SerializeField] private bool _hidden;
    [SerializeField] private float _chainLerpZ;
    [SerializeField] private float _chainPieceLength;
    [SerializeField] private MeshRenderer[] _chainPieces;
    private List<Transform> _chainPiecesTransforms = new List<Transform>();
    private List<Vector3> _chainPiecesLerpPoints = new List<Vector3>();
    private List<Vector3> _chainPiecesInitialPoints = new List<Vector3>();
    [SerializeField] private float _movemenSpeed;

    private Vector3 _initialLocalPos;
    private Vector3 _endLocalPos;

    private float _lerpPercent;
    private int _oldHiddenPieceIndex;
    private int _hiddenPieceIndex;
    private int _shownChainIndex;

    private Vector3 _positionCorrection;
    /// <summary>
    /// Hidden-mode progress pair, each clamped to 0..1 and summing to 1; up at 1 means fully risen,
    /// which is the starting state.
    /// </summary>
    private float _storedProgressUp = 1;
    private float _storedProgressDown;

    private void Start()
    {
        for (int i = 0; i < _chainPieces.Length; i++)
        {
            var c = _chainPieces[i];

            _chainPiecesTransforms.Add(c.transform);
            _chainPiecesInitialPoints.Add(c.transform.localPosition);
            _chainPiecesLerpPoints.Add(c.transform.localPosition + Vector3.forward * _chainLerpZ);
        }

        // The starting z values of the first and last pieces mark the ends of the endless loop.
        _initialLocalPos = _chainPiecesTransforms[0].localPosition;
        _endLocalPos = _chainPiecesTransforms[^1].localPosition;
    }

    public void MoveChain(bool up)
    {
        if (_hidden)
        {
            MoveHiddenChain(up);
        }
        else
        {
            MoveChainEndlessly(up);
        }
    }

    private void MoveChainEndlessly(bool up)
    {
        // For example, with the first piece at z 0 and the last at z 2, moving up, a piece
        // stepping from 0.05 to −0.05 passes the first end and is placed at 2 + (−0.05) = 1.95.
        int direction = (up) ? -1 : 1;
        Vector3 upperLocalPos = up ? _initialLocalPos : _endLocalPos;
        Vector3 lowerLocalPos = up ? _endLocalPos : _initialLocalPos;

        foreach (var ct in _chainPiecesTransforms)
        {
            // x and y are reset to 0 on every step, so the pieces must sit on the local z axis.
            ct.localPosition = new Vector3(0, 0,
                ct.localPosition.z + (direction * _movemenSpeed * MonoSingleton<GameTimeManager>.Me.DeltaTime));
            if ((ct.localPosition.z > upperLocalPos.z && !up) || (ct.localPosition.z < upperLocalPos.z && up))
            {
                _positionCorrection = ct.localPosition - upperLocalPos;
                ct.localPosition = lowerLocalPos + _positionCorrection;
            }
        }
    }

    public void ResetHiddenChainPos(bool risen)
    {
        if (!_hidden)
        {
            return;
        }

        // Snaps the hidden chain to one end state and sets the progress pair to match, so the next
        // MoveHiddenChain continues from there.
        if (risen)
        {
            for (int i = 0; i < _chainPieces.Length; i++)
            {
                var c = _chainPieces[i];
                _chainPiecesTransforms[i].localPosition = _chainPiecesInitialPoints[i];
                c.enabled = false;
                _storedProgressDown = 0;
                _storedProgressUp = 1;
            }
        }
        else
        {
            for (int i = 0; i < _chainPieces.Length; i++)
            {
                var c = _chainPieces[i];
                _chainPiecesTransforms[i].localPosition = _chainPiecesLerpPoints[i];

                c.enabled = true;
                _storedProgressDown = 1;
                _storedProgressUp = 0;
            }
        }
    }

    private void MoveHiddenChain(bool up)
    {
        if (up)
        {
            _storedProgressUp += MonoSingleton<GameTimeManager>.Me.DeltaTime * _movemenSpeed;
            _storedProgressDown -= MonoSingleton<GameTimeManager>.Me.DeltaTime * _movemenSpeed;
        }
        else
        {
            _storedProgressDown += MonoSingleton<GameTimeManager>.Me.DeltaTime * _movemenSpeed;
            _storedProgressUp -= MonoSingleton<GameTimeManager>.Me.DeltaTime * _movemenSpeed;
        }

        _storedProgressDown = Mathf.Clamp(_storedProgressDown, 0, 1);
        _storedProgressUp = Mathf.Clamp(_storedProgressUp, 0, 1);

        if (up)
        {
            // Hides pieces from the start of the array, floor(progress × _chainLerpZ /
            // _chainPieceLength) of them. For example, lerp 2, length 0.5 and progress 0.6 give
            // 2.4, which hides pieces 0 and 1. That ratio must not exceed the piece count.
            for (int i = 0; i <= (int)(_storedProgressUp * _chainLerpZ / _chainPieceLength) - 1; i++)
            {
                if (_chainPieces[i].enabled)
                    _chainPieces[i].enabled = false;
            }

            // The floor above can leave the last piece visible, so full progress turns it off
            // explicitly.
            if (_storedProgressUp == 1)
            {
                _chainPieces[^1].enabled = false;
            }
        }
        else
        {
            // Shows pieces from the end. With 6 pieces and the same numbers, the loop starts at 5
            // − 2 = 3 and enables pieces 3 to 5; negative start indices are skipped below.
            for (int i = _chainPieces.Length - 1 -
                         Mathf.FloorToInt(_storedProgressDown * _chainLerpZ / _chainPieceLength);
                 i < _chainPieces.Length;
                 i++)
            {
                if (i < 0)
                    continue;
                if (!_chainPieces[i].enabled)
                    _chainPieces[i].enabled = true;
            }
        }

        for (int i = 0; i < _chainPiecesTransforms.Count; ++i)
        {
            Transform ct = _chainPiecesTransforms[i];

            // Both branches lerp by the falling progress value and give the same position while
            // the pair sums to 1.
            if (up)
            {
                ct.localPosition =
                    Vector3.Lerp(_chainPiecesInitialPoints[i], _chainPiecesLerpPoints[i], _storedProgressDown);    
            }
            else
            {
                ct.localPosition =
                    Vector3.Lerp(_chainPiecesLerpPoints[i], _chainPiecesInitialPoints[i], _storedProgressUp);
            }
            
            
        }
    }

    private void UpdateChainsPos()
    {
    }
}
