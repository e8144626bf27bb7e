/*
 * Changes two settings from the game menu in one run (fog off, master volume 0.3), then boots a
 * new run over the same home folder. It checks that the main menu's volume slider, the game menu's
 * fog toggle, the scene volume profile's Fog override and the game menu's volume all keep those
 * values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Saves
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsChangedInTheGameMenuAreAppliedAtTheNextStart()
        {
            using var runs = new HostRuns();
            runs.Boot();
            runs.NewGameUpToBegin();
            runs.Begin();
            runs.Do("key Escape", "click SettingsButton", "click FogToggle");
            Host.Player.Find("MasterVolumeSlider").GetComponent<Slider>().value = 0.3f;
            runs.Do("click SettingsBackButton", "click MainMenuButton");

            // Boot tears down the first run's objects but keeps the home folder, so only what was
            // written to disk carries over.
            runs.Boot();
            Assert.Equal(0.3f, Host.Player.Find("VolumeSlider").GetComponent<Slider>().value);
            runs.Do("click ContinueButton", "click SaveSlot_0", "click LoadSaveButton");
            runs.Begin();
            runs.Do("key Escape", "click SettingsButton");
            Assert.Contains("FogToggleCheck: off", runs.Screen());
            Assert.False(Object.FindObjectOfType<Volume>().profile.components.OfType<Fog>().Single().active);
            Assert.Equal(0.3f, Host.Player.Find("MasterVolumeSlider").GetComponent<Slider>().value);
            Assert.Empty(runs.Problems);
        }
    }
}
