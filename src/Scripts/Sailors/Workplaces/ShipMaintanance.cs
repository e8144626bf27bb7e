/*
 * Animates the anchor capstan and chains from progress values pushed by the riggers' tween, and
 * records whether the anchor is raised. Init reads the raised state from the player ship's sails
 * before base Init, then snaps the capstan to the matching end pose. OnAnchorProgressUpdated maps
 * progress to a capstan rotation, moves the chains, and commits the new anchor state once progress
 * reaches 1.
 */
using System;
using Interactables;
using Quests;
using Ship;
using Tasks;
using UnityEngine;

namespace Workplaces
{
  public class ShipMaintanance : Workplace
  {
    public static event Action<bool> OnAnchorButtonToggled = _ => { };
    [SerializeField] private AnchorObject[] _anchorObjects;
    [SerializeField] private MopTheDeckPoint[] _mopTheDeckPoints;
    [SerializeField] private RepairHull[] _repairHullPoints;
    [SerializeField] private Singing[] _singingPoints;
    [SerializeField] private Transform _rotatableRoot;
    /// <summary>
    /// x is the capstan's Y angle with the anchor fully dropped and y its angle fully raised.
    /// </summary>
    [SerializeField] private Vector2 yAngleDropRaise;
    [SerializeField] private CabestanChainMovement[] _chains;

    public bool AnchorIsRaised { get; private set; }

    private float _anchorProgress;
    private bool _goalCompleted_RaiseAnchor = false;
    private bool _goalCompleted_RepairHull = false;
    
    public override void Init()
    {
      AnchorIsRaised = FindObjectOfType<PlayerShipRefs>().Get<PlayerShipSails>().IsAnchorRaised.Value;
      base.Init();
      OnAnchorProgressUpdated(1f, AnchorIsRaised);
    }

    public void  OnAnchorProgressUpdated(float v, bool raise)
    {
      // Lowering inverts the progress; for example, v = 0.25 while lowering gives 0.75, which sits
      // three quarters of the way from the dropped angle toward the raised one.
      _anchorProgress = raise ? v : 1 - v;
      _rotatableRoot.localRotation = Quaternion.Euler(0f, Mathf.Lerp(yAngleDropRaise.x, yAngleDropRaise.y, _anchorProgress), 0f);

      foreach (var chain in _chains)
      {
        chain.MoveChain(raise);
      }

      // AnchorIsRaised changes only when a tween reaches its end, so an interrupted tween leaves
      // the previous state.
      if (v >= 1f)
      {
        OnAnchorStateChanged(raise);
      }
    }
    
    private void OnAnchorStateChanged(bool raised)
    {
      AnchorIsRaised = raised;
      UpdateChainState();
    }

    public override void ShowGUI()
    {
    }

    public override void AddFirstPossibleTask()
    {
    }

    private void UpdateChainState()
    {
    }
  }
}
