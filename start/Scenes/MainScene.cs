namespace Start
{
    // The game scene "Main": the world's systems, the player's ship and the GUI, and the SceneEntryPoint that wires them.
    public static partial class MainScene
    {
        public const string Name = "Main";

        public static void Build(GameData data)
        {
            BuildSystems(data);
            BuildPlayerShip(data);
            BuildGui(data);
        }

        static partial void BuildSystems(GameData data);
        static partial void BuildPlayerShip(GameData data);
        static partial void BuildGui(GameData data);
    }
}
