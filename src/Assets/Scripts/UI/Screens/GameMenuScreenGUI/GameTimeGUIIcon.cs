/*
 * Shows one game-time speed button's state: Enable and Disable swap its sprite, and GameTimeSpeed
 * exposes the speed set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimeGUIIcon : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _enabledSprite;
    [SerializeField] private Sprite _disabledSprite;

    [SerializeField] private GameTimeSpeed _gameTimeSpeed;
    public GameTimeSpeed GameTimeSpeed => _gameTimeSpeed;

    public void Enable()
    {
        _image.sprite = _enabledSprite;
    }

    public void Disable()
    {
        _image.sprite = _disabledSprite;
    }
}
