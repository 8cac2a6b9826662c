/*
 * Builds a saved model one step at a time as guide blocks. A file in the BlockInfo format that
 * Save writes is parsed, and each step instantiates the MadeGuideBlock prefab for element
 * Block<step> at its stored position and rotation. MadeOneCtrl reads a path chosen through
 * FileManager.Load, and StepMadeCtrl reads a file under Load's folderName; both reset step to 0
 * and show step 0 at once. xmlDoc, nodeParent and step are shared, so NextStep needs one of those
 * two readers to have run first.
 */
using UnityEngine;
using System.Xml;
using UnityEngine.UI;
using System.IO;
using System.Globalization;

public class StepMadeGuide : MonoBehaviour
{
    public static StepMadeGuide SM;
    public Button save;
    public Button load;
    public Button stepLoad;
    public Button stepMade;
    public GameObject complete;
    public Transform saveListPopup;
    public GameObject yesOrNo;

    XmlDocument xmlDoc;
    XmlNode nodeParent;

    [HideInInspector]
    public bool isStepMade;

    Save save_script;
    Load load_script;
    GameObject createObject;

    private int step;


    void Start()
    {
        SM = this;
        save_script = GetComponent<Save>();
        load_script = GetComponent<Load>();
    }

    public void StepMadeClick()       // Load의 StepMade로 이동
    {
        isStepMade = true;

        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;

        // Both callbacks unlock the four buttons; the path callback first builds step 0 from the
        // chosen file.
        FileManager.Load("stepMade 파일 불러오기", new[] { "xml" }, Application.persistentDataPath, path =>      // 경로에 존재할 수 있은 외부파일을 불러옴.  매개변수 저장된 경로, 생성할 확장자 이름, 시작할 때의 경로, 불러온 경로를 기반으로 OnComplete()를 실행할 때 호출되는 callback 메서드
        {
            MadeOneCtrl(path);
            save.interactable = true;
            load.interactable = true;
            stepLoad.interactable = true;
            stepMade.interactable = true;
        }, () =>
        {
            save.interactable = true;
            load.interactable = true;
            stepLoad.interactable = true;
            stepMade.interactable = true;
        });

        // The folder list is built right after the Load call: a LOCAL FOLDER button first, then
        // one per Save folder name, one more button than folderNames.Count.
        GameObject localFolder = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
        localFolder.transform.GetComponentInChildren<Text>().text = "LOCAL FOLDER";

        for (int i = 0; i < save_script.folderNames.Count; i++)
        {
            GameObject folder = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            folder.transform.GetComponentInChildren<Text>().text = save_script.folderNames[i];
        }
    }

    /// <summary>
    /// Unlocks save, load and stepLoad but leaves stepMade locked.
    /// </summary>
    public void CanBtnClick()       // Load의 스텝메이드
    {
        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
    }

    public void MadeOneCtrl(string filePath)
    {
        // Resetting step before StepByStep makes every new file start at Block0.
        step = 0;

        // ReadAllText throws on a missing or unreadable path, and LoadXml throws on malformed
        // content, before any guide is made.
        string content = File.ReadAllText(filePath);

        xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(content);
        // StepByStep counts this root's children to detect the step after the last block.
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");
        StepByStep();

        // Once a file is loaded, the folder list built by StepMadeClick is cleared.
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
    }
    public void StepMadeCtrl(string blockText)
    {
        // Guides from a previous file are removed here; NextStep removes none, so guides from
        // earlier steps of the same file stay and the model grows.
        if(GameObject.FindWithTag("MadeGuide"))
        {
            foreach (GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
            {
                Destroy(guide.gameObject);
            }
        }
        
        step = 0;
        string content;

        // The persistent data folder, or one under it, reads from disk; any other folder name is a Resources path
        // with no extension.
        if (load_script.folderName.StartsWith(Application.persistentDataPath))
        {
            // E.g. blockText house.xml under folderName F reads F/house.xml.
            content = File.ReadAllText(load_script.folderName + "/" + blockText);
        }
        else
        {
            // Resources paths take no extension, e.g. folder 7.house and blockText a load
            // BlockData/7.house/a.
            content = ((TextAsset)(Resources.Load("BlockData/" + load_script.folderName + "/" + blockText))).text;
        }

        xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(content);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");
        StepByStep();

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
    }
    public void NextStep()                        // 다음 단계로 넘어가는 버튼.
    {
        // step has no upper bound; past the last Block index, the selection is empty and nothing
        // more is created.
        step++;
        StepByStep();
    }

    void DestroyComplete()
    {
        complete.SetActive(false);
    }
    void StepByStep()
    {
        // Blocks run from Block0 to Block(n-1), so step == n is the first step with nothing to
        // place: with 5 blocks, the fifth NextStep sets step to 5, shows complete and hides it 3 s
        // later through DestroyComplete.
        if(nodeParent.ChildNodes.Count == step)
        {
            complete.SetActive(true);
            Invoke("DestroyComplete", 3f);
        }
        

        // Beyond the last step the selection is empty and the loop is skipped.
        foreach (XmlNode blockNode in xmlDoc.SelectNodes("BlockInfo/Block" + step))
        {
            // Removing (Clone) makes the saved name match a prefab name, e.g. Brick(Clone) loads
            // MadeGuideBlock/Brick.
            string block_name = blockNode.SelectSingleNode("Name").InnerText.Replace("(Clone)", "");
            // Read in the invariant culture, the one Save writes in, whatever the device's culture.
            float Position_X = float.Parse(blockNode.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture);
            float Position_Y = float.Parse(blockNode.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
            float Position_Z = float.Parse(blockNode.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture);
            float Rotation_X = float.Parse(blockNode.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
            float Rotation_Y = float.Parse(blockNode.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
            float Rotation_Z = float.Parse(blockNode.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

            createObject = Instantiate(Resources.Load("MadeGuideBlock/" + block_name)) as GameObject;
            // The guide is created without a parent, so its local position equals the saved world
            // position.
            createObject.transform.localPosition = new Vector3(Position_X, Position_Y, Position_Z);
            createObject.transform.eulerAngles = new Vector3(Rotation_X, Rotation_Y, Rotation_Z);
        }
    }

}
