// Stand-in for UnityEngine.EventSystems (Unity UI's event system): the current selection and what the pointer is over.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        private GameObject _currentSelected;
        private bool _selecting;

        public GameObject firstSelectedGameObject;

        // Set by ExecuteEvents from the pointer enter and exit events it delivers.
        internal static GameObject PointerOverInternal;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    // Unity returns the first enabled event system rather than searching the
                    // scene.
                    s_Current = FindObjectOfType<EventSystem>();
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject => _currentSelected;

        public bool alreadySelecting => _selecting;

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            _selecting = true;
            // Unlike Unity, no deselect or select event is sent to the old or new object.
            _currentSelected = selected;
            _selecting = false;
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // pointerId is ignored here, unlike Unity.
            return PointerOverInternal != null && PointerOverInternal.activeInHierarchy;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (s_Current == null)
            {
                s_Current = this;
            }
        }

        protected override void OnDisable()
        {
            if (s_Current == this)
            {
                s_Current = null;
            }
            base.OnDisable();
        }
    }
}
