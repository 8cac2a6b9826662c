/*
 * Five side panels toggled by menu buttons, with at most one shown at a time. Start hides them
 * all. ButtonAction hides every panel, clears every flag except the clicked button's, then flips
 * that flag and shows its panel if the flag became true.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuManagement : MonoBehaviour
{
    public GameObject fileSide;
    public GameObject loadSide;
    public GameObject modelSide;
    public GameObject blockSide;
    public GameObject searchSide;

    public bool fileStatus;
    public bool loadStatus;
    public bool modelStatus;
    public bool blockStatus;
    public bool searchStatus;

    private void Start()
    {
        AllHideMenu();
    }

    private void AllHideMenu()
    {
        // All five panel fields must be assigned; the list only lets one loop deactivate them.
        List<GameObject> gameObjects = new List<GameObject>();

        gameObjects.Add(fileSide);
        gameObjects.Add(loadSide);
        gameObjects.Add(modelSide);
        gameObjects.Add(blockSide);
        gameObjects.Add(searchSide);

        foreach (var item in gameObjects)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// All panels are hidden first, and then the clicked one follows its own flag. The other flags
    /// are reset, so a panel that was hidden this way opens again with one click.
    /// </summary>
    public void ButtonAction(GameObject btn)
    {        
        AllHideMenu();
        // Example: with the file panel open, clicking Load sets fileStatus false and flips
        // loadStatus to true. Clicking Load again flips it back to false and the panel stays
        // hidden.
        fileStatus &= btn.name == "Btn_FileMenu";
        loadStatus &= btn.name == "Btn_LoadMenu";
        modelStatus &= btn.name == "Btn_ModelMenu";
        blockStatus &= btn.name == "Btn_BlockMenu";
        searchStatus &= btn.name == "Btn_SearchMenu";

        switch (btn.name)
        {
            case "Btn_FileMenu":
                fileSide.SetActive(fileStatus = !fileStatus);
                break;
            case "Btn_LoadMenu":
                loadSide.SetActive(loadStatus = !loadStatus);
                break;
            case "Btn_ModelMenu":
                modelSide.SetActive(modelStatus = !modelStatus);
                break;
            case "Btn_BlockMenu":
                blockSide.SetActive(blockStatus = !blockStatus);
                break;
            case "Btn_SearchMenu":
                searchSide.SetActive(searchStatus = !searchStatus);
                break;
            // An unknown button name leaves every panel hidden and every flag false.
            default:
                AllHideMenu();
                break;
        }
    }
}
