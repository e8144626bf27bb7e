/*
 * Shows a choice's icon and sets its tooltip body from an InkIconKey; passing null hides it.
 */
using Encounters;
using UnityEngine;
using UnityEngine.UI;

namespace BranoTo
{
    public class InkIconInChoice : MonoBehaviour
    {
        #region Const Fields

        [SerializeField] private Image _icon;
        [SerializeField] private Tooltip _tooltip;

        #endregion

        #region Fields

        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Class overrides

        #endregion

        #region Interface implementations
        /// <summary>
        /// A null key clears the sprite and tooltip body through the null-conditional access and
        /// deactivates the object; any other key shows it.
        /// </summary>
        public void SetData(InkIconKey inkIconKey)
        {
            _icon.sprite = inkIconKey?.Sprite;
            _tooltip.TooltipData.Body = inkIconKey?.Tooltip;
            gameObject.SetActive(inkIconKey!=null);
        }
        #endregion

        #region Other methods

        #endregion
    }
}
