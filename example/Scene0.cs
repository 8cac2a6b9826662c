/*
 * Builds scene 0 in code. It makes a DatakeyController root, then a Canvas holding KeyCodeCtrl,
 * the key input popup, the start popup and Quit, and assigns KeyCodeCtrl's fields and button
 * listeners as an editor scene would. The Text child of the InputField is the one handed to
 * KeyCodeCtrl, and Host's type command writes that same Text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0, the key screen: the key input popup (InputField, Enter, message), the start popup (Start, message) and Quit.
/// </summary>
public static class Scene0
{
    public static void Build()
    {
        // DatakeyController sits on its own root object outside the canvas and reaches KeyCodeCtrl
        // only through dataController_script.
        DatakeyController data = new GameObject("DatakeyController").AddComponent<DatakeyController>();

        GameObject canvas = new GameObject("Canvas");
        KeyCodeCtrl ctrl = Child(canvas, "KeyCodeCtrl").AddComponent<KeyCodeCtrl>();
        ctrl.dataController_script = data;

        ctrl.inputPopup = Child(canvas, "InputPopup");
        GameObject input = Child(ctrl.inputPopup, "InputField");
        input.AddComponent<InputField>();
        ctrl.inputText = Child(input, "Text").AddComponent<Text>();
        ctrl.enter = Child(ctrl.inputPopup, "Enter").AddComponent<Button>();
        ctrl.enter.onClick.AddListener(ctrl.EnterClick);
        // Message returns the Text, not its Image, so KeyCodeCtrl holds the text of each message
        // popup.
        ctrl.messagePopupText = Message(ctrl.inputPopup, "Message", "Please check the key code.");

        ctrl.startPopup = Child(canvas, "StartPopup");
        // The Start button is not stored on KeyCodeCtrl; only its listener is.
        Child(ctrl.startPopup, "Start").AddComponent<Button>().onClick.AddListener(ctrl.StartClick);
        ctrl.messagePopupText2 = Message(ctrl.startPopup, "Message2", "Please check the key code.");

        Child(canvas, "Quit").AddComponent<Button>().onClick.AddListener(ctrl.ClickQuit);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A message Text under an Image, both transparent until KeyCodeCtrl fades them in.
    static Text Message(GameObject parent, string name, string text)
    {
        GameObject image = Child(parent, name + "Popup");
        image.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        Text message = Child(image, name).AddComponent<Text>();
        message.text = text;
        message.color = new Color(0, 0, 0, 0);
        return message;
    }
}
