/*
 * Runs a map screen with two modes: a world map of region tokens with a ship token that moves
 * during travel, and a region map with island terrain sprites, marker icons, the player ship and a
 * fog-of-war overlay. Setup runs in order: InitCommon stores the systems, InitRegions builds the
 * region tokens, loads the saved fog positions and calls InitFog, and InitRegionMap fills the
 * current region, after which Update starts tracking. A world position becomes a map position by
 * scaling X and Z by per-axis factors, which are recomputed when the screen size changes. Fog is
 * kept per region as CPU pixel arrays and a GPU buffer of alphas, and the reveal coroutines run
 * one at a time. Show and Hide pause game time and hide the hull panel, then restore both as they
 * were.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Combat.Naval;
using Game;
using CYNOVIA;
using Quests;
using Ship;
using Tasks;
using TMPro;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using UniRx;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using World;

namespace WorldMap
{
    /// <summary>
    /// Derives from ScreenGUI, whose _canvas, _managedByOverlayManager and _overlayManager fields
    /// are toggled here in Show, Hide and InitRegionMap.
    /// </summary>
    public class GUIWorldMap : ScreenGUI, IPointerDownHandler, IPointerUpHandler
    {
        #region Fields

        [SerializeField] private TextMeshProUGUI _mapHeader;
        [SerializeField] private RectTransform _canvasRect;
        [SerializeField] private RectTransform _maskRect;
        
        [SerializeField] private GUIRegionInfo _guiRegionInfo;
        
        [SerializeField] private RectTransform _worldObjectsRoot;
        [SerializeField] private GUIRegion _guiRegionPrefab;
        
        [SerializeField] private CanvasGroup _worldMapCG;
        
        [SerializeField] private GUITravelSetup _guiTravelSetup;
        
        [SerializeField] private RectTransform _worldShipRect;
        [SerializeField] private Image _worldShipSprite;
        [SerializeField] private Image _worldShipBackgroundSprite;
        [SerializeField] private Tooltip _playerTokenTooltip;
        [SerializeField] private Tooltip _playerRegionTokenTooltip;
        
        [SerializeField] private RectTransform _playerShipRoot;
        [SerializeField] private RectTransform _playerShipSprite;
        [SerializeField] private RectTransform _playerShipSpriteRotatable;
        
        [SerializeField] private CanvasGroup _regionMapCG;
        [SerializeField] private RectTransform _regionMapRect;
        [SerializeField] private RectTransform _regionRootRect;
        [SerializeField] private RectTransform _regionObjectsRoot;
        [SerializeField] private GUIRegionObject _guiRegionObjectPrefab;
        [SerializeField] private GUIMarkerSpotEntry_Map _guiMarkerSpotEntryMapPrefab;
        [SerializeField] private UILineRendererMC _shipPathRenderer;
        [SerializeField] private int _maxPathPoints = 100;

        [SerializeField] private Texture2D _fogDefaultTexture;
        [SerializeField] private Texture2D _fogCutoutTexture;
        /// <summary>
        /// Scales the cutout texture's pixel size into fog-rect local units for each reveal; a
        /// 64-pixel-wide cutout with the default 3 stamps an area 192 units wide around each point.
        /// </summary>
        [SerializeField] private float _fogCutoutAreaMultiplier = 3f;
        
        [SerializeField] private Image _fogImage;
        [SerializeField] private Image _worldMapButtonImage;
        [SerializeField] private Image _regionMapButtonImage;
        [SerializeField] private Color _mapButtonInactiveColor;

        /// <summary>
        /// Taken from _fogImage in InitFog; OnCurrentRegionChange binds the current region's alpha
        /// buffer to it, so only that region's fog is drawn.
        /// </summary>
        private Material _fogMaterial;
        private RectTransform _fogRectTransform;

        /// <summary>
        /// Shader property IDs are looked up once so per-call SetTexture, SetInt and SetBuffer
        /// calls avoid string hashing.
        /// </summary>
        private static readonly int ImageMainTex = Shader.PropertyToID("_ImageMainTex");
        
        /// <summary>
        /// Both events start with an empty delegate, so invoking them with no subscribers cannot
        /// throw a null reference.
        /// </summary>
        public static event Action OnMapShown = delegate {};
        public static event Action OnMapHidden = delegate {};
        
        private int _fogTextureWidthCached;
        private int _fogTextureHeightCached;
        private int _fogCutoutWidthCached;
        private int _fogCutoutHeightCached;
        /// <summary>
        /// Per-region fog state: FogPixels and FogCutoutPixels hold separate copies of the default
        /// and cutout textures, and reveals change only the alpha of FogPixels. FogPixelsAlpha
        /// mirrors those alphas in a flat array indexed y * width + x, and that array is what gets
        /// uploaded into _pixelsAlphaBuffer.
        /// </summary>
        private Dictionary<ScenarioRegionID, Color[]> FogPixels = new Dictionary<ScenarioRegionID, Color[]>();
        private Dictionary<ScenarioRegionID, Color[]> FogCutoutPixels = new Dictionary<ScenarioRegionID, Color[]>();
        private Dictionary<ScenarioRegionID, float[]> FogPixelsAlpha = new Dictionary<ScenarioRegionID, float[]>();
        private Dictionary<ScenarioRegionID, ComputeBuffer> _pixelsAlphaBuffer = new Dictionary<ScenarioRegionID, ComputeBuffer>();
        private static readonly int FogPixelsProperty = Shader.PropertyToID("_FogPixels");
        private static readonly int FogPixelsWidth = Shader.PropertyToID("_FogPixelsWidth");
        private static readonly int FogPixelsHeight = Shader.PropertyToID("_FogPixelsHeight");

        /// <summary>
        /// Integer region-map positions already revealed, kept per region; a ship position in this
        /// list is not revealed again. It is seeded from saved data in InitRegions and stays public
        /// so it can be read back.
        /// </summary>
        public Dictionary<ScenarioRegionID, List<Vector2Int>> FogRevealedPositions = new Dictionary<ScenarioRegionID, List<Vector2Int>>();

        /// <summary>
        /// Multipliers from world units to region-map local units, equal to the region root's
        /// on-screen size divided by the world size; they must be recomputed whenever either
        /// changes.
        /// </summary>
        [ReadOnly] private float _globalMapScaleFactorToWorld_X;
        [ReadOnly] private float _globalMapScaleFactorToWorld_Y;

        /// <summary>
        /// Drag anchor and pan limits used by ProcessDrag and ClampPosition; the limits are
        /// recomputed on every clamp.
        /// </summary>
        private Vector3 m_currentDragPosition;
	    private float m_leftLimit;
		private float m_rightLimit;
		private float m_topLimit;
		private float m_bottomLimit;
        
        private List<GUIMarkerSpotEntry_Map> _guiMarkerSpotEntries = new List<GUIMarkerSpotEntry_Map>();
        /// <summary>
        /// Marker icons are spawned as squares of this size.
        /// </summary>
        private float _markerSpotIconSize = 30;

        /// <summary>
        /// Collection-level subscriptions (marker added or removed) are kept apart from per-marker
        /// IsActive subscriptions, so a single marker can be unsubscribed without touching the
        /// rest.
        /// </summary>
        private List<IDisposable> _markersCollectionDisposables = new List<IDisposable>();
        private Dictionary<MarkerSpotStateContainer, List<IDisposable>> _markersStateDisposables = new Dictionary<MarkerSpotStateContainer, List<IDisposable>>();

        private Vector2 _worldSize;

        private Transform _worldRoot;
        private List<GUIRegion> _guiRegions = new List<GUIRegion>();
        private List< GUIRegionObject> _guiRegionObjects = new List<GUIRegionObject>();
        
        private PlayerShipRefs _shipRefs;
        private TravelSystem _travelSystem;
        private FloatingOriginMC _floatingOriginMc;
        private QuestsHolder _questsHolder;
        private ScenarioRegionWrapper _currentRegion;
        private ScenarioRegionWrapper _currentSelectedRegion;
        private GUIRegion _guiCurrentRegion;
        private GUIRegion _guiDestinationRegion;
        private float _playerDotToEast;
        
        private WorldObjectMarker _currentLocalObjectMarker;
        
        private Sailors.WorkersRegistry _workersRegistry;
        
        private float _prevScreenWidth;
        private float _prevScreenHeight;
        
        /// <summary>
        /// Stays false until InitRegionMap finishes, so Update does nothing before the world size,
        /// scale factors and ship refs are ready.
        /// </summary>
        private bool isInitiated = false;
        /// <summary>
        /// Once the tutorial step reports completion, Show stops iterating it.
        /// </summary>
        private bool _goalCompleted;

        /// <summary>
        /// Holds the fog process that is still running, so later reveals wait for it; the flag
        /// tells the starter whether that process already finished during its first synchronous
        /// run.
        /// </summary>
        private Coroutine _fogCoroutine;
        private bool _fogProcessCompleted;
        /// <summary>
        /// Pixel budget per frame for smooth reveals; passing int.MaxValue instead makes the whole
        /// stamp finish in one frame.
        /// </summary>
        private int _fogCoroutinePixelPerFrame = 50000;

        private string _captainName;
        private string _shipName;

        /// <summary>
        /// Captured in Show and restored in Hide, so closing the map returns pause and hull-panel
        /// state to how they were when it opened.
        /// </summary>
        private bool _wasPausedOnShown;
        private bool _hullWasActiveOnShown;

        #endregion
        
        /// <summary>
        /// Must run before InitRegions and InitRegionMap, which rely on the systems stored here.
        /// UniRx subscriptions are tied to this GameObject's lifetime, while the two plain C#
        /// events are removed in OnDisable.
        /// </summary>
        public void InitCommon(PlayerShipRefs shipRefs, TravelSystem travelSystem, Transform worldRoot, FlagInfo flagInfo, QuestsHolder questsHolder, string captainName, string shipName)
        {
            _shipRefs = shipRefs;
            _travelSystem = travelSystem;
            _worldRoot = worldRoot;
            _floatingOriginMc = _shipRefs.Get<FloatingOriginMC>();
            _questsHolder = questsHolder;

            _captainName = captainName;
            _shipName = shipName;

            _worldShipSprite.sprite = flagInfo.Sprite;
            _worldShipBackgroundSprite.color = flagInfo.BackgroundColor;
            _worldShipSprite.color = flagInfo.SpriteColor;

            // Each ship step feeds a fog reveal at the ship's current map position.
            _shipRefs.Get<PlayerShipMotor>().OnShipStepForMapPath += OnShipStepPos;
            _travelSystem.OnTravelCompleted += OnTravelComplete;

            _guiTravelSetup.Init(travelSystem);
            _guiTravelSetup.OnTravelSetupShow(false);
            _travelSystem.TravelData.PassedDistanceInMinutes.Subscribe(OnTravelProgress).AddTo(this);

            _workersRegistry = _shipRefs.Get<Sailors.WorkersRegistry>();
            _workersRegistry.AliveWorkers.ObserveCountChanged().Subscribe(OnWorkersCountChanged).AddTo(this);
            // Called once directly so the tooltips show the crew size before the first count
            // change arrives.
            OnWorkersCountChanged(_workersRegistry.AliveWorkers.Count);
        }

        /// <summary>
        /// Moves the world-map ship token linearly between the current and destination region
        /// tokens; for example, 30 of 120 minutes places it a quarter of the way. It relies on
        /// _guiCurrentRegion and _guiDestinationRegion, which are set by OnCurrentRegionChange and
        /// SelectRegion.
        /// </summary>
        private void OnTravelProgress(int passedMinutes)
        {
            if (!_travelSystem.IsTravelling.Value)
            {
                return;
            }
            
            _worldShipRect.localPosition = Vector3.Lerp(_guiCurrentRegion.Rect.localPosition, _guiDestinationRegion.Rect.localPosition, (float)passedMinutes / _travelSystem.TravelData.TotalDistanceInMinutes.Value);
        }

        public void InitRegions(List<Vector2Int>[] fogRevealedPositions)
        {
            _guiRegions.ForEach(t => Destroy(t.gameObject));
            _guiRegions.Clear();

            // Relative positions are scaled by half the root size, so with a centred pivot a value
            // of (0.5, -0.25) in an 800x600 root lands at (200, -75).
            var halfRegionsRootSize = new Vector2(_worldObjectsRoot.rect.width * 0.5f, _worldObjectsRoot.rect.height * 0.5f);
            
            for (var i = 0; i < _travelSystem.RegionsData.Count; i++)
            {
                var guiRegion = Instantiate(_guiRegionPrefab, _worldObjectsRoot);
                guiRegion.Rect.localPosition = _travelSystem.RegionsData[i].CanvasPositionRelative * halfRegionsRootSize;
                guiRegion.Init(_travelSystem.RegionsData[i], Vector2.one, SelectRegion);
                _guiRegions.Add(guiRegion);
            }
            
            // fogRevealedPositions is indexed in step with RegionsData and needs at least that
            // many entries. Dictionary.Add throws on a repeated region ID, so this fill happens
            // only once per instance.
            for (var i = 0; i < _travelSystem.RegionsData.Count; i++)
            {
                FogRevealedPositions.Add(_travelSystem.RegionsData[i].ScenarioRegionID, new List<Vector2Int>());

                for (var j = 0; j < fogRevealedPositions[i].Count; j++)
                {
                    FogRevealedPositions[_travelSystem.RegionsData[i].ScenarioRegionID].Add(new Vector2Int(fogRevealedPositions[i][j].x, fogRevealedPositions[i][j].y));
                }
            }
            
            _questsHolder.CurrentFirstQuestScenario.Subscribe(OnCurrentFirstQuestScenarioChanged).AddTo(this);
            // Moved to the last sibling so the ship token draws above every region token spawned
            // just before.
            _worldShipRect.SetAsLastSibling();
            // Must come after FogRevealedPositions is filled, because InitFog replays those
            // positions to rebuild the revealed fog.
            InitFog();

            // The selection is made before subscribing because a UniRx ReactiveProperty emits its
            // current value on Subscribe, so OnCurrentRegionChange runs at once. That call needs
            // _fogMaterial from InitFog and the selected region set here.
            SelectRegion(_travelSystem.CurrentRegionID.Value);
            _travelSystem.CurrentRegionID.Subscribe(OnCurrentRegionChange).AddTo(this);
            
            _guiRegionInfo.Init(OnTravelToCurrentSelectedRegion, _travelSystem);
            // Travel availability is re-evaluated each time the combat state changes, and once
            // immediately on subscribe.
            CombatHandler.IsInCombat.Subscribe(x =>_guiRegionInfo.UpdateTravelAvailabilityState(_travelSystem.CurrentRegionID.Value)).AddTo(this);
        }

        /// <summary>
        /// Rebuilds the region map for a new region: it clears the previous icons and
        /// subscriptions, computes scale factors, spawns terrain sprites for each island, and
        /// tracks marker spots as they are added or removed.
        /// </summary>
        public void InitRegionMap(Vector2 worldSize, List<WorldObjectMarker> islands, ReactiveDictionary<WorldObjectMarker, MarkerSpotStateContainer> markerSpots)
        {
            ClearRegionMap();
            _worldSize = worldSize;

            // The canvas is enabled briefly so rect sizes and lossyScale are current when the
            // scale factors are computed, then put back to its previous state.
            var prevState = _canvas.enabled;
            _canvas.enabled = true;
            CheckResolution();
            CalcGlobalScaleFactor();
            _canvas.enabled = prevState;
            
            for (var i = 0; i < islands.Count; i++)
            {
                _guiRegionObjects.AddRange(SpawnIslandsTerrains(islands[i]));
            }

            // Markers already in the dictionary are subscribed here, and later additions and
            // removals arrive through the observers below; those two subscriptions are released by
            // ClearRegionMap.
            foreach (var markerSpot in markerSpots)
            {
                SubscribeToMarkerSpotContainer(markerSpot.Value);
            }
            markerSpots.ObserveAdd().Subscribe(x =>
            {
                SubscribeToMarkerSpotContainer(x.Value);
            }).AddTo(_markersCollectionDisposables);
            markerSpots.ObserveRemove().Subscribe(x =>
            {
                UnsubscribeFromMarkerSpotContainer(x.Value);
            }).AddTo(_markersCollectionDisposables);
            
            isInitiated = true;
        }

        /// <summary>
        /// Undoes the two event subscriptions made in InitCommon and destroys the spawned map
        /// objects and their subscriptions.
        /// </summary>
        private void OnDisable()
        {
            _shipRefs.Get<PlayerShipMotor>().OnShipStepForMapPath -= OnShipStepPos;
            _travelSystem.OnTravelCompleted -= OnTravelComplete;
            ClearRegionMap();
        }

        /// <summary>
        /// A null quest is ignored, so region tokens keep the last quest they were given.
        /// </summary>
        private void OnCurrentFirstQuestScenarioChanged(QuestScenario questScenario)
        {
            if (questScenario == null)
            {
                return;
            }

            for (var i = 0; i < _guiRegions.Count; i++)
            {
                _guiRegions[i].SetQuest(questScenario);
            }
        }

        /// <summary>
        /// Disposes each marker's IsActive subscriptions and the collection observers before
        /// destroying the icons, so no callback can spawn or remove an entry while they are torn
        /// down.
        /// </summary>
        private void ClearRegionMap()
        {
            foreach (var markersStateDisposable in _markersStateDisposables)
            {
                markersStateDisposable.Value.DisposeAndClear();
            }
            _markersStateDisposables.Clear();
            _markersCollectionDisposables.DisposeAndClear();
            _markersCollectionDisposables.Clear();
            _guiRegionObjects.ForEach(t => Destroy(t.gameObject));
            _guiRegionObjects.Clear();
            _guiMarkerSpotEntries.ForEach(t => Destroy(t.gameObject));
            _guiMarkerSpotEntries.Clear();
        }

        /// <summary>
        /// GetPixels returns a new array on each call, so every region gets its own fog and cutout
        /// pixel copies and its own GPU buffer with one float per pixel. The texture width and
        /// height are passed to the shader so it can index the flat buffer.
        /// </summary>
        private void InitFog()
        {
            _fogMaterial = _fogImage.material;
            _fogRectTransform = _fogImage.GetComponent<RectTransform>();
            _fogMaterial.SetTexture(ImageMainTex, _fogDefaultTexture);
            _fogTextureWidthCached = _fogDefaultTexture.width;
            _fogTextureHeightCached = _fogDefaultTexture.height;
            _fogCutoutWidthCached = _fogCutoutTexture.width;
            _fogCutoutHeightCached = _fogCutoutTexture.height;

            for (var i = 0; i < _travelSystem.RegionsData.Count; i++)
            {
                var regionID = _travelSystem.RegionsData[i].ScenarioRegionID;
                FogPixels.Add(regionID, _fogDefaultTexture.GetPixels());
                FogCutoutPixels.Add(regionID, _fogCutoutTexture.GetPixels());
                FogPixelsAlpha.Add(regionID, new float[FogPixels[regionID].Length]);

                for (var j = 0; j < FogPixels[regionID].Length; j++)
                {
                    FogPixelsAlpha[regionID][j] = FogPixels[regionID][j].a;
                }

                _pixelsAlphaBuffer.Add(regionID, new ComputeBuffer(FogPixelsAlpha[regionID].Length, sizeof(float)));
                _pixelsAlphaBuffer[regionID].SetData(FogPixelsAlpha[regionID]);
            }
            
            _fogMaterial.SetInt(FogPixelsWidth, _fogTextureWidthCached);
            _fogMaterial.SetInt(FogPixelsHeight, _fogTextureHeightCached);

            // Regions with no saved positions keep full default fog. Others are replayed with an
            // int.MaxValue budget, so each stamp completes without yielding between pixels,
            // although the reveals still queue behind one another.
            foreach (var fogRevealedPositionsValue in FogRevealedPositions)
            {
                if (fogRevealedPositionsValue.Value.Count == 0)
                {
                    continue;
                }
                
                var fogPositions = new List<Vector2>();
                for (var i = 0; i < fogRevealedPositionsValue.Value.Count; i++)
                {
                    fogPositions.Add(fogRevealedPositionsValue.Value[i]);
                }
                
                StartCoroutine(RevealFogAtPositionRegister(fogRevealedPositionsValue.Key, fogPositions, int.MaxValue));
            }
        }

        /// <summary>
        /// Opens only in the Sailing and Battle game modes. It hides the hull panel if it was
        /// showing, switches to the region view with an instant fog reveal, and pauses the game
        /// after saving the previous pause state.
        /// </summary>
        public override void Show()
        {
            if (MonoSingleton<GameMode>.Me.GameModeID != GameModeID.Sailing && MonoSingleton<GameMode>.Me.GameModeID != GameModeID.Battle)
            {
                return;
            }

            if (!_goalCompleted)
            {
                _goalCompleted = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_OpenMap);
            }

            _hullWasActiveOnShown = MonoSingleton<GUIHub>.Me.GuiTopPanel.GUIPlayerHull.IsActive;
            if (_hullWasActiveOnShown)
            {
                MonoSingleton<GUIHub>.Me.GuiTopPanel.GUIPlayerHull.Hide();
            }
            
            _canvas.enabled = true;
            // OnOpenMap(false) reveals the fog at the ship's spot without spreading it over
            // frames, so the map opens already uncovered around the ship.
            OnOpenMap(false);
            OnMapShown();

            _wasPausedOnShown = MonoSingleton<GameTimeManager>.Me.GameIsPaused;
            MonoSingleton<GameTimeManager>.Me.TogglePause(true, true);

            if (_managedByOverlayManager && _overlayManager)
            {
                _overlayManager.AddManagedScreen(this);
            }
        }

        /// <summary>
        /// After arrival the map returns to the region view and reveals the fog at the new ship
        /// position instantly.
        /// </summary>
        private void OnTravelComplete()
        {
            OnOpenMap(false);
        }

        /// <summary>
        /// The ship is repositioned before the fog reveal because the reveal reads
        /// _playerShipRoot's position.
        /// </summary>
        private void OnOpenMap(bool smoothFog = true)
        {
            UpdatePlayerShipOnMap();
            OnShipStepPosForFog(smoothFog);
            
            OpenMap(MapMode.Region);
        }

        /// <summary>
        /// Reverses Show: it restores the hull panel only if Show had hidden it, disables any
        /// WorldMapZoom, unregisters from the overlay manager, and sets pause back to the value
        /// Show recorded.
        /// </summary>
        public override void Hide()
        {
            _canvas.enabled = false;

            if (_hullWasActiveOnShown)
            {
                MonoSingleton<GUIHub>.Me.GuiTopPanel.GUIPlayerHull.Show();
            }
            
            var zoomController = GetComponent<WorldMapZoom>();
            if (zoomController != null)
            {
                zoomController.enabled = false;
            }
            
            OnMapHidden();

            if (_managedByOverlayManager && _overlayManager)
            {
                _overlayManager.RemoveManagedScreen(this);
            }
            
            MonoSingleton<GameTimeManager>.Me.TogglePause(true, _wasPausedOnShown);
        }

        /// <summary>
        /// Starts travel preparation for the region last chosen through SelectRegion.
        /// </summary>
        public void OnTravelToCurrentSelectedRegion()
        {
            _travelSystem.PrepareTravelTo(_currentSelectedRegion.ScenarioRegionID);
        }
        
        /// <summary>
        /// Updates the current region and its token, snaps the ship token onto it, and binds that
        /// region's fog buffer to the material. Each token's state is refreshed with the selected
        /// region first and the current region second, the same order SelectRegion uses.
        /// </summary>
        private void OnCurrentRegionChange(ScenarioRegionID scenarioRegionID)
        {
            _currentRegion = _travelSystem.RegionsData.Find(t => t.ScenarioRegionID == scenarioRegionID);
            _guiCurrentRegion = _guiRegions.Find(t => t.ScenarioRegionID == scenarioRegionID);
            
            _guiRegionInfo.SetInfo(_currentSelectedRegion);
            _guiRegionInfo.UpdateTravelAvailabilityState(_travelSystem.CurrentRegionID.Value);
            _worldShipRect.localPosition = _guiCurrentRegion.Rect.localPosition;
            
            _fogMaterial.SetBuffer(FogPixelsProperty, _pixelsAlphaBuffer[scenarioRegionID]);

            var highlightedRegionID = _currentSelectedRegion == null ? ScenarioRegionID.None : _currentSelectedRegion.ScenarioRegionID;
            for (var i = 0; i < _guiRegions.Count; i++)
            {
                _guiRegions[i].SetState(highlightedRegionID, _currentRegion.ScenarioRegionID);
            }
        }

        /// <summary>
        /// UniRx's ReactiveProperty emits its current value on Subscribe, so an already-active
        /// marker gets its icon at once. Dictionary.Add throws if the same container is subscribed
        /// twice.
        /// </summary>
        private void SubscribeToMarkerSpotContainer(MarkerSpotStateContainer markerSpotStateContainer)
        {
            var list = new List<IDisposable>();
            markerSpotStateContainer.IsActive.Subscribe(x =>
            {
                OnMarkerStateChanged(markerSpotStateContainer);
            }).AddTo(list);
            
            _markersStateDisposables.Add(markerSpotStateContainer, list);
        }

        /// <summary>
        /// The state is evaluated once more before disposal, so a removed container that is now
        /// inactive or passed loses its icon.
        /// </summary>
        private void UnsubscribeFromMarkerSpotContainer(MarkerSpotStateContainer markerSpotStateContainer)
        {
            OnMarkerStateChanged(markerSpotStateContainer);
            _markersStateDisposables[markerSpotStateContainer].DisposeAndClear();
            _markersStateDisposables.Remove(markerSpotStateContainer);
        }
        
        /// <summary>
        /// Three outcomes: an inactive, already explored, unpassed marker keeps its icon; an
        /// active, unpassed marker gets a new icon, and fog is revealed if RevealFog is set; any
        /// other case (inactive and never explored, or passed) destroys the first icon that matches
        /// the container.
        /// </summary>
        private void OnMarkerStateChanged(MarkerSpotStateContainer markerSpotStateContainer)
        {
            var shouldResetIt = !markerSpotStateContainer.IsActive.Value && markerSpotStateContainer.WasExploredAtLeastOnce;

            if (shouldResetIt && !markerSpotStateContainer.WorldObjectMarker.MarkerData.IsPassed.Value)
            {
                return;
            }
            
            if (markerSpotStateContainer.IsActive.Value && !markerSpotStateContainer.WorldObjectMarker.MarkerData.IsPassed.Value)
            {
                var newEntry = SpawnGUIMarker(markerSpotStateContainer);
                _guiMarkerSpotEntries.Add(newEntry);

                if (markerSpotStateContainer.RevealFog)
                {
                    // The icon's position is truncated to integers to check the revealed list, and
                    // the fog is revealed with the per-frame budget so it spreads over several
                    // frames.
                    var pos = (Vector2)newEntry.Rect.localPosition;
                    var posInt = new Vector2Int((int)pos.x, (int)pos.y);
                    if (!FogRevealedPositions[_travelSystem.CurrentRegionID.Value].Contains(posInt))
                    {
                        StartCoroutine(RevealFogAtPositionRegister(_travelSystem.CurrentRegionID.Value, new List<Vector2> { newEntry.Rect.localPosition }, _fogCoroutinePixelPerFrame));
                    }
                }
                return;
            }

            var entry = _guiMarkerSpotEntries.FirstOrDefault(t => t.MarkerSpotStateContainer == markerSpotStateContainer);
            if (entry == null)
            {
                return;
            }
            _guiMarkerSpotEntries.Remove(entry);
            Destroy(entry.gameObject);
        }

        /// <summary>
        /// The icon is parented under _regionObjectsRoot and placed by WorldPosToMapPos, so it
        /// shares the coordinate space of the terrain sprites and the player ship.
        /// </summary>
        private GUIMarkerSpotEntry_Map SpawnGUIMarker(MarkerSpotStateContainer markerSpotStateContainer)
        {
            var newGUIMarker = Instantiate(_guiMarkerSpotEntryMapPrefab, _regionObjectsRoot);
            newGUIMarker.Init(markerSpotStateContainer, new Vector2(_markerSpotIconSize, _markerSpotIconSize));
            newGUIMarker.Rect.localPosition = WorldPosToMapPos(markerSpotStateContainer.MarkerSpot.transform.position);
            // The cast reads the Unity object name of the marker spot for the icon's GameObject
            // name.
            newGUIMarker.name = ((UnityEngine.Object)markerSpotStateContainer.MarkerSpot).name ?? "";
            
            return newGUIMarker;
        }
        
        /// <summary>
        /// Forces the rect layout to update, then computes each factor as the on-screen region root
        /// size divided by the world size. A 1024-wide root at lossyScale 0.5 gives 512 for a
        /// 4096-unit world, so the factor is 0.125 and world x 2000 maps to 250.
        /// </summary>
        private void CalcGlobalScaleFactor()
        {
            _canvasRect.ForceUpdateRectTransforms();
            _regionObjectsRoot.ForceUpdateRectTransforms();
            var w = _regionRootRect.rect.width * _regionRootRect.lossyScale.x;
            var h = _regionRootRect.rect.height * _regionRootRect.lossyScale.y;
            _globalMapScaleFactorToWorld_X = 1f / (_worldSize.x / w);
            _globalMapScaleFactorToWorld_Y = 1f / (_worldSize.y / h);
        }

        /// <summary>
        /// Toggles selection on every icon whose marker spot has the given type; icons of other
        /// types are left alone.
        /// </summary>
        private void ToggleMarkerHighlight(MarkerSpot.Type type, bool mode)
        {
            var entries = _guiMarkerSpotEntries.FindAll(el => el.MarkerSpotStateContainer.MarkerSpot.MarkerType == type);
            foreach (var entry in entries)
            {
                entry.ToggleSelection(mode);
            }
        }

        /// <summary>
        /// Legend hover entry points: each one forwards a fixed marker type, true to highlight and
        /// false to clear.
        /// </summary>
        public void LegendaryHover_Quest(bool mode)
        {
            ToggleMarkerHighlight(MarkerSpot.Type.Quest, mode);
        }
        
        public void LegendaryHover_POI(bool mode)
        {
            ToggleMarkerHighlight(MarkerSpot.Type.POI, mode);
        }
        
        public void LegendaryHover_Port(bool mode)
        {
            ToggleMarkerHighlight(MarkerSpot.Type.Port, mode);
        }

        public void LegendaryHover_Disembark(bool mode)
        {
            ToggleMarkerHighlight(MarkerSpot.Type.Disembark, mode);
        }

        public void LegendaryHover_Ship(bool mode)
        {
            ToggleMarkerHighlight(MarkerSpot.Type.EnemyShip, mode);
        }
        
        public void LegendaryHover_Repair(bool mode)
        {
            ToggleMarkerHighlight(MarkerSpot.Type.Repair, mode);
        }

        public void LegendaryHover_Lootbox(bool mode)
        {
            ToggleMarkerHighlight(MarkerSpot.Type.LootBox, mode);
        }
        
        /// <summary>
        /// Blocked during a tutorial scenario, so only the region map can be opened then.
        /// </summary>
        public void OpenWorldMap()
        {
            if (QuestsAccessor.IsScenarioTutorial)
            {
                return;
            }
            
            OpenMap(MapMode.World);
        }

        public void OpenRegionMap()
        {
            OpenMap(MapMode.Region);
        }
        
        /// <summary>
        /// The header shows "World Map" or the current region's name. The active mode's button
        /// takes the inactive colour, the other goes white, and the travel setup panel is closed on
        /// every switch.
        /// </summary>
        private void OpenMap(MapMode mapMode)
        {
            _mapHeader.text = mapMode == MapMode.World ? "World Map" : _currentRegion.Name ?? "";

            _worldMapButtonImage.color = mapMode == MapMode.World ? _mapButtonInactiveColor : Color.white;
            _regionMapButtonImage.color = mapMode == MapMode.World ? Color.white : _mapButtonInactiveColor;
            
            _worldMapCG.SetVisibility(mapMode == MapMode.World);
            _regionMapCG.SetVisibility(mapMode == MapMode.Region);

            _guiTravelSetup.OnTravelSetupShow(false);
        }
        
        /// <summary>
        /// Ignored while travelling, so the destination token that OnTravelProgress moves toward
        /// cannot change mid-trip.
        /// </summary>
        private void SelectRegion(ScenarioRegionID selectedRegionID)
        {
            if (_travelSystem.IsTravelling.Value)
            {
                return;
            }

            _guiTravelSetup.OnTravelSetupShow(false);
            _currentSelectedRegion = _travelSystem.RegionsData.Find(t => t.ScenarioRegionID == selectedRegionID);
            _guiRegionInfo.SetInfo(_currentSelectedRegion);
            _guiRegionInfo.UpdateTravelAvailabilityState(_travelSystem.CurrentRegionID.Value);
            _guiDestinationRegion = _guiRegions.Find(t => t.ScenarioRegionID == selectedRegionID);

            var highlightedRegionID = _currentRegion == null ? ScenarioRegionID.None : _currentRegion.ScenarioRegionID;
            for (var i = 0; i < _guiRegions.Count; i++)
            {
                _guiRegions[i].SetState(selectedRegionID, highlightedRegionID);
            }
        }

        /// <summary>
        /// Spawns one terrain sprite per terrain presenter on the island prefab. The size
        /// expression cancels to 4096 times the scale factor on each axis, so with a factor of
        /// 0.125 every sprite is 512 units wide whatever the terrain's size.
        /// </summary>
        private List<GUIRegionObject> SpawnIslandsTerrains(WorldObjectMarker marker)
        {
            var result = new List<GUIRegionObject>();
            var worldIsland = marker.WorldObjectParams.WorldObjectPrefab as Island;
            for (var i = 0; i < worldIsland.TerrainOnMapPresenters.Count; i++)
            {
                var guiTerrain = Instantiate(_guiRegionObjectPrefab, _regionObjectsRoot);

                var terrain = worldIsland.TerrainOnMapPresenters[i].GetComponentInChildren<Terrain>();
                
                if (terrain == null)
                {
                    Debug.Log($"No terrain for {worldIsland.TerrainOnMapPresenters[i]}");
                }
                
                var terrainSize = terrain.terrainData.size;
                
                var sizeOnMap = new Vector2( terrainSize.x / _worldSize.x * (_worldSize.x) * _globalMapScaleFactorToWorld_X * (4096f/terrainSize.x),
                    terrainSize.z / _worldSize.y * (_worldSize.y) * _globalMapScaleFactorToWorld_Y * (4096f/terrainSize.z));

                // The presenter's local offset is transformed by the prefab island's transform and
                // added to the marker's world position to give the world position of that terrain
                // piece.
                var localPos = worldIsland.transform.TransformPoint(worldIsland.TerrainOnMapPresenters[i].transform.localPosition);
                var pos = marker.WorldPos + localPos;
                
                guiTerrain.Rect.localPosition = new Vector3(pos.x * _globalMapScaleFactorToWorld_X, pos.z * _globalMapScaleFactorToWorld_Y, 0f);
                guiTerrain.Rect.localRotation = Quaternion.Euler(0f, 0f, worldIsland.TerrainOnMapPresenters[i].YEuler);
                // The relative position is stored so RepositionObjectsOnMap can place the sprite
                // again after a resolution change without the world data.
                guiTerrain.Init(marker, AbsPosToRelative(_worldSize, pos), worldIsland.TerrainOnMapPresenters[i].TerrainSprite, worldIsland.TerrainOnMapPresenters[i].TerrainSpriteWater, sizeOnMap, _regionObjectsRoot);
                guiTerrain.name = $"{marker.name}_Terrain_{i}";

                result.Add(guiTerrain);
            }
            return result;
        }

        /// <summary>
        /// Divides world X and Z by the world size and drops Y; for example, (1024, _, 2048) in a
        /// 4096x4096 world gives (0.25, 0, 0.5).
        /// </summary>
        private Vector3 AbsPosToRelative(Vector2 size, Vector3 pos)
        {
            var s = new Vector3(size.x, 0f, size.y);
            return new Vector3(pos.x / s.x, 0f, pos.z / s.z);
        }

        /// <summary>
        /// Once initialised, this runs every frame, even while the canvas is hidden.
        /// </summary>
        private void Update()
        {
            if (!isInitiated)
            {
                return;
            }
            
            CheckResolution();
            UpdatePlayerShipOnMap();
            UpdateDynamicMarkersPositionsOnMap();
        }

        /// <summary>
        /// The previous size starts at zero, so the first call always recomputes; after that, any
        /// change in screen width or height recomputes the scale factors and places every map
        /// object again.
        /// </summary>
        private void CheckResolution()
        {
            if (Math.Abs(_prevScreenHeight - Screen.height) > 1e-05f ||
                Math.Abs(_prevScreenWidth - Screen.width) > 1e-05f)
            {
                _prevScreenWidth = Screen.width;
                _prevScreenHeight = Screen.height;
                CalcGlobalScaleFactor();
                RepositionObjectsOnMap();
            }
        }

        /// <summary>
        /// Terrain sprites are rebuilt from their stored relative positions, and marker icons from
        /// their spot's world position through the new factors.
        /// </summary>
        private void RepositionObjectsOnMap()
        {
            foreach (var guiRegionObject in _guiRegionObjects)
            {
                guiRegionObject.Rect.localPosition =
                    new Vector3(guiRegionObject.RelativePos.x * _regionRootRect.rect.width * _regionMapRect.lossyScale.x,
                        guiRegionObject.RelativePos.z * _regionRootRect.rect.height * _regionMapRect.lossyScale.y, 0f);
            }

            foreach (var guiMarkerSpotEntry in _guiMarkerSpotEntries)
            {
                guiMarkerSpotEntry.Rect.localPosition = WorldPosToMapPos(guiMarkerSpotEntry.MarkerSpotStateContainer.MarkerSpot.transform
                    .position);
            }
            
            UpdatePlayerShipOnMap();
        }

        /// <summary>
        /// The motor's position is not used; the fog reveal reads the ship's map position set by
        /// UpdatePlayerShipOnMap.
        /// </summary>
        private void OnShipStepPos(Vector3 shipPosWorld)
        {
            OnShipStepPosForFog();
        }
        
        /// <summary>
        /// The ship's map position is truncated to an integer cell, and each cell is revealed at
        /// most once per region. The point then goes through world space into the fog rect's local
        /// space, because the fog stamp is computed in that space.
        /// </summary>
        private void OnShipStepPosForFog(bool smooth = true)
        {
            var shipMapPos = (Vector2)_playerShipRoot.localPosition;
            var shipMapPosInt = new Vector2Int((int)shipMapPos.x, (int)shipMapPos.y);
            if (FogRevealedPositions[_travelSystem.CurrentRegionID.Value].Contains(shipMapPosInt))
            {
                return;
            }

            FogRevealedPositions[_travelSystem.CurrentRegionID.Value].Add(shipMapPosInt);
            
            var pointWorldSpace = _regionObjectsRoot.TransformPoint(shipMapPos);
            var pointFogLocalSpace = _fogRectTransform.InverseTransformPoint(pointWorldSpace);
            
            StartCoroutine(RevealFogAtPositionRegister(_travelSystem.CurrentRegionID.Value, new List<Vector2> { pointFogLocalSpace }, smooth ? _fogCoroutinePixelPerFrame : int.MaxValue));
        }

        /// <summary>
        /// The flag sprite mirrors on Y when the ship faces west, meaning a negative dot product
        /// with east. The rotatable sprite uses negative yaw because UI Z rotation runs
        /// counter-clockwise, so a 90° (east) heading becomes -90°, a clockwise turn on screen.
        /// </summary>
        private void UpdatePlayerShipOnMap()
        {
            _playerShipRoot.localPosition = WorldPosToMapPos(_shipRefs.EntityTransform.position);
            _playerDotToEast = Vector3.Dot(_shipRefs.EntityTransform.forward, Vector3.right);
            _playerShipSprite.localRotation = Quaternion.Euler(0,  _playerDotToEast > 0 ? 0 : 180, 0);
            _playerShipSpriteRotatable.localRotation = Quaternion.Euler(0, 0, -_shipRefs.EntityTransform.eulerAngles.y);
        }

        /// <summary>
        /// Runs every frame so icons follow moving marker spots such as ships; entries without a
        /// container are skipped.
        /// </summary>
        private void UpdateDynamicMarkersPositionsOnMap()
        {
            for (var i = 0; i < _guiMarkerSpotEntries.Count; i++)
            {
                if (_guiMarkerSpotEntries[i].MarkerSpotStateContainer == null)
                {
                    continue;
                }
                
                _guiMarkerSpotEntries[i].Rect.localPosition = WorldPosToMapPos(_guiMarkerSpotEntries[i].MarkerSpotStateContainer.MarkerSpot.transform
                    .position);
            }
        }

        /// <summary>
        /// Runs the fog reveals one at a time by waiting on the running process before starting a
        /// new one. StartCoroutine runs the process until its first yield, so if it finished
        /// synchronously the flag is already true and _fogCoroutine stays null.
        /// </summary>
        private IEnumerator RevealFogAtPositionRegister(ScenarioRegionID regionID, List<Vector2> positions, int pixelsPerFrame)
        {
            while (_fogCoroutine != null)
            {
                yield return _fogCoroutine;
            }
            _fogProcessCompleted = false;
            var fogCoroutine = StartCoroutine(RevealFogAtPositionProcess(regionID, positions, pixelsPerFrame));
            if (!_fogProcessCompleted)
            {
                _fogCoroutine = fogCoroutine;
            }
        }

        /// <summary>
        /// For each position, stamps the cutout scaled by the multiplier onto the fog pixels. Each
        /// pixel's alpha becomes the lower of its current value and the sampled cutout alpha, so
        /// fog can only clear. The touched index range is then uploaded to the GPU.
        /// </summary>
        private IEnumerator RevealFogAtPositionProcess(ScenarioRegionID regionID, List<Vector2> positions, int pixelsPerFrame)
        {
            var lowestStartID = int.MaxValue;
            var highestEndID = int.MinValue;
            
            for (var i = 0; i < positions.Count; i++)
            {
                var posX = positions[i].x;
                var posY = positions[i].y;

                float startX = posX - _fogCutoutWidthCached * _fogCutoutAreaMultiplier * 0.5f;
                float startY = posY - _fogCutoutHeightCached * _fogCutoutAreaMultiplier * 0.5f;
                float endX = startX + _fogCutoutWidthCached * _fogCutoutAreaMultiplier;
                float endY = startY + _fogCutoutHeightCached * _fogCutoutAreaMultiplier;
                
                // The offset by half the rect size assumes positions are relative to the fog
                // rect's centre. With a 1000-wide rect, a 512-wide texture, x = 0 and a 192-unit
                // stamp, the pixel range is 206 to 305.
                var uvStartX = (startX + _fogRectTransform.rect.width * 0.5f) / _fogRectTransform.rect.width;
                var uvStartY = (startY + _fogRectTransform.rect.height * 0.5f) / _fogRectTransform.rect.height;
                var uvEndX = (endX + _fogRectTransform.rect.width * 0.5f) / _fogRectTransform.rect.width;
                var uvEndY = (endY + _fogRectTransform.rect.height * 0.5f) / _fogRectTransform.rect.height;
                
                var xPixelIDStart = (int)(_fogTextureWidthCached * uvStartX);
                var yPixelIDStart = (int)(_fogTextureHeightCached * uvStartY);
                var xPixelIDEnd = (int)(_fogTextureWidthCached * uvEndX);
                var yPixelIDEnd = (int)(_fogTextureHeightCached * uvEndY);

                var pixelsPerFrameCounter = 0;
                
                // Rows and columns that fall outside the texture are skipped, so stamps near the
                // edge are clipped rather than wrapped.
                for (var y = yPixelIDStart; y < yPixelIDEnd; y++)
                {
                    if (y < 0 || y >= _fogTextureHeightCached)
                    {
                        continue;
                    }
                    
                    for (var x = xPixelIDStart; x < xPixelIDEnd; x++)
                    {
                        if (x < 0 || x >= _fogTextureWidthCached)
                        {
                            continue;
                        }

                        pixelsPerFrameCounter++;

                        var pixelID = y * _fogTextureWidthCached + x;

                        if (pixelID < lowestStartID)
                        {
                            lowestStartID = pixelID;
                        }
                        
                        if (pixelID > highestEndID)
                        {
                            highestEndID = pixelID;
                        }

                        // Nearest-neighbour sampling: the pixel's fraction across the stamp picks
                        // the matching cutout texel.
                        var pixelOnCutoutU = (float) (x - xPixelIDStart) / (xPixelIDEnd - xPixelIDStart);
                        var pixelOnCutoutV = (float) (y - yPixelIDStart) / (yPixelIDEnd - yPixelIDStart);
                        
                        var prevAlpha = FogPixels[regionID][pixelID].a;

                        var cutoutPixelAlpha = FogCutoutPixels[regionID][(int) (pixelOnCutoutV * _fogCutoutHeightCached) * _fogCutoutWidthCached +
                                                         (int) (pixelOnCutoutU * _fogCutoutWidthCached)].a;

                        if (cutoutPixelAlpha < prevAlpha)
                        {
                            prevAlpha = cutoutPixelAlpha;
                        }
                        
                        FogPixels[regionID][pixelID].a = prevAlpha;
                        FogPixelsAlpha[regionID][pixelID] = prevAlpha;
                        
                        // The counter restarts for each position and counts only in-texture
                        // pixels, so a frame processes at most the budgeted number of pixels for
                        // the current stamp.
                        if (pixelsPerFrameCounter >= pixelsPerFrame)
                        {
                            pixelsPerFrameCounter = 0;
                            yield return null;
                        }
                    }
                }
            }

            // The range is non-empty only if at least one pixel was touched. It covers lowest to
            // highest index inclusive, so 1000 to 1499 uploads 500 floats, at the same offset in
            // the source array and the buffer.
            if (lowestStartID <= highestEndID)
            {
                var commandBuffer = new CommandBuffer();
                commandBuffer.SetExecutionFlags(CommandBufferExecutionFlags.AsyncCompute);
                commandBuffer.SetBufferData(_pixelsAlphaBuffer[regionID], FogPixelsAlpha[regionID], lowestStartID, lowestStartID,
                    highestEndID - lowestStartID + 1);

                Graphics.ExecuteCommandBufferAsync(commandBuffer, ComputeQueueType.Default);
            }

            // Clearing _fogCoroutine releases any reveal waiting in RevealFogAtPositionRegister.
            _fogProcessCompleted = true;
            _fogCoroutine = null;
        }

        /// <summary>
        /// Writes identical text to both ship tooltips; the crew figure is the alive-worker count
        /// minus one, so 5 workers show "Crew of 4 souls".
        /// </summary>
        private void OnWorkersCountChanged(int v)
        {
            var header = _shipName;
            var body = $"Led by {_captainName}\n";
            body += $"Crew of {v-1} souls";
            
            _playerTokenTooltip.TooltipData.Header = _playerRegionTokenTooltip.TooltipData.Header = header;
            _playerTokenTooltip.TooltipData.Body = _playerRegionTokenTooltip.TooltipData.Body = body;
        }
        
        /// <summary>
        /// World Y is dropped and world Z becomes map Y, so map positions ignore height.
        /// </summary>
        private Vector2 WorldPosToMapPos(Vector3 worldPos)
        {
            var resultV3 = worldPos;
            resultV3.x *= _globalMapScaleFactorToWorld_X;
            resultV3.z *= _globalMapScaleFactorToWorld_Y;
            return new Vector2(resultV3.x, resultV3.z);
        }
        
        /// <summary>
        /// Inverse of WorldPosToMapPos, returning a point on the Y = 0 plane.
        /// </summary>
        private Vector3 MapPosToWorldPos(Vector2 mapPos)
        {
            return new Vector3(mapPos.x / _globalMapScaleFactorToWorld_X, 0f, mapPos.y / _globalMapScaleFactorToWorld_Y)
            {
                y = 0
            };
        }
        
        public void OnPointerDown(PointerEventData eventData)
		{
		}
        
		public void OnPointerUp(PointerEventData _data)
		{
            
		}
        
		/// <summary>
		/// The mouse delta is divided by the canvas scale to convert screen pixels into canvas
		/// units; at scale 0.5, a 10-pixel move pans 20 units. m_currentDragPosition must already
		/// hold the previous mouse position.
		/// </summary>
		private void ProcessDrag()
		{
			var newMousePosition = Input.mousePosition;
			var posDif = (newMousePosition - m_currentDragPosition) / _canvasRect.transform.localScale.x;

            var newPos = _regionMapRect.localPosition + posDif;

            ClampPosition(newPos);
            m_currentDragPosition = newMousePosition;
		}

        /// <summary>
        /// The limits depend on the map's localScale, so the current position is clamped again
        /// after each zoom.
        /// </summary>
        public void ClampOnZoom()
        {
            ClampPosition(_regionMapRect.localPosition);
        }

        /// <summary>
        /// The limits keep the scaled map covering the mask. With a 2000-wide map at scale 1, pivot
        /// 0.5 and an 800-wide mask, m_leftLimit is 600 and m_rightLimit is -600, so x stays within
        /// ±600. The X scale is also used for the vertical limits.
        /// </summary>
        public void ClampPosition(Vector3 newPos)
        {
            m_leftLimit = _regionMapRect.localScale.x * _regionMapRect.sizeDelta.x * _regionMapRect.pivot.x - _maskRect.sizeDelta.x * 0.5f;
            m_rightLimit = _maskRect.sizeDelta.x * 0.5f - (_regionMapRect.localScale.x * _regionMapRect.sizeDelta.x * (1 - _regionMapRect.pivot.x));
            m_bottomLimit = _regionMapRect.localScale.x * _regionMapRect.sizeDelta.y * _regionMapRect.pivot.y - _maskRect.sizeDelta.y * 0.5f;
            m_topLimit = _maskRect.sizeDelta.y * 0.5f - (_regionMapRect.localScale.x * _regionMapRect.sizeDelta.y * (1 - _regionMapRect.pivot.y));
            newPos.x = Mathf.Clamp(newPos.x, m_rightLimit, m_leftLimit);
            newPos.y = Mathf.Clamp(newPos.y, m_topLimit, m_bottomLimit);
            _regionMapRect.localPosition = newPos;
        }
    }
}
