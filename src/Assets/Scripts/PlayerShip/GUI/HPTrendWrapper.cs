/*
 * Inspector-set pair that links a health-trend value to the sprite the top panel shows for it.
 */
using UnityEngine;

[System.Serializable]
public class HPTrendWrapper
{
    [SerializeField]
    private Sprite _sprite;
    public Sprite Sprite => _sprite;

    [SerializeField]
    private int _value;
    public int Value => _value;
} 
