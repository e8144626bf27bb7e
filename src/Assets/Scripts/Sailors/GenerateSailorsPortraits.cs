/*
 * Renders the assigned camera into an off-screen target and copies the image, made fully opaque,
 * into a sprite's texture. Prepare must be called before SetSpriteFromCamera, because it creates
 * both the render target and the readback texture at the static portrait size.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Sailors
{
    public class GenerateSailorsPortraits : MonoBehaviour
    {
        public static int PORTRAIT_WIDTH = 256;
        public static int PORTRAIT_HEIGHT = 256;

        [SerializeField] private Camera _camera;
        [SerializeField] private Transform _photoPoint;
        
        private RenderTexture _renderTexture;
        private Texture2D _screenShot;
        private Color[] pixels;

        public Transform PhotoPoint => _photoPoint;

        public void SetCameraState(bool v)
        {
            _camera.gameObject.SetActive(v);
        }

        public void Prepare()
        {
            _renderTexture = new RenderTexture(PORTRAIT_WIDTH, PORTRAIT_HEIGHT, 32);
            _screenShot = new Texture2D(PORTRAIT_WIDTH, PORTRAIT_HEIGHT, TextureFormat.RGBA32,
                false);
        }

        public IEnumerator SetSpriteFromCamera(Sprite sprite)
        {
            _camera.forceIntoRenderTexture = true;
            _camera.targetTexture = _renderTexture;
            _camera.Render();

            // ReadPixels copies from the active RenderTexture, so the camera's target has to be
            // made active first.
            RenderTexture.active = _renderTexture;
            _screenShot.ReadPixels(new Rect(0, 0, _screenShot.width,
                _screenShot.height), 0, 0);
            _screenShot.Apply();

            pixels = _screenShot.GetPixels();
            // Forcing alpha to 1 makes any background the camera left transparent come out opaque
            // in the sprite.
            for (int i = 0; i < pixels.Length; i++)
                pixels[i].a = 1;

            sprite.texture.SetPixels(pixels);

            sprite.texture.Apply();
            yield break;
        }
    }
}
