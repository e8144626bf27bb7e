/*
 * Links a sailor's GameObject components to gameplay and handles its death. Init caches the task
 * worker, stats, traits, attributes and tooltip, plus pathfinding and appearance for living
 * sailors. After that, Update advances movement each frame whenever a pathfinding unit was cached.
 * KillSailor raises static death events that all sailors share and then notifies the sailor's
 * model. Dismissing the death notification destroys the object ten seconds later.
 */
using System;
using Stats;
using UnityEngine;
using Random = System.Random;

[Serializable]
[RequireComponent(typeof(Tasks.TaskWorker))]
public class Sailor : MonoBehaviour
{
    private Tasks.TaskWorker _taskWorker = null;
    private EldaTro.PathfindingUnit _pathfindingUnit = null;

    public string Name;
    public SailorModel SailorModelRef;
    public ushort UniqueID { get; private set; }
    public bool WasInCrew { get; set; }= true;

    public void SetUniqueID(ushort id)
    {
        UniqueID = id;
    }

    public Tasks.TaskWorker TaskWorker => _taskWorker;
    public EldaTro.PathfindingUnit PathfindingUnit => _pathfindingUnit;
    public SailorStats SailorStats { get; private set; }
    public Traits.SailorTraits SailorTraits { get; private set; }
    public Skills.SailorAttributes SailorAttributes { get; private set; }
    public RandomSailorAppearance RandomSailorAppearance { get; private set; }
    public GameSetup.SailorBackgroundParams BackgroundParams { get; set; }
    /// <summary>
    /// Static, so subscribers hear the deaths of every sailor. Both events start with empty
    /// handlers, so raising them with no subscribers does not throw.
    /// </summary>
    public static event Action<Sailor> OnSailorDead = (a) => { };
    public static event Action<Sailor> OnSailorDeadForEffects = (a) => { };

    public Ship.EntityRefs MasterShip { get; set; }
    
    public SailorRankID SailorRankID { get; set; }
    public ushort NameID { get; set; }


    public Sprite Portrait { get; set; }
    public Tooltip Tooltip { get; private set; }
    public SailorDamagedFrom LastDamagedFrom { get; private set; }
    
    public bool IsKilledSilent { get; set; }

    /// <summary>
    /// Call this before anything reads the component properties. When isAlive is false, the
    /// pathfinding unit and RandomSailorAppearance stay null and Update never moves the sailor.
    /// SailorTraits.Init runs in both cases, so a SailorTraits component must be present.
    /// </summary>
    public void Init(Data.Resourcer resourcer, bool isAlive)
    {
        _taskWorker = GetComponent<Tasks.TaskWorker>();
        if (isAlive)
        {
            _pathfindingUnit = GetComponent<EldaTro.PathfindingUnit>();
            this.RandomSailorAppearance = GetComponent<RandomSailorAppearance>();
        }
        SailorStats = GetComponent<SailorStats>();
        SailorTraits = GetComponent<Traits.SailorTraits>();
        SailorAttributes = GetComponent<Skills.SailorAttributes>();
        SailorTraits.Init(resourcer);
        
        Tooltip = GetComponentInChildren<Tooltip>();
    }

    private void Update()
    {
        // Unity's bool test on the component is false for null and for a destroyed unit.
        if (_pathfindingUnit)
        {
            _pathfindingUnit.ProcessMoving();
        }
    }

    /// <summary>
    /// OnSailorDead always fires. Silent kills skip the effects event and the GUI event. The model
    /// is told last in both cases.
    /// </summary>
    public void KillSailor()
    {
        OnSailorDead(this);
        if (!IsKilledSilent)
        {
            OnSailorDeadForEffects(this);
            MonoSingleton<GUIHub>.Me?.AddEvent(transform, UIEventsTasks.GUIEventID.SailorDead);
        }
        SailorModelRef.OnSailorDead();
    }
    
    public void OnDeathNotificationDismissed(Notifications.UINotificationEntry entry)
    {
        // Delay death to be sure that we deleted all the references to this sailor
        Invoke(nameof(TestScheduleDestroy), 10f);
        // Unsubscribing stops later delete clicks on this entry from calling the handler again.
        entry.OnDeleteClicked -= OnDeathNotificationDismissed;
    }

    /// <summary>
    /// Runs through Invoke by method name. It tells the model that the ragdoll is gone before the
    /// GameObject, and this component with it, is destroyed.
    /// </summary>
    public void TestScheduleDestroy()
    {
        SailorModelRef.OnRagdollDestroyed();
        Destroy(gameObject);
    }
    
    public void SetLastDamagedFrom(SailorDamagedFrom damagedFrom)
    {
        LastDamagedFrom = damagedFrom;
    }
    
    public void ShowBook()
    {
        MonoSingleton<GUIHub>.Me.ShowCharacterWindow(this);
    }
}
