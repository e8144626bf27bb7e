namespace Start
{
    // The menu scene: the persistent objects (save system, game setup, the data registry) and the main menu.
    public static partial class MenuScene
    {
        public const string Name = "Menu";

        public static void Build(GameData data)
        {
            BuildPersistent(data);
            BuildMenu(data);
        }

        static partial void BuildPersistent(GameData data);
        static partial void BuildMenu(GameData data);
    }
}
