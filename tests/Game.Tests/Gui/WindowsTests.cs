using Crew.View;
using Game.Tests.Start;
using Quests;
using ShipResources;
using UnityEngine;
using WorldMap;
using Xunit;

namespace Game.Tests.Gui
{
    public class WindowsTests
    {
        [Fact]
        public void ButtonsAndHotkeysOpenAndCloseTheWindowsEscapeClosesTheLastAndTooltipsFollowTheCursor()
        {
            using var game = new HostGame(1);
            game.Do("click IntroSkipAll");
            var crew = HostGame.Find<CrewView>();
            var resources = HostGame.Find<ShipResourcesGUI>();
            var journal = HostGame.Find<GUICaptainJournal>();
            var map = HostGame.Find<GUIWorldMap>();
            var menu = HostGame.Find<global::GameMenu>();

            // The side panel's buttons open windows over each other; Escape closes the last one opened.
            game.Do("click OpenCrewButton", "click ShipResourcesButton");
            Assert.Equal((true, true), (crew.IsActive, resources.IsActive));
            game.Do("key Escape");
            // Escape closes only the window opened last, so the crew window stays open.
            Assert.Equal((true, false), (crew.IsActive, resources.IsActive));

            // A hotkey's window hides the others; J and Q open the journal's two tabs, the second press closes it.
            game.Do("key J");
            Assert.Equal((false, true, CaptainJournalTabID.Info), (crew.IsActive, journal.IsActive, journal.CurrentTabID));
            game.Do("key Q");
            Assert.Equal((true, CaptainJournalTabID.Quests), (journal.IsActive, journal.CurrentTabID));
            // The second Q closes the journal, and then M opens the map.
            game.Do("key Q", "key M");
            Assert.Equal((false, true), (journal.IsActive, map.IsActive));
            game.Do("key M");
            Assert.False(map.IsActive);

            // With none open, Escape opens the game menu, and closes it.
            game.Do("key Escape");
            Assert.True(menu.IsActive);
            game.Do("key Escape");
            Assert.False(menu.IsActive);

            // The hull's tooltip follows the cursor.
            var tooltip = HostGame.Find<TooltipManager>();
            Input.mousePosition = new Vector3(300f, 400f, 0f);
            game.Do("hover HullTooltip");
            Vector3 first = tooltip.VisualsRect.position;
            Input.mousePosition = new Vector3(500f, 450f, 0f);
            // One frame is enough for the tooltip to follow the cursor.
            global::Start.Player.Frames(1);
            // The cursor moved by (500 - 300, 450 - 400) = (200, 50), and the tooltip moves by the
            // same offset.
            Assert.Equal(new Vector3(200f, 50f, 0f), tooltip.VisualsRect.position - first);
            // The hull is whole at the start of a game: 100 of 100.
            Assert.Contains("TooltipHeader: ShipHull 100/100", game.Screen());
            game.Do("unhover HullTooltip");
            Assert.Empty(game.Problems);
        }
    }
}
