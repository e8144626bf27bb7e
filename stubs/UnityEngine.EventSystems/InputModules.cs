// Stand-in for UnityEngine.EventSystems (Unity UI's event system): the input modules, as far as a module derived in
// the game's scripts reads the pointer's last event data (the UI object under the pointer, the pointer's position).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        // The mouse's event data as the last pointer events left it.
        protected PointerEventData GetLastPointerEventData(int id)
        {
            if (!m_PointerData.TryGetValue(id, out PointerEventData data))
            {
                data = new PointerEventData(EventSystem.current) { pointerId = id };
                m_PointerData.Add(id, data);
            }
            GameObject over = EventSystem.PointerOverInternal;
            data.pointerEnter = over != null && over.activeInHierarchy ? over : null;
            data.position = Input.mousePosition;
            return data;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
    }
}
