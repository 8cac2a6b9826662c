// Stand-in for Unity's EventSystems (stubs/, not Unity's code): one EventSystem whose selected object and
// pointer-over-UI flag the host sets for the frame of a UI click; PointerEventData and IPointerClickHandler
// for the host to call a clicked object's handlers.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        // The UI object the host clicked last.
        public GameObject currentSelectedGameObject;

        // True while the host handles a UI click (that frame only).
        public bool pointerOverUI;

        public bool IsPointerOverGameObject() { return pointerOverUI; }

        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
