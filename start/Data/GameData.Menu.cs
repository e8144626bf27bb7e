/*
 * Fills the menu data. It builds two captain stories, each with two intro slides, and a settings
 * preset with graphics toggles and default volumes. Each story asset is made by Build.Asset, and
 * its private fields are written by name through Set, so every string must match a field of its
 * class. The stories point at the shared PlayerShipPreset and CaptainSkillsPreset rather than
 * copies. CreateMenuData therefore gives correct stories only when it runs after those presets
 * exist.
 */
using GameSetup;
using Scenario;

namespace Start
{
    // The menu's and the new game's assets: the captain stories to choose from and the default settings.
    public partial class GameData
    {
        public CaptainStorySO[] CaptainStories;
        public SettingsPreset DefaultSettings;

        partial void CreateMenuData()
        {
            // CaptainStory reads PlayerShipPreset and CaptainSkillsPreset as they are at this
            // moment. If the ship data is not built yet, the stories store null.
            CaptainStories = new[]
            {
                CaptainStory("The Merchant", "Henry Gibson",
                    "A trader who lost his cargo to the storms. He takes a small ship to sea again, with what is left of his gold.",
                    Slide("Storms took the cargo, and the creditors took the rest.", "One ship was left, and a crew that stayed."),
                    Slide("Beyond the reefs lie the Outer Isles.", "Set sail, captain.")),
                CaptainStory("The Deserter", "Anne Black",
                    "An officer who left the navy with a stolen sloop. The empire does not forget, but the sea is wide.",
                    Slide("The navy wants its ship back.", "They will have to catch her first."),
                    Slide("Beyond the reefs lie the Outer Isles.", "Set sail, captain.")),
            };

            DefaultSettings = Build.Asset<SettingsPreset>("DefaultSettings")
                .Set("_shadowsOn", true)
                .Set("_oceanSimplify", false)
                .Set("_fogOn", true)
                .Set("_hideSailorsInsideShip", true)
                .Set("_cloudsOn", true)
                .Set("_defaultMasterVolume", 0.8f)
                .Set("_defaultMusicVolume", 0.6f)
                .Set("_defaultSoundsVolume", 0.8f);
        }

        // A captain story: who the captain is, the ship and captain skills the game starts with, and the intro slides.
        private CaptainStorySO CaptainStory(string storyName, string captainName, string description, params Slide[] introSlides) =>
            Build.Asset<CaptainStorySO>(storyName)
                .Set("_storyName", storyName)
                .Set("_captainName", captainName)
                .Set("_portrait", Build.BlankSprite(captainName + " portrait"))
                .Set("_storyDescription", description)
                .Set("_shipPreset", PlayerShipPreset)
                .Set("_captainSkillsPreset", CaptainSkillsPreset)
                .Set("_introEncounterData", null)
                .Set("_introSlides", introSlides);

        /// <summary>
        /// A slide is made with new rather than Build.Asset. Its texts are the lines given, kept in
        /// order, and both images are fresh blank sprites.
        /// </summary>
        private static Slide Slide(params string[] texts) =>
            new Slide()
                .Set("_coloured", Build.BlankSprite("Slide coloured"))
                .Set("_lineArt", Build.BlankSprite("Slide line art"))
                .Set("_texts", texts);
    }
}
