/*
 * Spawns and animates floating feedback text for values such as hit points, damage, morale,
 * fatigue and authority. AddEvent drops zero values, and during combat also crew morale and
 * fatigue, then instantiates a prefab under _root and chooses text, color and size for the event
 * kind. World-anchored kinds get an invisible dummy object parented to the player ship, kept in a
 * list parallel to the event list, and Update projects each dummy to the screen every frame with
 * distance-based scaling. Screen kinds have one slot each, anchored to a fixed root and replaced
 * by any newer event of that kind. Init must run before any event is added, because it resolves
 * the camera from the player ship.
 */
using System;
using System.Collections.Generic;
using Combat.Naval;
using Ship;
using UnityEngine;
using UnityEngine.Serialization;

namespace UIEventsTasks
{
    public class GUIEvents : MonoBehaviour
    {
        /// <summary>
        /// Used for every kind that IsEventWorld accepts.
        /// </summary>
        [SerializeField] private GUIEvent _eventWorldPrefab;
        /// <summary>
        /// Used for the three slot kinds: crew morale, crew fatigue and authority.
        /// </summary>
        [SerializeField] private GUIEvent _eventScreenPrefab;
        [SerializeField] private RectTransform _root;
        [SerializeField] private RectTransform _moraleRoot;
        [SerializeField] private RectTransform _crewFatigueRoot;
        [SerializeField] private RectTransform _authorityRoot;

        [SerializeField] private Color _colorHullDamage       = new Color( .64f, .64f, .64f );
        [SerializeField] private Color _colorSailsDamage      = new Color( .94f, .97f, 1f );
        [SerializeField] private Color _colorGunsDamage       = new Color( .75f, .55f, .33f );
        [SerializeField] private Color _colorMoraleDamage     = new Color( 0f,   .8f,  1f );
        [SerializeField] private Color _colorHPIncrease       = new Color( 0f, 1f, 0f );
        [SerializeField] private Color _colorHPDecrease       = new Color( 1f, 0f, 0f );
        [SerializeField] private Color _colorMoraleIncrease   = new Color( .05f, .44f, 1f );
        [SerializeField] private Color _colorMoraleDecrease   = new Color( 1, .46f, .23f );
        [SerializeField] private Color _colorCrewFatigueIncrease = new Color( .69f, .67f, 0.01f );
        [SerializeField] private Color _colorCrewFatigueDecrease = new Color( .69f, .67f, 0.01f );
        [SerializeField] private Color _colorAuthorityIncrease = new Color( .05f, .44f, 1f );
        [SerializeField] private Color _colorAuthorityDecrease = new Color( 1, .46f, .23f );
        [SerializeField] private Color _colorFail             = new Color( 1f, 0f, 0f );
        [SerializeField] private Color _colorCritFail         = new Color( 1f, 0f, 0f );
        [SerializeField] private Color _colorSailorDead       = new Color( 1f, 0f, 0f );

        /// <summary>
        /// Index i here and index i in _eventsWorldDummies describe the same event; entries are
        /// appended together and removed together.
        /// </summary>
        private List<GUIEvent>  _eventsWorld      = new List<GUIEvent>();
        private List<Transform> _eventsWorldDummies = new List<Transform>();
        /// <summary>
        /// Each slot holds the single live screen event of its kind; once the element is destroyed,
        /// the field tests false through Unity's object equality.
        /// </summary>
        private GUIEvent _eventMorale;
        /// <summary>
        /// Despite its name, this slot holds crew fatigue events.
        /// </summary>
        private GUIEvent _eventShipHealth;
        private GUIEvent _eventAuthority;

        private Camera    _camera;
        private Transform _cameraTransform;


        private PlayerShipRefs playerShipRefs;

        public void Init()
        {
            // Needs a PlayerShipRefs in the scene; FindObjectOfType returns null when there is
            // none, and the next line then throws.
            playerShipRefs = FindObjectOfType<PlayerShipRefs>();
            _camera = playerShipRefs.Get<CameraControl.CameraControl>().Camera;
            _cameraTransform = _camera.transform;
        }

