/*
 * Central hub for the in-game GUI. Init finds the tooltip manager, sets the mouse cursor whenever
 * the input module's hovered ID changes, initialises window toggle buttons and the character
 * window. Other systems call the hub, and it forwards each request to a panel that it holds by
 * serialized reference. Game over and victory both switch the game mode, clear the current save
 * and fade the tile transition in. Only when the fade completes does the matching callback pass
 * the result to ScoreData, so the game-over reason must be stored before the fade starts.
 */
using Game;
using Hoverable;
using BranoTo;
using Ship;
using Sirenix.OdinInspector;
using System.Linq;
using GUISidePanel;
using Tile;
using UIEventsTasks;
using UITutorial;
using UniRx;
using UnityEngine;

public class GUIHub : MonoSingleton<GUIHub>
{
    [SerializeField] HoverableCursor[] _hoverableCursors;
    [SerializeField] Texture2D _defaultCursor;

    [SerializeField] private RectTransform _rect;
    public RectTransform Rect => _rect;

    [SerializeField] private GameMenu _gameMenu;
    [SerializeField] private GUITileTransition _guiTileTransition;
    [SerializeField] private GUIEvents guiEvents;
    [SerializeField] private GUIInk _guiInkEvents;
    public GUIInk GUIInkEvents => _guiInkEvents;

    [SerializeField] private GameObject _tooltipManagerPrefab;

    [Header("Windows")]
    [SerializeField] private CharacterWindow _characterGUI;

    [SerializeField] private Canvas _draggableObjectsHolder;
    public Canvas DraggableObjectsHolder => _draggableObjectsHolder;

    [SerializeField] private Crew.View.CrewView _crewView;
    [SerializeField] public GUITopPanel GuiTopPanel;
    [SerializeField] private GUITutorialPointersHandler _tutorialPointersHandlerPrefab;

    /// <summary>
    /// Reads only the x component of the rect's local scale, so it stands for the canvas scale only
    /// while that scale is uniform.
    /// </summary>
    public float CanvasScale => Rect.transform.localScale.x;

    public TooltipManager TooltipManager { get; private set; }

    /// <summary>
    /// Found in Init; if no module is present, Init logs an error and carries on.
    /// </summary>
    MLInputModule _mlInputModule;

    /// <summary>
    /// Holds the reason given to ShowGameOver until the fade-in callback reads it, because that
    /// callback takes no arguments.
    /// </summary>
    private GameOverReason _gameOverReason;

    public void Init(bool pauseOnStart,
        Sailors.WorkersRegistry workersRegistry,
        ShipResources.ShipResourcesHolder shipResourcesHolder,
        Stats.SailorSkillsData _sailorSkillsData,
        Stats.SailorSpecializationsData specializationsData)
    {
        TooltipManager = FindObjectOfType<TooltipManager>();
        // AddTo ties the subscription to this object's lifetime, so cursor updates stop when the
        // hub is destroyed.
        FindObjectOfType<MLInputModule>().CurrentHoverableID.Subscribe(OnHoverableIDChange).AddTo(this);

        _mlInputModule = FindObjectOfType<MLInputModule>();
        if (!_mlInputModule)
        {
            Debug.LogError("Can't find MLInputModule");
        }

        // Only toggle buttons present in the scene at this moment are initialised; buttons created
        // later are not reached by this loop.
        foreach (WindowToggleButton wtb in FindObjectsOfType<WindowToggleButton>())
            wtb.Init();

        _characterGUI.Init(workersRegistry, shipResourcesHolder, _sailorSkillsData, specializationsData);
    }

    public void SpawnTutorialPointers(Quests.QuestsHolder questsHolder)
    {
        GUITutorialPointersHandler tutorialPointersHandler = Instantiate(_tutorialPointersHandlerPrefab, transform);
        tutorialPointersHandler.Init(questsHolder);
    }

    private void OnHoverableIDChange(Hoverable.HoverableID hoverableID)
    {
        // Picks the first cursor entry whose ID matches, so with duplicate IDs the later entries
        // are never chosen. If nothing matches, the default cursor is set with the same hotspot.
        HoverableCursor hoverableCursor = _hoverableCursors.FirstOrDefault(t => t.HoverableID == hoverableID);
        if(hoverableCursor == null)
        {
            Cursor.SetCursor(_defaultCursor, new Vector2(-1f, 1f), CursorMode.Auto);
            return;
        }
        Cursor.SetCursor(hoverableCursor.Cursor, new Vector2(-1f, 1f), CursorMode.Auto);
    }

    public void ShowCharacterWindow(Sailor sailor)
    {
        _characterGUI.OpenSailorInfo(sailor);
    }
    public void AddEvent(Transform worldTransform, GUIEventID eventID, int v = 0, Vector3 offset = default)
    {
        guiEvents.AddEvent(worldTransform, eventID, v, offset);
    }

    public void ShowGameOver(GameOverReason gameOverReason)
    {
        // Stored first, because OnFadedInFromGameOver reads it only after the fade has finished.
        _gameOverReason = gameOverReason;
        Game.GameMode.Me.SwitchGameMode(GameModeID.EndGameScreen);
        Debug.Log("Game over");
        // The current save is cleared before the fade starts, whether or not the score step later
        // runs.
        FindObjectOfType<SaveSystem.SaveSystemCore>().ClearCurrentSave();
        _guiTileTransition.FadeIn(OnFadedInFromGameOver, "Game over", true);
    }
    public void ShowVictory()
    {
        Game.GameMode.Me.SwitchGameMode(GameModeID.EndGameScreen);
        Debug.Log("Victory");
        FindObjectOfType<SaveSystem.SaveSystemCore>().ClearCurrentSave();
        _guiTileTransition.FadeIn(OnFadedInFromVictory, "Victory", true);
    }
    /// <summary>
    /// Runs as the fade-in callback and gives ScoreData the reason before OnGameOver, so the score
    /// step can see it.
    /// </summary>
    private void OnFadedInFromGameOver()
    {
        ScoreData data = FindObjectOfType<ScoreData>();
        data.SetGameOverReason(_gameOverReason);
        data.OnGameOver();
    }
    private void OnFadedInFromVictory()
    {
        FindObjectOfType<ScoreData>().OnVictory();
    }

    public void ToMainMenu()
    {
        _gameMenu.BackToMainMenu(false);
    }
    public void OpenCrewInTravel()
    {
        _crewView.Show();
    }
}
