/*
 * Keeps one palette index shared by two UI entry points, pushes the chosen material into
 * Create.spawnColor and then marks the matching check object. ColorStaters takes a label that
 * starts with its index, while ClickColor takes the name of the currently selected UI object and
 * also repaints the tagged focus block. Both paths end in CheckChange, which needs checks and
 * colors to hold an entry at that index.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColorSelect : MonoBehaviour
{

    /// <summary>
    /// Found on the same GameObject in Start; both handlers write its spawnColor, so Start must run
    /// before either is clicked.
    /// </summary>
    Create create_script;
    public GameObject[] checks;

    public Material[] colors;
    MeshRenderer[] meshRenderers;
    /// <summary>
    /// Last chosen palette index, starting at 0; a label or button name that matches no case leaves
    /// it unchanged, so the previous colour is applied again.
    /// </summary>
    int colorInt;

    void Start()
    {
        create_script = GetComponent<Create>();
        // Blocks created before any colour click get the first material.
        create_script.spawnColor = colors[0];
    }
    /// <summary>
    /// Labels carry their index as a prefix: "4.Blue" sets index 4, picks colors[4] and shows
    /// checks[4]. Covering all sixteen cases needs colors and checks of length 16 or more.
    /// </summary>
    public void ColorStaters(string color)
    {
        switch (color)
        {
            case "0.Red":
                colorInt = 0;
                break;
            case "1.Orange":
                colorInt = 1;
                break;
            case "2.Yellow":
                colorInt = 2;
                break;
            case "3.Green":
                colorInt = 3;
                break;
            case "4.Blue":
                colorInt = 4;
                break;
            case "5.Purple":
                colorInt = 5;
                break;
            case "6.White":
                colorInt = 6;
                break;
            case "7.Black":
                colorInt = 7;
                break;
            case "8.Brown":
                colorInt = 8;
                break;
            case "9.Pink":
                colorInt = 9;
                break;
            case "10.LightGreen":
                colorInt = 10;
                break;
            case "11.Gray":
                colorInt = 11;
                break;
            case "12.Apricot":
                colorInt = 12;
                break;
            case "13.Indigo":
                colorInt = 13;
                break;
            case "14.FluorescentYellow":
                colorInt = 14;
                break;
            case "15.FluorescentPink":
                colorInt = 15;
                break;
            default:
                break;
        }
        create_script.spawnColor = colors[colorInt];
        CheckChange(colorInt);

    }

    public void ClickColor()
    {
        
        // Maps the clicked button's name, without a numeric prefix, to the same indices as
        // ColorStaters; a button named Gray gives 11.
        switch (EventSystem.current.currentSelectedGameObject.name)
        {
            case "Red":
                colorInt = 0;
                break;
            case "Orange":
                colorInt = 1;
                break;
            case "Yellow":
                colorInt = 2;
                break;
            case "Green":
                colorInt = 3;
                break;
            case "Blue":
                colorInt = 4;
                break;
            case "Purple":
                colorInt = 5;
                break;
            case "White":
                colorInt = 6;
                break;
            case "Black":
                colorInt = 7;
                break;
            case "Brown":
                colorInt = 8;
                break;
            case "Pink":
                colorInt = 9;
                break;
            case "LightGreen":
                colorInt = 10;
                break;
            case "Gray":
                colorInt = 11;
                break;
            case "Apricot":
                colorInt = 12;
                break;
            case "Indigo":
                colorInt = 13;
                break;
            case "FluorescentYellow":
                colorInt = 14;
                break;
            case "FluorescentPink":
                colorInt = 15;
                break;
            default:
                break;
        }
        // The block named handle824_script is left unpainted; with no focused block only the spawn
        // colour and the check mark change.
        if (GameObject.FindWithTag("FocusBlock") && GameObject.FindWithTag("FocusBlock").name != "handle824_script")
        {

            GameObject focusBlock = GameObject.FindWithTag("FocusBlock");
            // Every MeshRenderer under the focus block gets the material, not just the first one,
            // and the block's Drag component stores it in originalMat as well.
            meshRenderers = focusBlock.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].material = colors[colorInt];
            }
            focusBlock.GetComponent<Drag>().originalMat = colors[colorInt];
        }
        create_script.spawnColor = colors[colorInt];
        CheckChange(colorInt);
    }

    void CheckChange(int checkInt)
    {
        // Turns every check off before enabling one, so a single check stays active even when the
        // same index is chosen twice.
        for (int i = 0; i < checks.Length; i++)
        {
            checks[i].SetActive(false);
        }
        checks[checkInt].SetActive(true);
    }
}