        /// <summary>
        /// v is the signed amount to show; a non-zero offset replaces the automatic placement
        /// offset for world events.
        /// </summary>
        public void AddEvent( Transform worldTransform, GUIEventID eventID, int v = 0, Vector3 offset = default )
        {
            // Zero changes are not shown, except sailor deaths, which carry no amount.
            if ( v == 0 && eventID != GUIEventID.SailorDead )
                return;

            if ( CombatHandler.IsInCombat.Value )
            {
                // Crew morale and fatigue popups are suppressed in combat, while other kinds still
                // appear.
                if ( eventID == GUIEventID.CrewMorale || eventID == GUIEventID.CrewFatigue )
                    return;
            }

            var e = Instantiate( GetEventPrefab( eventID ), _root );

            string text     = "";
            var    size     = 1f;
            Color  colorMsg = Color.white;

            if ( IsEventWorld( eventID ) )
            {
                // The dummy is parented to the ship's entity transform, so it gives a world anchor
                // that moves with the ship even after the source transform is gone.
                GameObject o = new GameObject();
                o.transform.SetParent(playerShipRefs.EntityTransform);
                // An explicit offset wins; Vector3.zero means AddPositionOffset is used, which is
                // random only for sailor deaths and battle damage.
                o.transform.position = worldTransform.position + (offset == Vector3.zero ? AddPositionOffset(eventID) : offset);
                _eventsWorldDummies.Add(o.transform);
                _eventsWorld.Add( e );
                // The event is positioned, scaled and stepped once right away, so the first
                // rendered frame already shows it in place instead of waiting for Update.
                e.CachedTransform.position = _camera.WorldToScreenPoint( worldTransform.position );
                // For example, a camera 50 units away with MAXCameraDistance 100 evaluates the
                // zoom curve at 0.5.
                e.SetScaleFactor(e.ScaleZoomCurve.Evaluate(Vector3.Distance(worldTransform.position, _cameraTransform.position) / e.MAXCameraDistance));
                e.Do( MonoSingleton<GameTimeManager>.Me.DeltaTime );
            }

            if ( eventID == GUIEventID.CrewMorale )
            {
                // Destroying the previous morale popup leaves only the newest one on screen.
                if ( _eventMorale )
                    Destroy( _eventMorale.gameObject );
                _eventMorale                = e;
                _eventMorale.CachedTransform.position = _moraleRoot.position;
            }

            if (eventID == GUIEventID.CrewFatigue)
            {
                if (_eventShipHealth)
                    Destroy(_eventShipHealth.gameObject);
                _eventShipHealth = e;
                _eventShipHealth.CachedTransform.position = _crewFatigueRoot.position;
            }

            if (eventID == GUIEventID.Authority)
            {
                if (_eventAuthority)
                    Destroy(_eventAuthority.gameObject);
                _eventAuthority = e;
                _eventAuthority.CachedTransform.position = _authorityRoot.position;
            }

            // For HP, v 5 gives "+5hp" in the increase color and v -3 gives "-3hp" in the decrease
            // color.
            switch ( eventID )
            {
            case GUIEventID.None:                      break;
            case GUIEventID.HP:
                text     = $"{( v > 0 ? "+" : "" )}{v}hp";
                colorMsg = v > 0 ? _colorHPIncrease : _colorHPDecrease;
                break;
            case GUIEventID.CrewMorale:
                text     = $"{( v > 0 ? "+" : "" )}{v}";
                colorMsg = v > 0 ? _colorMoraleIncrease : _colorMoraleDecrease;
                break;
            case GUIEventID.CrewFatigue:
                text     = $"{( v > 0 ? "+" : "" )}{v}";
                colorMsg = v > 0 ? _colorCrewFatigueIncrease : _colorCrewFatigueDecrease;
                break;
                case GUIEventID.Authority:
                    text     = $"{( v > 0 ? "+" : "" )}{v}";
                    colorMsg = v > 0 ? _colorAuthorityIncrease : _colorAuthorityDecrease;
                    break;
            case GUIEventID.Fail:
                text     = "Failed task";
                colorMsg = _colorFail;
                break;
            case GUIEventID.FailCrit:
                text     = "Critical failed task\n\n";
                colorMsg = _colorCritFail;
                break;
            case GUIEventID.BattleDamage:
                text     = $"{v}";
                colorMsg = _colorHPDecrease;
                // Size is a font multiplier passed to Init, so 6 means six times the prefab's font
                // size.
                size     = 6f;
                break;
            case GUIEventID.BattleDamageCrit:
                text     = $"{v}";
                colorMsg = _colorHPDecrease;
                size     = 12f;
                break;
            case GUIEventID.SailorDead:               
                text     = "Sailor died";
                colorMsg = _colorSailorDead;
                size     = 4f;
                break;
            // These kinds put a minus sign in front, so a positive v of 12 reads "-12 hull".
            case GUIEventID.DamageHull:
                text     = $"-{v} hull";
                colorMsg = _colorHullDamage;
                size     = 6f;
                break;
            case GUIEventID.DamageSails:
                text     = $"-{v} sails hp";
                colorMsg = _colorSailsDamage;
                size     = 6f;
                break;
            case GUIEventID.DamageGuns:
                text     = $"-{v} guns hp";
                colorMsg = _colorGunsDamage;
                size     = 6f;
                break;
            case GUIEventID.DamageMorale:
                text     = $"-{v} morale";
                colorMsg = _colorMoraleDamage;
                size     = 6f;
                break;
            // No sign is added here, so the caller's sign appears exactly as given.
            case GUIEventID.DamageMoraleFromShipSystemStateLoss:
                text     = $"{v} morale (damaged system)";
                colorMsg = _colorMoraleDamage;
                size     = 6f;
                break;
            default:                                  throw new ArgumentOutOfRangeException( nameof(eventID), eventID, null );
            }

            // Init runs last, after the world event's first Do, and sets the TargetPosOffset that
            // Update uses for drift.
            e.Init( worldTransform, text, colorMsg, size );
        }

