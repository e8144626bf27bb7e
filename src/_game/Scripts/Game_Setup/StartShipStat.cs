/*
 * Starting value for one ship stat: the save key it writes to, the stat's params, and a normalized
 * start fraction, default 1, that EntityPreset multiplies by the stat's MaxValue.
 */
namespace GameSetup
{
    [System.Serializable]
    public class StartShipStat
    {
        [UnityEngine.SerializeField]
        private Stats.StatParams _stat;
        [UnityEngine.SerializeField]
        private SaveSystem.SaveVarKey _key;
        [UnityEngine.SerializeField]
        private float _valueOnStartNormalized = 1f;

        public Stats.StatParams StatParams => _stat;
        public SaveSystem.SaveVarKey Key => _key;
        public float ValueOnStartNormalized => _valueOnStartNormalized;
    }
}
