/*
 * Button for one save folder. In the save list, it sets the Save component's folder from its label
 * and saves. In the load list, it replaces all sibling buttons with one SaveListButton per file in
 * that folder, read from disk for the local folder and from Resources otherwise.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;

public class SaveFolderListBtn : MonoBehaviour
{
    Save save_script;
    Load load_script;

    [HideInInspector]
    public Text saveFolderBlocktext;

    private void Start()
    {
        save_script = GameObject.FindWithTag("GameController").GetComponent<Save>();
        load_script = GameObject.FindWithTag("GameController").GetComponent<Load>();

        saveFolderBlocktext = GetComponentInChildren<Text>();
    }

    public void SaveFolderListBtnClick_Save()
    {
        save_script.folderName = saveFolderBlocktext.text;
        save_script.SaveCtrl();
    }

    public void SaveFolderListBtnClick_Load()
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            // This button is a sibling too, but Destroy waits until the end of the frame, so the
            // rest of the method still runs.
            Destroy(transform.parent.GetChild(i).gameObject);
        }

        // The "LOCAL FOLDER" label points to persistentDataPath/myblocks, made if missing, and lists
        // its .xml files.
        if (saveFolderBlocktext.text == "LOCAL FOLDER")
        {
            load_script.folderName = Application.persistentDataPath + "/myblocks";
            Directory.CreateDirectory(load_script.folderName);

            string[] files = Directory.GetFiles(load_script.folderName, "*.xml");

            for (int i = 0; i < files.Length; i++)
            {
                GameObject saveListBtn = Instantiate(Resources.Load("SaveListButton"), transform.parent) as GameObject;
                // DirectoryInfo.Name gives the last path segment, so the label is the file name
                // with its .xml extension.
                var fileName = new DirectoryInfo(files[i]).Name;
                saveListBtn.transform.GetComponentInChildren<Text>().text = fileName;
            }
        }
        else
        {
            load_script.folderName = saveFolderBlocktext.text;

            // Built-in folders load every asset under Resources/BlockData/<label>, and asset names
            // carry no extension.
            var files = Resources.LoadAll("BlockData/" + saveFolderBlocktext.text);
            foreach (var file in files)
            {
                GameObject saveListBtn = Instantiate(Resources.Load("SaveListButton"), transform.parent) as GameObject;
                TextAsset textFile = file as TextAsset;
                saveListBtn.transform.GetChild(0).GetComponent<Text>().text = textFile.name;
            }

        }
    }
}