        private void Update() { DrawEvents(); }

        private void DrawEvents()
        {
            // Returns early when there is nothing to animate: no world events, and every slot
            // empty or destroyed.
            if ( _eventsWorld.Count == 0 && !_eventMorale && !_eventShipHealth && !_eventAuthority)
                return;

            // The loop walks backwards so that RemoveAt on index i does not shift entries still to
            // be visited.
            for ( int i = _eventsWorld.Count - 1; i >= 0; i-- )
            {
                // The screen position is the dummy position plus drift: halfway through its life,
                // an event with offset (0,2,0) is drawn at the dummy position plus (0,1,0).
                _eventsWorld[ i ].CachedTransform.position =
                    _camera.WorldToScreenPoint( _eventsWorldDummies[i].position + _eventsWorld[ i ].TargetPosOffset * _eventsWorld[ i ].LifeTimeNormalized );
                
   
                Vector3 lastConfirmedWorldPos = Vector3.zero;
                // When the source transform is missing or destroyed, the scaling distance falls
                // back to the last stored position.
                if (_eventsWorld[ i ].WorldTransform != null)
                {
                    lastConfirmedWorldPos = _eventsWorld[i].WorldTransform.position;
                }
                else
                {
                     lastConfirmedWorldPos = _eventsWorld[i].LastConfirmedWorldPosition;
                }
                _eventsWorld[ i ].SetScaleFactor(_eventsWorld[i].ScaleZoomCurve.Evaluate(Vector3.Distance(lastConfirmedWorldPos, _cameraTransform.position)
                                                                                         / _eventsWorld[ i ].MAXCameraDistance));
                _eventsWorld[ i ].Do( MonoSingleton<GameTimeManager>.Me.DeltaTime );

                // Both parallel entries are removed at the same index to keep the lists aligned.
                if ( _eventsWorld[ i ].IsDead )
                {
                    Destroy( _eventsWorld[ i ].gameObject );
                    _eventsWorld.RemoveAt( i );
                    Destroy( _eventsWorldDummies[i].gameObject );
                    _eventsWorldDummies.RemoveAt( i );
                }
            }

            // Screen slots drift from their fixed roots rather than from a world point; in later
            // frames a destroyed slot tests false, so this block stops running.
            if ( _eventMorale )
            {
                _eventMorale.CachedTransform.position =
                    _moraleRoot.position + _eventMorale.TargetPosOffset * _eventMorale.LifeTimeNormalized;
                _eventMorale.Do( MonoSingleton<GameTimeManager>.Me.DeltaTime );

                if ( _eventMorale.IsDead )
                    Destroy( _eventMorale.gameObject );
            }

            if (_eventShipHealth)
            {
                _eventShipHealth.CachedTransform.position =
                    _crewFatigueRoot.position + _eventShipHealth.TargetPosOffset * _eventShipHealth.LifeTimeNormalized;
                _eventShipHealth.Do(MonoSingleton<GameTimeManager>.Me.DeltaTime);

                if (_eventShipHealth.IsDead)
                    Destroy(_eventShipHealth.gameObject);
            }

            if (_eventAuthority)
            {
                _eventAuthority.CachedTransform.position =
                    _authorityRoot.position + _eventAuthority.TargetPosOffset * _eventAuthority.LifeTimeNormalized;
                _eventAuthority.Do(MonoSingleton<GameTimeManager>.Me.DeltaTime);

                if (_eventAuthority.IsDead)
                    Destroy(_eventAuthority.gameObject);
            }
        }

