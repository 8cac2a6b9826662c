// Stand-in for Unity's UI Selectable, Button, InputField and Slider (stubs/, not Unity's code): the state
// the scripts set and read; the host presses a Button by invoking its onClick when it is interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        public float value;
    }
}
