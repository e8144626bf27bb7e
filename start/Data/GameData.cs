namespace Start
{
    // The game's data assets (what the project's ScriptableObject files would hold), made in code.
    // Each part of the game adds its assets in its own file: GameData.Ship.cs, GameData.World.cs, GameData.Menu.cs.
    public partial class GameData
    {
        public static GameData Create()
        {
            var data = new GameData();
            data.CreateShipData();
            data.CreateNpcShipPresets();
            data.CreateWorldData();
            data.CreateMenuData();
            data.CreateTutorialData();
            data.CreateNpcShipPrefab();
            return data;
        }

        partial void CreateShipData();
        partial void CreateNpcShipPresets();
        partial void CreateNpcShipPrefab();
        partial void CreateWorldData();
        partial void CreateMenuData();
        partial void CreateTutorialData();
    }
}
