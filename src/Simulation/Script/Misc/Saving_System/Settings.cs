/*
 * Holds graphics toggles and three volume levels as saveable values. Init() writes defaults, and
 * Init(Data) copies all eight values from another Settings.
 */
namespace SaveSystem
{
    public class Settings : Data
    {
        public SaveableBOOL ShadowsOn = new SaveableBOOL(SaveVarKey.ShadowsOn);
        public SaveableBOOL OceanSimplify = new SaveableBOOL(SaveVarKey.OceanSimplify);
        public SaveableBOOL FogOn = new SaveableBOOL(SaveVarKey.FogOn);
        public SaveableBOOL HideSailorInsideShip = new SaveableBOOL(SaveVarKey.HideSailorsInsideShip);
        public SaveableBOOL CloudsOn = new SaveableBOOL(SaveVarKey.CloudsOn);

        public SaveableFloat MasterVolume = new SaveableFloat(SaveVarKey.MasterVolume);
        public SaveableFloat MusicVolume = new SaveableFloat(SaveVarKey.MusicVolume);
        public SaveableFloat SoundsVolume = new SaveableFloat(SaveVarKey.SoundsVolume);

        /// <summary>
        /// Defaults turn shadows, fog and clouds on and leave ocean simplification and hiding
        /// sailors inside the ship off. Master, music and sound volume are each set to 0.8f.
        /// </summary>
        public void Init()
        {
            ShadowsOn.Value = SaveSystemHelpers.BoolID.True;
            OceanSimplify.Value = SaveSystemHelpers.BoolID.False;
            FogOn.Value = SaveSystemHelpers.BoolID.True;
            HideSailorInsideShip.Value = SaveSystemHelpers.BoolID.False;
            CloudsOn.Value = SaveSystemHelpers.BoolID.True;

            MasterVolume.Value = 0.8f;
            MusicVolume.Value = 0.8f;
            SoundsVolume.Value = 0.8f;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other Data type. Every setting is copied,
        /// so a new field needs a line here and a default in Init().
        /// </summary>
        public override void Init(Data data)
        {
            var saveData = ((Settings)data);
            ShadowsOn.Value = saveData.ShadowsOn.Value;
            OceanSimplify.Value = saveData.OceanSimplify.Value;
            FogOn.Value = saveData.FogOn.Value;
            HideSailorInsideShip.Value = saveData.HideSailorInsideShip.Value;
            CloudsOn.Value = saveData.CloudsOn.Value;

            MasterVolume.Value = saveData.MasterVolume.Value;
            MusicVolume.Value = saveData.MusicVolume.Value;
            SoundsVolume.Value = saveData.SoundsVolume.Value;
        }
    }
}
