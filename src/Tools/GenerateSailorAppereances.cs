/*
 * Holds inspector settings for a sailor prefab, an amount and row spacing, plus private offset and
 * row counters.
 */
using UnityEngine;

public class GenerateSailorAppearences : MonoBehaviour
{
    public GameObject SailorPrefab;

    public int Amount;
    public int NumberInRow;
    public float XSpacing;
    public float ZSpacing;

    private float _xOffset = 0;
    private int _rowsCount = 0;
}