        /// <summary>
        /// Picks the world or screen prefab for the kind; None returns null.
        /// </summary>
        private GUIEvent GetEventPrefab( GUIEventID eventID )
        {
            switch ( eventID )
            {
            case GUIEventID.None:                                return null;
            case GUIEventID.HP:                                  return _eventWorldPrefab;
            case GUIEventID.Fail:                                return _eventWorldPrefab;
            case GUIEventID.FailCrit:                            return _eventWorldPrefab;
            case GUIEventID.BattleDamage:                        return _eventWorldPrefab;
            case GUIEventID.BattleDamageCrit:                    return _eventWorldPrefab;
            case GUIEventID.SailorDead:                          return _eventWorldPrefab;
            case GUIEventID.DamageHull:                          return _eventWorldPrefab;
            case GUIEventID.DamageGuns:                          return _eventWorldPrefab;
            case GUIEventID.DamageSails:                         return _eventWorldPrefab;
            case GUIEventID.DamageMorale:                        return _eventWorldPrefab;
            case GUIEventID.DamageMoraleFromShipSystemStateLoss: return _eventWorldPrefab;
            case GUIEventID.CrewMorale:                          return _eventScreenPrefab;
            case GUIEventID.Authority:                          return _eventScreenPrefab;
            case GUIEventID.CrewFatigue:                         return _eventScreenPrefab;
            default:                                             throw new ArgumentOutOfRangeException(nameof(eventID), eventID, null );
            }
        }

        /// <summary>
        /// Must match the world-prefab cases in GetEventPrefab, because only these kinds get a
        /// dummy and are projected again every frame.
        /// </summary>
        private bool IsEventWorld( GUIEventID eventID )
        {
            switch ( eventID )
            {
            case GUIEventID.HP:
            case GUIEventID.Fail:
            case GUIEventID.FailCrit:
            case GUIEventID.BattleDamage:
            case GUIEventID.BattleDamageCrit:
            case GUIEventID.SailorDead:
            case GUIEventID.DamageHull:
            case GUIEventID.DamageGuns:
            case GUIEventID.DamageSails:
            case GUIEventID.DamageMorale:
            case GUIEventID.DamageMoraleFromShipSystemStateLoss:
                return true;
            default: return false;
            }
        }
        /// <summary>
        /// Returns a random horizontal offset for sailor deaths and battle damage, and zero for
        /// every other kind.
        /// </summary>
        private Vector3 AddPositionOffset(GUIEventID eventID)
        {
            if (eventID == GUIEventID.SailorDead || eventID == GUIEventID.BattleDamage || eventID == GUIEventID.BattleDamageCrit)
            {
                var flatOffset2D = (eventID == GUIEventID.SailorDead || eventID == GUIEventID.BattleDamage ||
                                    eventID == GUIEventID.BattleDamageCrit)
                    ? UnityEngine.Random.insideUnitCircle * 5f
                    : Vector2.zero;
                var flatOffset = new Vector3(flatOffset2D.x, flatOffset2D.y, 0f);
                // The rotation maps the XY circle onto the horizontal XZ plane: a sample of (1,2)
                // becomes (1,0,-2), so points land within 5 units of the anchor at the same
                // height.
                return Quaternion.FromToRotation(Vector3.forward, Vector3.up) * flatOffset;
            }
            return default;
        }
    }
}
