/*
 * Paints a flag onto every flag renderer by setting its emblem texture, emblem colour and
 * background colour, and stores the flag's ID. The shader property IDs are looked up once and
 * shared by all instances.
 */
using UnityEngine;

namespace Ship
{
    public class PlayerShipFlagSetter : MonoBehaviour
    {
        private static readonly int EmblemTexture = Shader.PropertyToID("_MainTex");
        private static readonly int EmblemColor = Shader.PropertyToID("_Color");
        private static readonly int BackgroundColor = Shader.PropertyToID("_BackgroundColor");

        [SerializeField] private Renderer[] _flagRenderers = new Renderer[0];

        public byte FlagID { get; private set; }

        public void SetFlag(FlagInfo flagInfo, byte flagID)
        {
            FlagID = flagID;

            foreach (Renderer flagRenderer in _flagRenderers)
            {
                // Renderer.material gives each renderer its own material instance, leaving the
                // shared material unchanged.
                flagRenderer.material.SetTexture(EmblemTexture, flagInfo.Sprite.texture);
                flagRenderer.material.SetColor(EmblemColor, flagInfo.SpriteColor);
                flagRenderer.material.SetColor(BackgroundColor, flagInfo.BackgroundColor);
            }
        }
    }
}
