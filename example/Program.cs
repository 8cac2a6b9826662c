/*
 * Drives the program from standard input. Main runs Setup, loads scene 0, advances one frame, then
 * passes each line to Run and writes back whatever Run returns. Run splits a line into a command
 * word and the rest, changes the shared Input state or calls into UI objects, and then advances
 * one or more Engine frames. FindNamed, FindAny and TextOf locate objects either by name or by the
 * text they display, and the show and tree commands format what they find through Describe and
 * Tree. The loop ends at the end of input or once Engine.quitRequested is set, and the server is
 * stopped last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SimpleFileBrowser;
using Server;

/// <summary>
/// The host: registers the scenes and assets, starts the web service stand-in, loads scene 0 and runs the commands
/// read from standard input, one a line, with the frames each needs.
/// </summary>
public static class Host
{
    public static WebService Server;
    public static string ServiceUrl;

    const string Usage = "commands: click NAME | type NAME TEXT | key K [K..] | point NAME | mouse X Y | press B | release B"
        + " | wheel D | pick PATH | cancel | frames N | wait SECONDS | show NAME | tree [NAME] | quit";

    public static void Main(string[] args)
    {
        Setup();
        Engine.LoadScene(0);
        Engine.Frame();
        string line;
        // quitRequested is checked before ReadLine, so once it is set no further line is read.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.Write(Run(line));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is NullReferenceException)
            {
                Console.WriteLine(e.Message + "\n" + Usage);
            }
        }
        // Application.Quit is called here only when the loop stopped because input ran out;
        // Server.Stop runs in either case.
        if (!Engine.quitRequested) Application.Quit();
        Server.Stop();
    }

    /// <summary>Once per process: scene builders, prefabs and materials, the web service on a free port.</summary>
    public static void Setup()
    {
        // Server doubles as the done-once flag: a second call returns at once, so the scenes,
        // prefabs and server are set up only once per process.
        if (Server != null) return;
        Engine.RegisterScene(0, Scene0.Build);
        Engine.RegisterScene(1, Scene1.Build);
        Prefabs.Register();
        Server = new WebService(WebService.FreePort());
        // ServiceUrl is kept apart from Server so that scene builders such as Scene1.Build can
        // read the address.
        ServiceUrl = Server.Url;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>Runs one command and the frames it needs; returns what it prints.</summary>
    public static string Run(string line)
    {
        // Splitting drops empty entries, so repeated spaces make no empty words; rest is the
        // trimmed text after the first word, e.g. "click  Save  Button" gives words click, Save,
        // Button and rest "Save  Button".
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line prints nothing and runs no frame.
        if (words.Length == 0) return "";
        string rest = line.Trim().Substring(words[0].Length).Trim();
        // Invariant culture makes "0.5" parse the same way on any machine; the int.Parse calls
        // below do not use it.
        CultureInfo c = CultureInfo.InvariantCulture;
        GameObject go;
        switch (words[0])
        {
            case "click":
                // click, point, show and tree take the whole rest as the name, so names with
                // spaces work.
                if ((go = FindNamed(rest)) == null) return Missing(rest);
                Click(go);
                return "";
            case "type":
                // For type, the name is only words[1] and the text is what follows it, e.g. "type
                // NameInput my house" types "my house" into NameInput.
                if (words.Length < 2 || (go = FindNamed(words[1])) == null) return Missing(words.Length < 2 ? "" : words[1]);
                TypeText(go, rest.Substring(words[1].Length).Trim());
                Engine.Frame();
                return "";
            case "key":
                // Key names are parsed case-insensitively; an unknown name throws
                // ArgumentException before any key is added, and Main reports it.
                List<KeyCode> keys = words.Skip(1).Select(k => Enum.Parse<KeyCode>(k, true)).ToList();
                foreach (KeyCode k in keys)
                {
                    Input.keysDown.Add(k);
                    Input.keysHeld.Add(k);
                }
                Engine.Frame();
                // Each key sits in both sets for one frame; only keysHeld is cleared here, after
                // the frame.
                foreach (KeyCode k in keys) Input.keysHeld.Remove(k);
                return "";
            case "point":
                if ((go = FindNamed(rest)) == null) return Missing(rest);
                // Puts the pointer where the object's world position falls on the main camera's
                // screen; Camera.main is found through the MainCamera tag that Scene1 gives its
                // camera.
                Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
                Engine.Frame();
                return "";
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[1], c), float.Parse(words[2], c), 0);
                Engine.Frame();
                return "";
            case "press":
                // press adds the button to the down and held sets, and release adds it to up and
                // removes it from held, so frames run between the two see it held.
                Input.buttonsDown.Add(int.Parse(words[1]));
                Input.buttonsHeld.Add(int.Parse(words[1]));
                Engine.Frame();
                return "";
            case "release":
                Input.buttonsUp.Add(int.Parse(words[1]));
                Input.buttonsHeld.Remove(int.Parse(words[1]));
                Engine.Frame();
                return "";
            case "wheel":
                // The wheel value is set before the frame and is not reset here.
                Input.scrollWheel = float.Parse(words[1], c);
                Engine.Frame();
                return "";
            case "pick":
                // pick and cancel act only while a file dialog is open; otherwise they print a
                // message and run no frame.
                if (!FileBrowser.IsOpen) return "no file dialog is open\n";
                Engine.Guard(() => FileBrowser.Pick(rest));
                Engine.Frame();
                return "";
            case "cancel":
                if (!FileBrowser.IsOpen) return "no file dialog is open\n";
                Engine.Guard(FileBrowser.Cancel);
                Engine.Frame();
                return "";
            case "frames":
                Frames(int.Parse(words[1]));
                return "";
            case "wait":
                // Frames run until the summed Time.deltaTime reaches the requested seconds, with a
                // 16 ms sleep between frames (1000 / 60 in integer division). The 1e-5 margin
                // stops float rounding from adding a frame: if each deltaTime is 1/60, "wait 0.05"
                // stops after 3 frames.
                for (float t = 0; t < float.Parse(words[1], c) - 1e-5f && !Engine.quitRequested; t += Time.deltaTime)
                {
                    Engine.Frame();
                    Thread.Sleep(1000 / 60);
                }
                return "";
            case "show":
                // show falls back to FindAny, so it can also report inactive objects, shown with
                // active=False.
                go = FindNamed(rest) ?? FindAny(rest);
                if (go == null) return Missing(rest);
                // e.g. "MessageText active=False text="" alpha=0.00" for a hidden, transparent
                // message.
                return go.name + " active=" + go.activeInHierarchy + Describe(go) + "\n";
            case "tree":
                StringBuilder tree = new StringBuilder();
                // With no name, tree prints every active root in turn.
                if (rest != "")
                {
                    if ((go = FindNamed(rest)) == null) return Missing(rest);
                    Tree(go.transform, 0, tree);
                }
                else
                {
                    foreach (Transform t in Roots()) Tree(t, 0, tree);
                }
                return tree.ToString();
            case "quit":
                Application.Quit();
                return "";
            default:
                return Usage + "\n";
        }
    }

    static string Missing(string name) { return "no object " + name + "\n"; }

    /// <summary>A UI click: the first object up from `go` with a Button or pointer handler is selected and clicked.</summary>
    public static void Click(GameObject go)
    {
        GameObject target = go;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            // The search climbs from go through its parents; if nothing up the chain has a Button
            // or click handler, go itself stays the target.
            if (t.GetComponent<Button>() != null || t.GetComponent<IPointerClickHandler>() != null)
            {
                target = t.gameObject;
                break;
            }
        }
        // The target is selected and the pointer is marked as over UI only for the frame below,
        // and pointerOverUI is cleared again afterwards.
        EventSystem.current.currentSelectedGameObject = target;
        EventSystem.current.pointerOverUI = true;
        Button button = target.GetComponent<Button>();
        // A Button that is not interactable or is disabled is skipped, while click handlers on the
        // target still run.
        if (button != null && button.interactable && button.enabled) Engine.Guard(button.onClick.Invoke);
        // GetComponentsInChildren also returns the children's handlers, so the filter keeps only
        // those on the target itself, each called once.
        foreach (IPointerClickHandler handler in target.GetComponentsInChildren<IPointerClickHandler>().Where(h => ((Component)h).gameObject == target))
        {
            Engine.Guard(() => handler.OnPointerClick(new PointerEventData(EventSystem.current)));
        }
        Engine.Frame();
        EventSystem.current.pointerOverUI = false;
    }

    /// <summary>Sets the text of the InputField (and its text child, as the field shows it), Text or TMP_Text on or under `go`.</summary>
    public static void TypeText(GameObject go, string text)
    {
        InputField field = go.GetComponentInChildren<InputField>();
        if (field != null)
        {
            field.text = text;
            // The shown Text is the first child Text not named Placeholder; it is set as well
            // because scripts can read the typed value from that child (Scene1 hands nameInput's
            // Text to Save).
            Text shown = field.GetComponentsInChildren<Text>().FirstOrDefault(t => t.name != "Placeholder");
            if (shown != null) shown.text = text;
            return;
        }
        // Without an InputField the first Text under go is set, and TMP_Text is used only when
        // there is no Text at all.
        Text label = go.GetComponentInChildren<Text>();
        if (label != null) label.text = text;
        else if (go.GetComponentInChildren<TMP_Text>() != null) go.GetComponentInChildren<TMP_Text>().text = text;
    }

    /// <summary>An active object named `name`, else the object holding an active Text, TMP_Text or InputField with that text.</summary>
    public static GameObject FindNamed(string name)
    {
        // GameObject.Find matches active objects by name first. Only if nothing matches are all
        // Transforms scanned for their shown text, so a button can be reached by its label. When
        // several objects show the same text, the first one in FindObjectsOfType order wins.
        GameObject go = GameObject.Find(name);
        if (go != null) return go;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (TextOf(t.gameObject) == name) return t.gameObject;
        }
        return null;
    }

    // An object by name anywhere under the active roots, inactive ones too.
    static GameObject FindAny(string name)
    {
        // Only the subtrees of active roots are searched, but inactive descendants are included
        // through GetComponentsInChildren(true).
        foreach (Transform root in Roots())
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == name) return t.gameObject;
            }
        }
        return null;
    }

    static IEnumerable<Transform> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
    }

    static string TextOf(GameObject go)
    {
        // InputField, then Text, then TMP_Text are checked on the object itself, and disabled
        // components are skipped; null means the object shows no text, and FindNamed, Describe and
        // Tree all treat it that way.
        InputField field = go.GetComponent<InputField>();
        if (field != null && field.enabled) return field.text;
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled) return text.text;
        TMP_Text tmp = go.GetComponent<TMP_Text>();
        if (tmp != null && tmp.enabled) return tmp.text;
        return null;
    }

    // The object's text and how visible it is (colour alpha), and whether its button can be pressed.
    static string Describe(GameObject go)
    {
        string result = "";
        string text = TextOf(go);
        if (text != null) result += " text=\"" + text + "\"";
        // Text is preferred over TMP_Text, and alpha is printed with two decimals, e.g. a message
        // faded halfway shows alpha=0.50.
        Graphic graphic = go.GetComponent<Text>() ?? (Graphic)go.GetComponent<TMP_Text>();
        if (graphic != null) result += " alpha=" + graphic.color.a.ToString("0.00", CultureInfo.InvariantCulture);
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null) result += " interactable=" + selectable.interactable;
        return result;
    }

    static void Tree(Transform t, int depth, StringBuilder output)
    {
        // An inactive object stops the walk for its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        string text = TextOf(t.gameObject);
        // Each level indents by two spaces, so a root's child starts with two spaces and a
        // grandchild with four.
        output.Append(new string(' ', depth * 2)).Append(t.name);
        if (text != null) output.Append(" \"").Append(text).Append('"');
        output.Append('\n');
        foreach (Transform child in t) Tree(child, depth + 1, output);
    }
}
