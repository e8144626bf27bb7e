/*
 * Forwards Unity UI drag-and-drop pointer events from this object to an IDraggable component found
 * on a configured target object. Awake looks up the target and disables this component if there is
 * none; otherwise it makes sure a fully transparent Image is present so the event system has a
 * raycast target to hit. Only left-button events are passed on, and begin, drag and end also
 * require IsDraggable, while drop does not.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;


namespace DragnDrop
{
    public class DragnDrop : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IDropHandler
    {
        [SerializeField] private GameObject _objectWithDraggable;
        public GameObject ObjectWithDraggable => _objectWithDraggable;

        private IDraggable _draggable;
        private Image      _image;


        private void Awake()
        {
            // The lookup happens once, so a missing component is not searched for again;
            // IsDraggable, by contrast, is checked on every event.
            _draggable = _objectWithDraggable.GetComponent<IDraggable>();
            if ( _draggable == null )
            {
                Debug.Log( "No IDraggable instance for dragndrop or drag disabled on " + name );
                enabled = false;
                return;
            }

            _image = GetComponent<Image>();
            if ( _image == null )
                _image = gameObject.AddComponent<Image>();
            // Alpha 0 keeps the Image invisible while it still receives raycasts.
            _image.color = new Color( 1f, 1f, 1f, 0f );
        }

        /// <summary>
        /// This removes whatever Image is on the object, including one that was there before Awake.
        /// </summary>
        private void OnDestroy() { if ( _image ) Destroy( _image ); }

        public void OnBeginDrag( PointerEventData eventData )
        {
            if ( eventData.button != PointerEventData.InputButton.Left )
                return;
            if ( _draggable != null && _draggable.IsDraggable )
                _draggable.OnBeginDrag( eventData );
        }

        public void OnEndDrag( PointerEventData eventData )
        {
            if ( eventData.button != PointerEventData.InputButton.Left )
                return;
            if ( _draggable != null && _draggable.IsDraggable )
                _draggable?.OnEndDrag( eventData );
        }

        public void OnDrag( PointerEventData eventData )
        {
            if ( eventData.button != PointerEventData.InputButton.Left )
                return;
            if ( _draggable != null && _draggable.IsDraggable )
                _draggable?.OnDrag( eventData );
        }

        public void OnDrop( PointerEventData eventData )
        {
            if ( eventData.button != PointerEventData.InputButton.Left )
                return;
            // Drop skips the IsDraggable check, so a draggable that reports false still receives
            // drops.
            if ( _draggable != null )
                _draggable?.OnDrop( eventData );
        }
    }
}
