/*
 * Keeps at most one filter button in the list active by swapping sprites. _currentFilterId is -1
 * when none is active and otherwise holds the index of the active button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class FitlerButtonsManager : MonoBehaviour
{
    [Serializable]
    public class FilterButton
    {
        public Image ImageRef;
        public Sprite ActiveSprite;
        public Sprite InactiveSprite;
    }

    [SerializeField] private List<FilterButton> _filterButtons = new List<FilterButton>();

    private int _currentFilterId = -1;
    
    public void OnButtonClicked(int id)
    {
        // The previous selection is turned off first. Clicking it again leaves none active, so 2
        // then 2 gives -1, while 2 then 3 leaves only 3 active.
        if (_currentFilterId != -1)
        {
            _filterButtons[_currentFilterId].ImageRef.sprite = _filterButtons[_currentFilterId].InactiveSprite;
        }
        
        if (id == _currentFilterId)
        {
            _currentFilterId = -1;
        }
        else
        {
            _currentFilterId = id;
            _filterButtons[_currentFilterId].ImageRef.sprite = _filterButtons[_currentFilterId].ActiveSprite;
        }
    }

    /// <summary>
    /// Sets every button to its inactive sprite and clears the selection.
    /// </summary>
    public void Reset()
    {
        foreach (var filterButton in _filterButtons)
        {
            filterButton.ImageRef.sprite = filterButton.InactiveSprite;
        }

        _currentFilterId = -1;
    }
}
