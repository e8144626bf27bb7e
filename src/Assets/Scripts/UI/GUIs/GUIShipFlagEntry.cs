/*
 * Copies a flag's sprite, sprite tint and background tint onto two UI images.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIShipFlagEntry : MonoBehaviour
{

    [SerializeField]
    private Image _image;

    [SerializeField]
    private Image _backgroundImage;

    public void SetFlagInfo(Ship.FlagInfo flagInfo)
    {
        _image.sprite = flagInfo.Sprite;
        _image.color = flagInfo.SpriteColor;
        _backgroundImage.color = flagInfo.BackgroundColor;
    }
}
