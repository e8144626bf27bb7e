/*
 * Defines three things: serializable map-placement data for world objects, a ScriptableObject
 * catalogue that selects island, ship, POI and loot box entries by WorldObjectID, and a
 * WorldObject subtype that relays its interaction zone's events. Every GetFit method in the
 * catalogue keeps only entries with a SceneReference, matched either by exact ID or by a category
 * predicate from WorldObjectIDUtils. WorldObjectWithEncounterData subscribes to its
 * PlayerInteractZone in Init and unsubscribes in OnDisable. It re-raises the zone's events through
 * static events shared by every instance and reports interaction only while its marker is not
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace World
{

    /// <summary>
    /// Serializable record of where an object sits on the map and which params it uses. [field:
    /// SerializeField] lets Unity serialize the auto-property backing fields, and the private
    /// setters mean code outside the class changes values only through the Set methods.
    /// </summary>
    [Serializable]
    public class WorldObjectParamsWrapper
    {
        
        [field: SerializeField]
        public Vector3 MapPosition { get; private set; }
        
        [field:SerializeField]
        public Vector3 POIInteractZoneLocalPosition { get; private set; }
        
        /// <summary>
        /// Rotation is stored as three separate floats. SetEulers splits a Vector3 into them, so
        /// rebuilding the rotation means recombining EulersX, EulersY and EulersZ in that order.
        /// </summary>
        [field: SerializeField]
        public float EulersX { get; private set; }
        
        [field: SerializeField]
        public float EulersY { get; private set; }
        
        [field: SerializeField]
        public float EulersZ { get; private set; }
        
        [field: SerializeField]
        public WorldObjectParams WorldObjectParams { get; private set;  }

        public void SetEulers(Vector3 eulers)
        {
            EulersX = eulers.x;
            EulersY = eulers.y;
            EulersZ = eulers.z;
        }

        public void SetMapPosition(Vector3 pos)
        {
            MapPosition = pos;
        }

        public void SetPOIInteractZoneLocalPosition(Vector3 pos)
        {
            POIInteractZoneLocalPosition = pos;
        }

        public void SetParams(WorldObjectParams worldObjectParams)
        {
            WorldObjectParams = worldObjectParams;
        }
    }

    /// <summary>
    /// Sprite colletions
    /// </summary>
    [Serializable]
    public class WorldObjectParams_Sprites
    {
        /// <summary>
        /// The getters only expose the serialized sprites; they are assigned in the inspector and
        /// no code here changes them.
        /// </summary>
        public Sprite VisitedSpriteOnMap => _visitedSpriteOnMap;

        public Sprite UnVisitedSpriteOnMap => _unVisitedSpriteOnMap;
        
        public Sprite InteractedSpriteOnMap => _interactedSpriteOnMap;

        [SerializeField]
        private Sprite _visitedSpriteOnMap;
        
        [SerializeField]
        private Sprite _unVisitedSpriteOnMap;
        
        [SerializeField]
        private Sprite _interactedSpriteOnMap;
        
    }
    
    /// <summary>
    /// Scriptable object, use it to search for prefab reference according to enum type
    /// </summary>
    [CreateAssetMenu(menuName = "SO/World objects collection")]
    public class WorldObjectsData : ScriptableObject
    {
        /// <summary>
        /// Each list getter returns the serialized list itself, not a copy, so callers that add or
        /// remove entries change the asset's data.
        /// </summary>
        public List<IslandParams> Islands => _islands;
        
        [SerializeField]
        [Header("Islands")]
        private List<IslandParams> _islands = new List<IslandParams>();
        
        public List<Ship> Ships => _ships;

        [SerializeField]
        [Header("Ships")]
        private List<Ship> _ships = new List<Ship>();
        
        // For islands
        public List<POI> POIS => _pois;
        
        [SerializeField]
        [Header("POI")]
        private List<POI> _pois = new List<POI>();
        
        public List<Fort> Forts => _forts;

        [SerializeField]
        [Header("Forts")]
        private List<Fort> _forts = new List<Fort>();
        
        public List<LootBoxParams> Lootboxes => _lootboxes;

        [SerializeField]
        [Header("LootBoxes")]
        private List<LootBoxParams> _lootboxes = new List<LootBoxParams>();

        /// <summary>
        /// Resolves an island request in one of two modes. The three _COMMON IDs select a predicate
        /// that matches any island of that size class; any other ID matches only islands whose
        /// WorldObjectID equals it. Both modes skip islands without a SceneReference. For example,
        /// BI_COMMON selects IsBigIslandCommon, while a specific ID that no island carries yields
        /// an empty array, not null.
        /// </summary>
        public IslandParams[] GetFitIslands(WorldObjectID id)
        {
            Func<WorldObjectID, bool> check = null;

            // All islands of certain type
            if (id == WorldObjectID.BI_COMMON)
            {
                check = WorldObjectIDUtils.IsBigIslandCommon;
            }
            // These are separate ifs; when id is none of the three _COMMON values, check stays
            // null and the exact-ID branch below runs.
            if (id == WorldObjectID.MI_COMMON)
            {
                check = WorldObjectIDUtils.IsMediumIslandCommon;
            }
            if (id == WorldObjectID.SI_COMMON)
            {
                check = WorldObjectIDUtils.IsSmallIslandCommon;
            }

            // If common island is requested
            if (check is not null)
            {
                return
                    _islands
                        .Where(t => t.SceneReference is not null && check(t.WorldObjectID))
                        .ToArray();
            }
            
            // If specific island is requested
            return _islands
                .Where(t => t.SceneReference is not null && t.WorldObjectID == id)
                .ToArray();
        }
        
        /// <summary>
        /// Treats any ID whose name consists only of upper-case letters as a wildcard and returns
        /// every ship with a SceneReference; otherwise it returns only exact matches. char.IsUpper
        /// is false for '_' and for digits, so a name like ABC acts as a wildcard while A_B does
        /// not. An undefined enum value, which ToString renders as a number, never acts as one.
        /// </summary>
        public Ship[] GetFitShips(WorldObjectID shipID)
        {
            if (shipID.ToString().All(char.IsUpper))
            {
                return _ships.Where(t => t.SceneReference is not null).ToArray();
            }
            
            return _ships.Where(t => t.SceneReference is not null && t.WorldObjectID == shipID).ToArray();
        }
        
        /// <summary>
        /// Maps a POI category ID to its WorldObjectIDUtils predicate and filters by it. There is
        /// no exact-ID fallback, so an ID outside the listed categories returns null rather than an
        /// empty array, and callers have to handle null.
        /// </summary>
        public WorldObjectParams[] GetFitPOI(WorldObjectID id)
        {
            Func<WorldObjectID, bool> check = null;

            // Native settlements
            if (id == WorldObjectID.POI_ONISLANDS_NATIVES)
                check = WorldObjectIDUtils.IsPOI_ISLAND_NATIVES;
            
            // Each if assigns check only when id equals its constant, so for a given id the last
            // matching if decides the predicate.
            if (id == WorldObjectID.POI_ONISLANDS_TRADINGPOSTS)
                check = WorldObjectIDUtils.IsPOI_ISLAND_TRADINGPOST;
            
            if (id == WorldObjectID.POI_ONISLANDS_HUTS)
                check = WorldObjectIDUtils.IsPOI_ISLAND_HUT;
            
            // Imperial missions (solvable objectives)
            if (id == WorldObjectID.POI_ONISLANDS_IMPERAILMISSIONS)
                check = WorldObjectIDUtils.IsPOI_ISLAND_IMPERAILMISSION;
            
            // WoT strategic secrets
            if (id == WorldObjectID.POI_ONISLANDS_TEMPLES)
                check = WorldObjectIDUtils.IsPOI_ISLAND_TEMPLE;
            
            // Things to find
            if(id == WorldObjectID.POI_ONISLANDS_SHIPBAYS)
                check = WorldObjectIDUtils.IsShipInBay;
            if (id == WorldObjectID.POI_ONISLANDS_SHIPWRECKS)
                check = WorldObjectIDUtils.IsPOI_ISLAND_SHIPWRECK;
            
            if (id == WorldObjectID.POI_ONISLANDS_CLAMS)
                check = WorldObjectIDUtils.IsPOI_ISLAND_CLAMS;
            
            if (id == WorldObjectID.POI_ONISLANDS_FRUITS)
                check = WorldObjectIDUtils.IsPOI_ISLAND_FRUITS;
            
            if (id == WorldObjectID.POI_ONISLANDS_REPAIR_NATURAL)
                check = WorldObjectIDUtils.IsPOI_ISLAND_REPAIR_NATURAL;

            if (id == WorldObjectID.POI_ONISLANDS_REPAIR_ABANDONED_DOCKS)
                check = WorldObjectIDUtils.IsPOI_ISLAND_REPAIR_ABANDONED_DOCKS;

            if (id == WorldObjectID.POI_ONISLANDS_REPAIR_DRY_DOCK)
                check = WorldObjectIDUtils.IsPOI_ISLAND_REPAIR_DRY_DOCK;
            
            if (id == WorldObjectID.POI_ONISLANDS_BIGTUNA)
                check = WorldObjectIDUtils.IsPOI_ISLAND_BIGTUNA;
            
            if (id == WorldObjectID.POI_ONISLANDS_TIMBER_RAFTS)
                check = WorldObjectIDUtils.IsPOI_ISLAND_TIMBERRAFTS;
            
            // Rich man
            if (id == WorldObjectID.POI_ONISLANDS_RICHMAN)
                check = WorldObjectIDUtils.IsPOI_ISLAND_RICHMAN;
            
            // Imperial Colony
            if (id == WorldObjectID.POI_ONISLANDS_IMPERIAL_COLONY_SMALL)
                check = WorldObjectIDUtils.IsPOI_ISLAND_IMPERIAL_COLONY_SMALL;

            if (id == WorldObjectID.POI_ONISLANDS_IMPERIAL_COLONY_BIG)
                check = WorldObjectIDUtils.IsPOI_ISLAND_IMPERIAL_COLONY_BIG;

            // Fort
            if (id == WorldObjectID.POI_ONISLANDS_FORT_ENCOUNTER)
                check = WorldObjectIDUtils.IsPOI_ISLAND_FORT_ENCOUNTER;
            
            // Extra disembark
            if (id == WorldObjectID.EXTRA_DISEMBARK_OUTER_DOG)
                check = WorldObjectIDUtils.IsPOI_ISLAND_EXTRADISEMBARK_OUTER_DOG;
            if (id == WorldObjectID.EXTRA_DISEMBARK_FRONTIER_CUPCAKE)
                check = WorldObjectIDUtils.IsPOI_ISLAND_EXTRADISEMBARK_FRONTIER_CUPCAKE;
            if (id == WorldObjectID.EXTRA_DISEMBARK_SMUGGLERS_CUPCAKE)
                check = WorldObjectIDUtils.IsPOI_ISLAND_EXTRADISEMBARK_SMUGGLERS_CUPCAKE;

            
            
            // Ship bays run IsShipInBay over _ships, not _pois. The result is a Ship array
            // returned through array covariance as WorldObjectParams[], so storing a non-Ship
            // element into it would throw ArrayTypeMismatchException.
            if (id == WorldObjectID.POI_ONISLANDS_SHIPBAYS)
                return check is null ? null : _ships.Where(t => t.SceneReference is not null && check(t.WorldObjectID)).ToArray();
            
            // Every other category filters the POI list; a null check at this point means id
            // matched none of the ifs above.
            return check is null ? null : _pois.Where(t => t.SceneReference is not null && check(t.WorldObjectID)).ToArray();
        }

        /// <summary>
        /// Uses the same wildcard rule as GetFitShips: an all-upper-case name returns every loot
        /// box with a SceneReference, and any other name returns only exact matches. Nothing
        /// fitting gives an empty array.
        /// </summary>
        public LootBoxParams[] GetFitLootBox(WorldObjectID lootBoxID)
        {
            if (lootBoxID.ToString().All(char.IsUpper))
            {
                return _lootboxes.Where(t => t.SceneReference is not null).ToArray();
            }
            
            return _lootboxes.Where(t => t.SceneReference is not null && t.WorldObjectID == lootBoxID).ToArray();
        }
    }
    
    /// <summary>
    /// A WorldObject that carries encounter data and an optional PlayerInteractZone. It forwards
    /// the zone's per-instance events to static events, so a subscriber hears every such object's
    /// zone without holding references to the objects.
    /// </summary>
    public class WorldObjectWithEncounterData : WorldObject
    {
        [SerializeField]
        protected Encounters.WorldObjectEncountersData _worldObjectEncountersData;
        
        [SerializeField]
        protected PlayerInteractZone _playerInteractZone;

        public Encounters.WorldObjectEncountersData EncountersData => _worldObjectEncountersData;

        public PlayerInteractZone InteractZone => _playerInteractZone;
        
        /// <summary>
        /// Both static events start with an empty handler, so raising them with no subscribers
        /// needs no null check. Being static, their subscribers are shared across all instances and
        /// outlive any one object.
        /// </summary>
        public static event Action<bool> OnToggleShipInteractPossible = a => { };
        
        public static event Action<WorldObjectWithEncounterData> OnShipInInteractionZone = a => { };

        /// <summary>
        /// Returns right after base Init when the zone is missing or destroyed, since Unity's bool
        /// conversion is false in both cases; no handlers are attached then.
        /// </summary>
        public override void Init(WorldObjectMarker marker)
        {
            base.Init(marker);
            
            if(!InteractZone) 
                return;
            
            InteractZone.OnToggleShipInteractPossibleLocal += OnToggleDisembarkPossibleLocal;
            InteractZone.OnShipEnterZoneLocal += OnShipEnterZoneLocal;
            InteractZone.OnShipExitZoneLocal += OnShipExitZoneLocal;

            // When the marker is already passed, the zone is deactivated at once, but the three
            // handlers stay attached.
            if (marker.MarkerData.IsPassed.Value)
            {
                DisableInteractZone();
            }
        }

        /// <summary>
        /// Removes the same three handlers that Init added, with the same early return when there
        /// is no zone.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            
            if(!InteractZone) 
                return;
            
            InteractZone.OnToggleShipInteractPossibleLocal -= OnToggleDisembarkPossibleLocal;
            InteractZone.OnShipEnterZoneLocal -= OnShipEnterZoneLocal;
            InteractZone.OnShipExitZoneLocal -= OnShipExitZoneLocal;
        }

        /// <summary>
        /// Reports interaction as possible only if the zone allows it and the marker is not passed.
        /// For example, v true with IsPassed true raises false.
        /// </summary>
        private void OnToggleDisembarkPossibleLocal(bool v)
        {
            OnToggleShipInteractPossible(v && !WorldObjectMarker.MarkerData.IsPassed.Value);
        }

        private void OnShipEnterZoneLocal()
        {
            OnShipInInteractionZone(this);
        }

        /// <summary>
        /// Leaving raises the static event with null, in contrast to entering, which passes this
        /// object.
        /// </summary>
        private void OnShipExitZoneLocal()
        {
            OnShipInInteractionZone(null);
        }

        /// <summary>
        /// Checks the zone with Unity's bool conversion first, so objects without a zone, or with a
        /// destroyed one, ignore the call.
        /// </summary>
        public void DisableInteractZone()
        {
            if (InteractZone)
            {
                InteractZone.Deactivate();
            }
        }
        
        /// <summary>
        /// Overrides the base factory, so this kind of object gets a
        /// WorldObjectParamsWithEncounterData wrapper instead of the base wrapper type.
        /// </summary>
        public override WorldObjectParamsWrapper GetParamsWrapperInstance()
        {
            return new WorldObjectParamsWithEncounterData();
        }
    }
}
