/*
 * Runs the encounter screen for one world object. Init links the screen to the encounter
 * processor, sets up the ink panel's tooltips, creates one squad card per squad slot and
 * subscribes to marine assignment events. Show builds one chain widget for each selected island
 * point and subscribes each widget to its next-encounter stream. It also refreshes the squad
 * cards, flags the ocean renderer as in an encounter and opens the screen. ReturnToShip undoes
 * this, but only while no encounter is running. Init must come before Show and before OnDisable,
 * because both read the processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Crest;

using Interactables;

using BranoTo;

using ShipResources;

using Sirenix.Utilities;

using Tasks;


using UniRx;

using UnityEngine;
using UnityEngine.UI;

using World;

namespace Encounters
{
    public class GUIEncounters : ScreenGUI
    {
        /// <summary>
        /// Raised with false when the screen opens and with true when it returns to the ship.
        /// </summary>
        public event Action<bool> OnGUIEncountersStateChanged = (a) => { };

        [SerializeField] Image _bg;
        [SerializeField] ShipInEncounterGizmo _shipInEncounter;

        List<GUIEncountersChain> _encounterChains = new List<GUIEncountersChain>();
        [SerializeField] GUIEncountersChain encountersChainPrefab;

        [SerializeField] ScrollRect _scroll;
        [SerializeField] RectTransform _scrollableRoot;

        [SerializeField] CanvasGroup _inkTabletCG;
        [SerializeField] CanvasGroup _sailorsListCG;

        [SerializeField] GUIEncounterSailorCard _guiEncounterSailorCardPrefab;
        [SerializeField] GUIInk _guiInk;
        public GUIInk GUIInk => _guiInk;

        [SerializeField] GUIEncounterSailorCardSquad _guiEncounterSailorCardSquadPrefab;
        public GUIEncounterSailorCardSquad[] SailorsCardsSquad { get; private set; }

        [SerializeField] RectTransform _sailorsSquadListRoot;

        List<System.IDisposable> _chainDisposables = new List<System.IDisposable>();
        List<System.IDisposable> _sailorsDisposables = new List<System.IDisposable>();
        /// <summary>
        /// Subscription lists keyed by sailor; on disable every list is disposed and the dictionary
        /// is emptied.
        /// </summary>
        Dictionary<EncounterSailor, List<System.IDisposable>> _itemsAmountInSquadDisposables = new Dictionary<EncounterSailor, List<IDisposable>>();

        WorldObjectMarker _currentEncounterMarker;
        WorldObjectEncountersData _currentEncountersData;

        EncounterProcessor _encounterProcessor;

        public void Init(EncounterProcessor encounterProcessor, Sailors.WorkersRegistry workersRegistry, EncountersTooltipsData encountersTooltipsData, ShipResourcesHolder shipResourcesHolder)
        {
            _encounterProcessor = encounterProcessor;

            _guiInk.Init(_encounterProcessor);
            _guiInk.InitTextMeshProTooltip(workersRegistry, encountersTooltipsData, shipResourcesHolder);

            // Creates one card per squad slot, sized by the squad maximum. Card index equals slot
            // index, which RecreateSailorsCards and OnMarinesChanged rely on.
            SailorsCardsSquad = new GUIEncounterSailorCardSquad[_encounterProcessor.EncountersSquad.MAXIMUM_SAILORS_IN_SQUAD];
            for (int i = 0; i < SailorsCardsSquad.Length; i++)
            {
                SailorsCardsSquad[i] = InitCardEntry(null, _guiEncounterSailorCardSquadPrefab, _sailorsSquadListRoot) as GUIEncounterSailorCardSquad;
                SailorsCardsSquad[i].Init(i, encounterProcessor.ShipResourcesHolder, OnSailorItemLeftClick);
            }
            _encounterProcessor.EncountersSquad.Marines.OnWorkerAssignedToWorkplaceLocal += OnMarinesChanged;
            _encounterProcessor.EncountersSquad.Marines.OnWorkerRemovedFromWorkplaceLocal += OnMarinesChanged;

            RecreateSailorsCards();
        }

        /// <summary>
        /// Removes the marine handlers that Init added; this dereferences the processor, so Init
        /// must have run.
        /// </summary>
        void OnDisable()
        {
            ClearChainDisposables();
            ClearSailorsDisposables();
            ClearItemsAmountInSquadDisposables();
            _encounterProcessor.EncountersSquad.Marines.OnWorkerAssignedToWorkplaceLocal -= OnMarinesChanged;
            _encounterProcessor.EncountersSquad.Marines.OnWorkerRemovedFromWorkplaceLocal -= OnMarinesChanged;
        }

        public void Show(WorldObjectMarker marker, WorldObjectEncountersData worldObjectEncountersData)
        {
            _currentEncounterMarker = marker;
            _currentEncountersData = worldObjectEncountersData;

            // Chains are drawn before FinishSquadSetup because its BlockEncounters call acts on
            // the chain widgets that exist at that moment.
            DrawObjects();

            FinishSquadSetup();

            RecreateSailorsCards();

            OnGUIEncountersStateChanged(false);

            // Requires an OceanRenderer in the scene; it is searched for each time the screen
            // opens.
            FindObjectOfType<OceanRenderer>().IsInEncounter = true;

            MeshUtils.Center(_scroll);

            Show();
        }

        /// <summary>
        /// Marks the squad ready and switches the right panel to the ink tablet, which leaves the
        /// chains clickable.
        /// </summary>
        public void FinishSquadSetup()
        {
            _encounterProcessor.EncountersSquad.SetSquadReadinessState(true);
            ActivateRightPart(false);
        }

        /// <summary>
        /// With setup true, the sailors list shows and the chains are blocked. With setup false,
        /// the ink tablet shows, its ink is cleared and the chains are unblocked. The ship gizmo is
        /// left unblocked either way.
        /// </summary>
        void ActivateRightPart(bool setup)
        {
            _inkTabletCG.SetVisibility(!setup);
            if (!setup)
            {
                GUIInk guiInk = _inkTabletCG.GetComponent<GUIInk>();
                if (guiInk != null) guiInk.Clear();
            }
            _sailorsListCG.SetVisibility(setup);

            BlockEncounters(setup, false);
        }

        /// <summary>
        /// Gives each card the sailor from the marine slot with the same index, or null when the
        /// slot is empty. WorkersAssigned must have at least as many entries as there are cards.
        /// </summary>
        void RecreateSailorsCards()
        {
            ClearSailorsDisposables();

            int i = 0;
            foreach (var card in SailorsCardsSquad)
            {
                TaskWorker worker = _encounterProcessor.EncountersSquad.Marines.WorkersAssigned[i].Value;
                card.SetSailor(worker == null ? null : _encounterProcessor.EncountersSquad.AllSailors[worker.Sailor.UniqueID]);
                i++;

                card.UpdateItems();
            }

            RecalcItemsAmountsInSquad();
        }

        /// <summary>
        /// Reassigns every card from the current slots, whichever worker changed. It loops over
        /// WorkersAssigned.Count, so the number of slots must not exceed the number of cards.
        /// Unlike RecreateSailorsCards, it does not refresh the cards' items.
        /// </summary>
        void OnMarinesChanged(Workplaces.Workplace workplace, TaskWorker worker)
        {
            for (int i = 0; i < _encounterProcessor.EncountersSquad.Marines.WorkersAssigned.Count; i++)
            {
                TaskWorker taskWorker = _encounterProcessor.EncountersSquad.Marines.WorkersAssigned[i].Value;
                EncounterSailor sailor = taskWorker == null ? null : _encounterProcessor.EncountersSquad.AllSailors[taskWorker.Sailor.UniqueID];
                SailorsCardsSquad[i].SetSailor(sailor);
            }
        }

        GUIEncounterSailorCard InitCardEntry(EncounterSailor sailor, GUIEncounterSailorCard prefab, RectTransform root)
        {
            var card = Instantiate(prefab, root);
            card.Init(sailor);

            return card;
        }

        /// <summary>
        /// Tallies how many squad members want each item, counting both first and second choices.
        /// Example: two sailors with item A as first choice and one with A as second choice give A
        /// → 3.
        /// </summary>
        void RecalcItemsAmountsInSquad()
        {
            Dictionary<InteractableObjectID, int> itemsAmounts = new Dictionary<InteractableObjectID, int>();

            for (int i = 0; i < SailorsCardsSquad.Length; i++)
            {
                // Skips empty cards and cards whose encounter sailor has no underlying sailor.
                if (SailorsCardsSquad[i].Sailor == null || SailorsCardsSquad[i].Sailor.Sailor == null) continue;

                if (SailorsCardsSquad[i].Sailor.DesiredItem_First != InteractableObjectID.None)
                {
                    if (!itemsAmounts.ContainsKey(SailorsCardsSquad[i].Sailor.DesiredItem_First))
                    {
                        itemsAmounts.Add(SailorsCardsSquad[i].Sailor.DesiredItem_First, 1);
                    }
                    else
                    {
                        itemsAmounts[SailorsCardsSquad[i].Sailor.DesiredItem_First]++;
                    }
                }
                if (SailorsCardsSquad[i].Sailor.DesiredItem_Second != InteractableObjectID.None)
                {
                    if (!itemsAmounts.ContainsKey(SailorsCardsSquad[i].Sailor.DesiredItem_Second))
                    {
                        itemsAmounts.Add(SailorsCardsSquad[i].Sailor.DesiredItem_Second, 1);
                    }
                    else
                    {
                        itemsAmounts[SailorsCardsSquad[i].Sailor.DesiredItem_Second]++;
                    }
                }
            }
        }

        void ClearSailorsDisposables()
        {
            _sailorsDisposables.DisposeAndClear();
        }

        void ClearItemsAmountInSquadDisposables()
        {
            _itemsAmountInSquadDisposables.ForEach(t => {
                t.Value.DisposeAndClear();
            });
            _itemsAmountInSquadDisposables.Clear();
        }

        /// <summary>
        /// Destroys the previous chain widgets and their subscriptions first, so repeated Show
        /// calls do not stack widgets.
        /// </summary>
        void DrawObjects()
        {
            ClearChainDisposables();
            foreach (var encounter in _encounterChains)
            {
                Destroy(encounter.gameObject);
            }
            _encounterChains.Clear();

            _bg.sprite = _currentEncountersData.BgSprite;
            _shipInEncounter.RectTransform.localPosition = _currentEncountersData.ShipPosOnCanvas;
            _shipInEncounter.Init(_currentEncountersData.UpdateShipPositionOnCanvas);

            // i is the position in the selected-points list and selects the chain ID and the
            // next-encounter stream; pointID is the index into the island points.
            for (int i = 0; i < _encounterProcessor.EncountersHolder.EncounterDataEntries[_currentEncounterMarker.MarkerData].SelectedPointsIDs.Count; i++)
            {
                byte pointID = _encounterProcessor.EncountersHolder.EncounterDataEntries[_currentEncounterMarker.MarkerData].SelectedPointsIDs[i];
                IslandEncounterPoint point = _currentEncountersData.EncounterIslandPoints[pointID];
                // GetEncounterChainID and GetNextEncounterToPlayID are keyed by selection
                // position, not by point ID.
                byte chainID = _encounterProcessor.EncountersHolder.EncounterDataEntries[_currentEncounterMarker.MarkerData].GetEncounterChainID((byte)i);
                EncounterChain encounterChain = point.EncounterChains[chainID];

                var encounterChainGO = Instantiate(encountersChainPrefab, _scrollableRoot);

                encounterChainGO.Init(pointID, GetEncountersNames(encounterChain), GetEncountersSprite(encounterChain, GUIEncounterEntry.EncounterState.Available), GetEncountersSprite(encounterChain, GUIEncounterEntry.EncounterState.Passed), OnEncounterInChainClick, _currentEncountersData.EncounterIslandPoints[pointID].PositionOnCanvas);
                encounterChainGO.name = $"Encounter chain {encounterChain.Encounters[0].EncounterID}";
                _encounterChains.Add(encounterChainGO);

                // Each emitted next-encounter ID updates the entry states of this chain;
                // ClearChainDisposables disposes these subscriptions.
                _encounterProcessor.EncountersHolder.EncounterDataEntries[_currentEncounterMarker.MarkerData].GetNextEncounterToPlayID((byte)i).Subscribe(encounterChainGO.UpdateEncountersStates).AddTo(_chainDisposables);
            }
        }

        public void HighlightCurrentEncounterInChain(byte pointID, byte nextEncounterIDToPlay)
        {
            // Looks up the chain widget by its point ID, not by its position in the list.
            _encounterChains.Find(t => t.PointID == pointID).HighlightCurrentEncounter(nextEncounterIDToPlay);
        }

        /// <summary>
        /// alsoBlockShip defaults to true, so the ship gizmo follows block unless a caller passes
        /// false.
        /// </summary>
        public void BlockEncounters(bool block, bool alsoBlockShip = true)
        {
            foreach (var chain in _encounterChains)
            {
                chain.BlockEncounters(block);
            }
            _shipInEncounter.Block(block && alsoBlockShip);
        }

        public void ReturnToShip()
        {
            // Leaving is refused while the current process holds encounter params, meaning an
            // encounter is in progress.
            if (_encounterProcessor.CurrentEncounterProcess.EncounterParams != null) return;

            _encounterProcessor.EndInteraction();
            Hide();
            
            OnGUIEncountersStateChanged(true);

            FindObjectOfType<OceanRenderer>().IsInEncounter = false;
        }

        void OnEncounterInChainClick(byte pointID)
        {
            _encounterProcessor.StartNextEncounterInPoint(pointID);
        }

        void OnSailorItemLeftClick(RectTransform itemRect, int squadSlotID)
        {
        }

        /// <summary>
        /// Returns one sprite per encounter in chain order, looking up each encounter's params by
        /// ID. Any state other than Available yields the passed sprite.
        /// </summary>
        Sprite[] GetEncountersSprite(EncounterChain chain, GUIEncounterEntry.EncounterState encounterState)
        {
            List<Sprite> sprites = new List<Sprite>();

            for (int i = 0; i < chain.Encounters.Length; i++)
            {
                EncounterParams encounterParams = _encounterProcessor.EncountersData.Encounters.Find(t => t.EncounterID == chain.Encounters[i].EncounterID);
                Sprite sprite = encounterState == GUIEncounterEntry.EncounterState.Available ? encounterParams.SpriteAvailable : encounterParams.SpritePassed;
                sprites.Add(sprite);
            }

            return sprites.ToArray();
        }

        /// <summary>
        /// Uses the same lookup as GetEncountersSprite, so names and sprites line up by index.
        /// </summary>
        string[] GetEncountersNames(EncounterChain chain)
        {
            List<string> names = new List<string>();

            for (int i = 0; i < chain.Encounters.Length; i++)
            {
                string name = _encounterProcessor.EncountersData.Encounters.Find(t => t.EncounterID == chain.Encounters[i].EncounterID).Name;
                names.Add(name);
            }

            return names.ToArray();
        }

        /// <summary>
        /// Disposes each subscription and then empties the list, so none is disposed twice.
        /// </summary>
        void ClearChainDisposables()
        {
            _chainDisposables.ForEach((t) => t.Dispose());
            _chainDisposables.Clear();
        }
    }
}
