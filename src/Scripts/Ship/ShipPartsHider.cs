/*
 * Hides the renderers that cover the ship's interior. Hiding happens at once or in the next
 * LateUpdate. A static list of interior grids lets other code ask whether sailors on a grid should
 * be hidden.
 */
using System;
using EldaTro;
using UnityEngine;

namespace ShipPartsHiding
{
    /// <summary>
    /// Hides the parts of the ship that cover its inside, and tells which grids are inside the ship.
    /// </summary>
    public class ShipPartsHider : MonoBehaviour
    {
        [SerializeField] private Renderer[] _partsToHide = new Renderer[0];
        [SerializeField] private GridID[] _gridsInsideShip = new GridID[0];

        /// <summary>
        /// This field is static, so it holds the grids of whichever instance called Init last.
        /// </summary>
        private static GridID[] _hiddenSailorsGrids = new GridID[0];

        private bool _hideMode;

        public bool NeedToUpdateVisibility { get; set; }

        /// <summary>
        /// True only when the setting is on and the grid is listed.
        /// </summary>
        public static bool IsGridToHide_Test(GridID gridID) =>
            SettingsGUI.HideSailorsInsideShip && Array.IndexOf(_hiddenSailorsGrids, gridID) >= 0;

        public void Init()
        {
            // Init also applies the current hide mode straight away.
            _hiddenSailorsGrids = _gridsInsideShip;
            UpdateVisibility();
        }

        public void ToggleHideMode(bool hide, bool updateImmediately)
        {
            _hideMode = hide;
            // Without an immediate update, LateUpdate applies the change later in the frame.
            NeedToUpdateVisibility = true;

            if (updateImmediately)
            {
                UpdateVisibility();
            }
        }

        private void LateUpdate()
        {
            if (NeedToUpdateVisibility)
            {
                UpdateVisibility();
            }
        }

        private void UpdateVisibility()
        {
            // The flag is cleared first, so a request made during the update is not lost.
            NeedToUpdateVisibility = false;

            foreach (Renderer part in _partsToHide)
            {
                part.enabled = !_hideMode;
            }
        }
    }
}
