/*
 * Builds an XML snapshot of every block under blocks_parent and writes it into the myblocks folder
 * under streaming assets. The save runs in three steps: SetCamera asks the user to frame the
 * picture, MovePosion copies the main camera rig's pose onto the capture camera, and InputFilename
 * writes the file and can pass the record to FirebaseManager. SaveCtrl is the shared builder; it
 * leaves its result in xmlDoc for InputFilename, oldcallsaveOneButton and NameSaveClick to write,
 * and it refills the saved-file list. PopupMessage shows timed text, locks the four main buttons
 * for two seconds, and Update fades the popup in and out.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;          
using System.Globalization;
using UnityEngine.UI;
using TMPro;

public class Save : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null until this component has started.
    /// </summary>
    public static Save SA;
    public Transform blocks_parent;         

    public Text messagePopupText;

    //Save_Folder
    public Button save;
    public Button load;
    public Button stepLoad;
    public Button stepMade;
    public List<string> folderNames = new List<string>();
    [SerializeField] private GameObject cameraConfirmBTN;
    [SerializeField] private GameObject MovePositionConfirmBTN;
    /// <summary>
    /// mainCamera and captureCamera both need the four-level first-child chain that MovePosion
    /// copies transform by transform.
    /// </summary>
    [SerializeField] private GameObject mainCamera;
    [SerializeField] private GameObject captureCamera;
  
    public GameObject saveNamePanel;
    public Text inputNameTxt;

    Image messagePopupImage;
    bool isPopup;

    public Transform saveListPopup;
    public string folderName;

    public GameObject userDataUI;                       // 온/오프
    public Text itemnameTXT;                            // 저장한 명칭으로 등록하기

    public GameObject findUI;

    public GameObject side2;//_save
    public GameObject bottomSmall;
    public GameObject bottomVerySmall;

    /// <summary>
    /// Its text, N, W, S or E, picks which side2 child SetCamera moves.
    /// </summary>
    public Text look;//우측 상단 정면그림

    /// <summary>
    /// Filled only by oldcallsaveOneButton.
    /// </summary>
    public FileManager.FileSaveData OldData;
    /// <summary>
    /// Null until SaveCtrl runs and replaced on each call; NameSaveClick writes whatever snapshot
    /// the last SaveCtrl call left here.
    /// </summary>
    public XmlDocument xmlDoc;

    void Start()
    {
        SA=this;
        // The popup text's parent holds the Image that Update fades behind the message.
        messagePopupImage = messagePopupText.gameObject.transform.parent.GetComponent<Image>();

        // Category names shown as folder buttons by SaveFolder and by StepMadeGuide.StepMadeClick,
        // in this order.
        folderNames.Add("1.airplane");
        folderNames.Add("2.car");
        folderNames.Add("3.train");
        folderNames.Add("4.ship");
        folderNames.Add("5.dino");
        folderNames.Add("6.animal");
        folderNames.Add("7.house");
        folderNames.Add("8.furniture");
        folderNames.Add("9.etc");
        folderNames.Add("10.etc");
    }

    public void SaveClick()         
    {
        // With no blocks the capture steps never start and the popup says why.
        if (blocks_parent.childCount == 0)
        {
            PopupMessage("저장할 블록이 없습니다");
            return;
        }
        SetCamera();
    }
    public void SetCamera()         
    {
        // side2 is moved into view first, then only the child matching look's text drops 500
        // units; any other text moves no child.
        side2.transform.localPosition = new Vector3(0, 200, 0);
        switch (look.text)
        {
            case "N":
                side2.transform.GetChild(0).localPosition = new Vector3(0, -500, 0);
                break;
            case "W":
                side2.transform.GetChild(1).localPosition = new Vector3(0, -500, 0);
                break;
            case "S":
                side2.transform.GetChild(2).localPosition = new Vector3(0, -500, 0);
                break;
            case "E":
                side2.transform.GetChild(3).localPosition = new Vector3(0, -500, 0);
                break;
        }
        PopupMessage("저장할 사진을 위해 카메라를 조정해 주세요 ");
        // This confirm button is hidden again in MovePosion.
        cameraConfirmBTN.SetActive(true);
    }

    public void MovePosion()            // setcamera(1단계) + MovePosion(2단계) => saveClick(=3단계)
    {
        // Position and rotation are copied level by level down the first-child chain, four
        // transforms deep, so the capture camera takes exactly the view the user just framed.
        captureCamera.transform.position = mainCamera.transform.position;
        captureCamera.transform.rotation = mainCamera.transform.rotation;
        captureCamera.transform.GetChild(0).position = mainCamera.transform.GetChild(0).position;
        captureCamera.transform.GetChild(0).rotation = mainCamera.transform.GetChild(0).rotation;
        captureCamera.transform.GetChild(0).GetChild(0).position = mainCamera.transform.GetChild(0).GetChild(0).position;
        captureCamera.transform.GetChild(0).GetChild(0).rotation = mainCamera.transform.GetChild(0).GetChild(0).rotation;
        captureCamera.transform.GetChild(0).GetChild(0).GetChild(0).position = mainCamera.transform.GetChild(0).GetChild(0).GetChild(0).position;
        captureCamera.transform.GetChild(0).GetChild(0).GetChild(0).rotation = mainCamera.transform.GetChild(0).GetChild(0).GetChild(0).rotation;

        cameraConfirmBTN.SetActive(false);

        PopupMessage("물체를 저장할 위치로 이동해 주세요  ");
        MovePositionConfirmBTN.SetActive(true);
    }


    public void InputFilename()                 //seve (3단계)
    {
        MovePositionConfirmBTN.SetActive(false);

        SaveCtrl();//xmlDoc을 만든다

        // The callback receives the FileSaveData chosen through FileManager.Save, writes the
        // snapshot to its filePath, and forwards the record to FirebaseManager only when
        // saveDatabase is set.
        FileManager.Save("블록 저장하기", "xml", Application.streamingAssetsPath + "/myblocks/", true, data => {
            xmlDoc.Save(data.filePath);
            Debug.Log("saveOne data.filePath="+data.filePath);

            //FileName 으로 db 만든다
            if (data.saveDatabase){
                FirebaseManager.FS.SaveOneButton(data);
            }    
            }, null);
    }
    
    public void oldcallsaveOneButton()
    {
        SaveCtrl();//xmlDoc을 만든다

        // The record is built by hand from the typed name with .xml appended, e.g. house gives
        // myblocks/house.xml, and the category is fixed at 1.
        OldData= new FileManager.FileSaveData();
        OldData.fileName=inputNameTxt.text+".xml"; 
        OldData.filePath=Application.streamingAssetsPath + "/myblocks/";
        OldData.category = 1;
        OldData.saveDatabase = true;

        Debug.Log("OldsaveOne data.filePath="+OldData.filePath+OldData.fileName);
        xmlDoc.Save(OldData.filePath+OldData.fileName);

        //FileName 으로 db 만든다
        FirebaseManager.FS.SaveOneButton(OldData);

        saveNamePanel.SetActive(false);
    }    
    /// <summary>
    /// Locks the four main buttons and opens saveListPopup with one instantiated folder button per
    /// folderNames entry, placed under the popup's first grandchild.
    /// </summary>
    void SaveFolder()                               
    {
        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;
        saveListPopup.gameObject.SetActive(true);

        for (int i = 0; i < folderNames.Count; i++)
        {
            GameObject folder = Instantiate(Resources.Load("SaveFolderListButton_Save"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;       // 폴더 생성하기
            folder.transform.GetChild(0).GetComponent<Text>().text = folderNames[i];        // 폴더 명칭
        }
    }

    public void SaveCtrl()
    {
        // PositionReturn runs on every block's CustomGrid before any value is read, so the values
        // written below are those left after that call.
        for (int i = 0; i < blocks_parent.childCount; i++)
        {
            blocks_parent.GetChild(i).GetComponentInChildren<CustomGrid>().PositionReturn();
        }

        xmlDoc = new XmlDocument();
        xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes"));
        // StepMadeGuide selects this same BlockInfo root when reading the file back.
        XmlNode root = xmlDoc.CreateNode(XmlNodeType.Element, "BlockInfo", string.Empty);
        xmlDoc.AppendChild(root);

        for (int i = 0; i < blocks_parent.childCount; i++)
        {
            // Each block element is named Block plus its child index, e.g. Block0, Block1;
            // StepMadeGuide.StepByStep finds steps by these names, so child order becomes build
            // order.
            XmlNode childNode = xmlDoc.CreateNode(XmlNodeType.Element, "Block" + i, string.Empty);
            root.AppendChild(childNode);

            XmlElement name = xmlDoc.CreateElement("Name");
            // The GameObject name is stored unchanged, including any (Clone) suffix, which
            // StepByStep removes on reading.
            name.InnerText = blocks_parent.GetChild(i).gameObject.name;
            childNode.AppendChild(name);

            XmlElement color = xmlDoc.CreateElement("Color");
            // Only the name of Drag.originalMat is stored, not the material itself.
            color.InnerText = blocks_parent.GetChild(i).GetComponentInChildren<Drag>().originalMat.name;
            childNode.AppendChild(color);

            XmlElement Position_X = xmlDoc.CreateElement("Position_X");
            // World positions are rounded to whole units, e.g. x = 2.6 is written as 3, and
            // formatted with the invariant culture so StepByStep's invariant float.Parse reads
            // them back on any device culture.
            Position_X.InnerText = Mathf.Round(blocks_parent.GetChild(i).position.x).ToString(CultureInfo.InvariantCulture);
            childNode.AppendChild(Position_X);

            XmlElement Position_Y = xmlDoc.CreateElement("Position_Y");
            Position_Y.InnerText = Mathf.Round(blocks_parent.GetChild(i).position.y).ToString(CultureInfo.InvariantCulture);
            childNode.AppendChild(Position_Y);

            XmlElement Position_Z = xmlDoc.CreateElement("Position_Z");
            Position_Z.InnerText = Mathf.Round(blocks_parent.GetChild(i).position.z).ToString(CultureInfo.InvariantCulture);
            childNode.AppendChild(Position_Z);

            XmlElement Rotation_X = xmlDoc.CreateElement("Rotation_X");
            // Rotations come from the Drag object's local Euler angles, not the block root's,
            // rounded to whole degrees; Unity reports them in 0 to 360, so a -90 turn is written
            // as 270.
            Rotation_X.InnerText = Mathf.Round(blocks_parent.GetChild(i).GetComponentInChildren<Drag>().transform.localEulerAngles.x).ToString(CultureInfo.InvariantCulture);
            childNode.AppendChild(Rotation_X);

            XmlElement Rotation_Y = xmlDoc.CreateElement("Rotation_Y");
            Rotation_Y.InnerText = Mathf.Round(blocks_parent.GetChild(i).GetComponentInChildren<Drag>().transform.localEulerAngles.y).ToString(CultureInfo.InvariantCulture);
            childNode.AppendChild(Rotation_Y);

            XmlElement Rotation_Z = xmlDoc.CreateElement("Rotation_Z");
            Rotation_Z.InnerText = Mathf.Round(blocks_parent.GetChild(i).GetComponentInChildren<Drag>().transform.localEulerAngles.z).ToString(CultureInfo.InvariantCulture);
            childNode.AppendChild(Rotation_Z);
        }

        // The list is emptied first, then gets one entry per existing xml file.
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            // Destroy is deferred to frame end, so this loop sees a constant childCount and the
            // new entries below sit beside the old ones until then.
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        // Directory.GetFiles throws DirectoryNotFoundException when the myblocks folder does not
        // exist.
        string[] files = Directory.GetFiles(Application.streamingAssetsPath + "/myblocks", "*.xml");
        for (int i = 0; i < files.Length; i++)
        {
            GameObject go = Instantiate(Resources.Load("SaveListText"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            DirectoryInfo di = new DirectoryInfo(files[i]);
            string fileName;
            fileName = di.Name.Replace(".xml", "");
            go.transform.GetComponent<Text>().text = fileName;
        }
    }

    public void NameSaveClick()
    {
        // An empty name skips the write, the UI reset and the user data panels.
        if (inputNameTxt.text != "")
        {
            // The typed name becomes the file name, e.g. house is written to myblocks/house.xml,
            // replacing any file of that name.
            string fileName = inputNameTxt.text;
                // 이제 로컬에 저장함 
                
            xmlDoc.Save(Application.streamingAssetsPath + "/myblocks/" + fileName + ".xml");

            saveNamePanel.SetActive(false);
            save.interactable = true;
            load.interactable = true;
            stepLoad.interactable = true;
            stepMade.interactable = true;

            /// 사용자데이터 UI
            // 1. 폴더 버튼 삭제
            for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
            {
                Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
            }
            // 2.bottomSmall 위치 원래자리로 replace
            bottomSmall.transform.localPosition = new Vector3(0, -299, 0);
            bottomVerySmall.transform.localPosition = new Vector3(0, -299, 0);
        
            // The saved name is copied into the user data panel's item name.
            itemnameTXT.text = inputNameTxt.text;
            userDataUI.SetActive(true);

            findUI.SetActive(true);
        }
   }

    /// <summary>
    /// Closes the name panel without writing, unlocks the four buttons and clears the list entries
    /// the same way NameSaveClick does.
    /// </summary>
    public void XClick()            // save
    {
        saveNamePanel.SetActive(false);
        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
        stepMade.interactable = true;

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }

    }

    /// <summary>
    /// Each call schedules its own PopupDelet two seconds later, so after two quick messages the
    /// buttons unlock and the fade-out starts two seconds after the first call.
    /// </summary>
    public void PopupMessage(string message)         
    {
        messagePopupText.text = message;
        isPopup = true;
        Invoke("PopupDelet", 2f);

        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;
    }
    void PopupDelet()               
    {
        isPopup = false;

        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
        stepMade.interactable = true;
    }
    /// <summary>
    /// Each frame moves the colors 5 × deltaTime of the way to their targets, about 8% per frame at
    /// 60 fps, an easing that slows near the target; the image fades toward 0.5 alpha while shown.
    /// </summary>
    void Update()
    {
        if(isPopup) 
        {
            messagePopupImage.gameObject.SetActive(true);
            messagePopupText.color = Vector4.Lerp(messagePopupText.color, Color.white, Time.deltaTime * 5f);
            messagePopupImage.color = Vector4.Lerp(messagePopupImage.color, new Vector4(0, 0, 0, 0.5f), Time.deltaTime * 5f);
        }
        else 
        {
            messagePopupText.color = Vector4.Lerp(messagePopupText.color, new Vector4(1, 1, 1, 0), Time.deltaTime * 5f);
            messagePopupImage.color = Vector4.Lerp(messagePopupImage.color, new Vector4(0, 0, 0, 0), Time.deltaTime * 5f);
          
            // The Lerp only approaches zero, so a 0.1 alpha threshold is what finally disables the
            // image.
            if(messagePopupImage.color.a <= 0.1f)
            {
                messagePopupImage.gameObject.SetActive(false);
            }
        }
    }

}                   // Save 스크립트
