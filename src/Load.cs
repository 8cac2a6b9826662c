/*
 * Draws saved block designs from XML files into the scene in two ways: as the 3x3 ring of world
 * plots around the current one, drawn automatically, and as a single design loaded on demand,
 * either whole or one block at a time. Update copies the current plot from IOcontrol into
 * LoadBlock. LoadBlock finds plot objects by their "WX{x}WZ{z}" names and passes each undrawn one
 * through display to fireLoadCtrl, which reads the file under persistentDataPath and instantiates
 * prefabs under that plot. The button handlers reach LoadCtrl, LoadOneCtrl, StepOneCtrl or
 * StepLoadCtrl. The step variants keep the parsed document in xmlDoc and nodeParent and the
 * current index in step, which StepByStep, NextStep, NextAllStepCoroutine and BackStepCoru then
 * share. folderName is shared as well: readNameObject and fireLoadCtrl set it, and LoadCtrl and
 * StepLoadCtrl use it to choose between reading from disk and loading from Resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.Globalization;
using TMPro;

//Firebase
using Firebase.Database;
using Firebase.Auth;
using Firebase.Extensions;

public class Load : MonoBehaviour
{
    /// <summary>
    /// readNameObject joins these two texts into a plot object name, so their text must match the
    /// numbers used in the plot object names exactly.
    /// </summary>
    public Text WX;
    public Text WZ;
    /// <summary>
    /// These are copies of IOcontrol.IO.wx and wz, refreshed at the start of every Update,
    /// including frames where ToggleSwitch.isSQL stops the rest of Update; LoadBlock and the
    /// whole*Click handlers use them as the current plot.
    /// </summary>
    private int wx;
    private int wz;

    /// <summary>
    /// timei counts the frames that pass the isSQL check, and timej holds the value timei had at
    /// the last LoadBlock call; Update uses the gap between them to throttle loading.
    /// </summary>
    public int timei;
    public int timej;

    /// <summary>
    /// PauseStep sets this flag, and NextAllStepCoroutine clears it when it acts on it.
    /// </summary>
    bool pause=false;

    /// <summary>
    /// This is the base folder for LoadCtrl and StepLoadCtrl: a value that starts with
    /// persistentDataPath means the file is read from disk, and any other value is used as a
    /// Resources path under BlockData.
    /// </summary>
    public string folderName;
    /// <summary>
    /// This is the parent of the blocks placed by the single-design loaders and by the step guide;
    /// BackStepCoru treats its last children as the most recent steps.
    /// </summary>
    public Transform blocks_parent;
    public Transform otherblocks_parent;
    public Button save;
    public Button load;
    public Button stepLoad;
    public Button stepMade;
    public GameObject next;
    public GameObject moveObject;
    public GameObject complete;
    public GameObject helpText;

    public GameObject detail2Object;
    public GameObject centerObject;

    public Text stepNO;
    public Text stepColor;
    public Text coordWX;
    public Text coordWZ;



    /// <summary>
    /// The first grandchild of this popup, reached by GetChild(0).GetChild(0), holds the folder
    /// buttons that LoadClick and StepLoadClick build and that XClick, SaveListDelete and the
    /// loaders empty.
    /// </summary>
    public Transform saveListPopup;
    public GameObject yesOrNo;

    /// <summary>
    /// StepLoadClick sets this to true and LoadClick sets it to false.
    /// </summary>
    [HideInInspector] public bool isStep;

    /// <summary>
    /// Every load replaces these. The step methods read them after the load that set them, and
    /// fireLoadCtrl overwrites them whenever it draws a neighbour plot, which changes what a later
    /// NextStep places.
    /// </summary>
    private XmlDocument xmlDoc;
    private XmlNode nodeParent;
    private StepMadeGuide StepMadeGuide_script;
    private Save save_script;

    /// <summary>
    /// Start assigns this instance here, so the field is still unset for any caller that runs
    /// before this Start.
    /// </summary>
    public static Load BS;

    public Text itemnameTXT;
    public Text ownernameTXT;

    /// <summary>
    /// display stores the plot object in folderObjectWZ, and fireLoadCtrl uses it as the parent, so
    /// it must be assigned before fireLoadCtrl runs.
    /// </summary>
    GameObject folderObjectWX;
    GameObject folderObjectWZ;
    GameObject createObject;
    GameObject nameObject;
    GameObject presentObject;
    /// <summary>
    /// This is the index of the last BlockN element the step guide placed; the step loaders reset
    /// it to 0 when they place Block0.
    /// </summary>
    int step;

    private void Start()
    {
        timei = 0;
        timej = 0;

        BS = this;
        // Save and StepMadeGuide are looked up on this same GameObject, and the click handlers
        // dereference both of them.
        StepMadeGuide_script = this.GetComponent<StepMadeGuide>();
        save_script = this.GetComponent<Save>();
     }

    public void Update()
    {
        // The coordinates are read before the isSQL check, so they stay current even while loading
        // is suspended.
        wx = IOcontrol.IO.wx;
        wz = IOcontrol.IO.wz;
        if(ToggleSwitch.isSQL){
            return;
        }
        // Example: timej starts at 0, so LoadBlock first runs when timei reaches 6, then at 12, 18
        // and so on up to 180, which makes 30 passes; after that no more passes happen unless
        // timei is set back below 181.
        timei++;
        if (timei <= 180 && timei - timej > 5)
        {

            LoadBlock();
            timej = timei;
        }
    }

    /// <summary>
    /// Visits the 3x3 block of plots around (wx, wz), taking rows from wz+1 down to wz-1 and,
    /// within each row, going from wx-1 to wx+1, so case 4 is the current plot. A cell is drawn
    /// only when its plot object exists and its "displayed" marker does not. A break inside an if
    /// leaves only the switch, so the loop still moves on to the next cell.
    /// </summary>
    public void LoadBlock()
    {
        for (int i = 0; i < 9; i++)
        {


            switch (i)
            {

                // Example: with wx = 3 and wz = 5 this looks for "WX2WZ6", skips it if
                // "WX2WZ6displayed" exists, and otherwise draws the file named by the TMP_Text on
                // "WX2WZ6url".
                case 0:
                    // 1
                    if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz + 1).ToString()))
                    {

                        if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz + 1).ToString() + "displayed")) break;

                        // Every plot object is expected to have a matching "url" object;
                        // GetComponent on a null Find result throws.
                        TMP_Text tmpText = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();

                        display(wx - 1, wz + 1, tmpText.text);
                    }
                    break;

                case 1:
                    // 2
                    if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString()))
                    {
                        if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString() + "displayed")) break;
                        TMP_Text tmpText = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();
                        display(wx, wz + 1, tmpText.text);
                    }
                    break;

                case 2:
                    // 3
                    if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz + 1).ToString()))
                    {
                        if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz + 1).ToString() + "displayed")) break;
                        TMP_Text tmpText = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();
                        display(wx + 1, wz + 1, tmpText.text);
                    }
                    break;

                case 3:
                    // 4
                    if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString()))
                    {
                        if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString() + "displayed")) break;
                        TMP_Text tmpText = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();
                        display(wx - 1, wz, tmpText.text);
                    }
                    break;

                case 4:
                    // 5
                    if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString()))
                    {
                        // If the current plot is already drawn, each pass refreshes the two labels
                        // from its "itemname" and "username" objects instead of drawing it again.
                        if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString() + "displayed"))
                        {
                            TMP_Text itemtmpText = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString() + "itemname").GetComponent<TMP_Text>();

                            itemnameTXT.text = "Itemname:" + itemtmpText.text;


                           TMP_Text usertmpText = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString() + "username").GetComponent<TMP_Text>();

                            ownernameTXT.text = "Owner:" + usertmpText.text;
                        }
                        else
                        {
                            TMP_Text tmpText = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx, wz, tmpText.text);
                        }
                    }
                    else {
                    // There is no plot object at the current coordinates, so both labels show
                    // null.
                    itemnameTXT.text = "Itemname: null" ;
                    ownernameTXT.text = "Owner: null" ;
                }
                    break;

                case 5:
                    // 6
                    if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString()))
                    {
                        if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString() + "displayed")) break;
                        TMP_Text tmpText = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();
                        display(wx + 1, wz, tmpText.text);
                    }
                    break;

                case 6:
                    // 7
                    if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz - 1).ToString()))
                    {
                        if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz - 1).ToString() + "displayed")) break;
                        TMP_Text tmpText = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();
                        display(wx - 1, wz - 1, tmpText.text);
                    }
                    break;

                case 7:
                    // 8
                    if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1).ToString()))
                    {
                        if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1).ToString() + "displayed")) break;
                        TMP_Text tmpText = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();
                        display(wx, wz - 1, tmpText.text);
                    }
                    break;

                case 8:
                    // 9
                    if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz - 1).ToString()))
                    {
                        if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz - 1).ToString() + "displayed")) break;
                        TMP_Text tmpText = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();
                        display(wx + 1, wz - 1, tmpText.text);
                    }
                    break;
            }

            }
        }



    /// <summary>
    /// Adds three checks before fireLoadCtrl: the column object "WX{wx}" must exist, the plot
    /// object must exist without a marker, and WorldDataManager_API.BlockList must hold an entry
    /// with the same X and Z whose Block is set. The parameters wx and wz hide the fields of the
    /// same name.
    /// </summary>
    public void display(int wx, int wz, string turl)
    {
        if (GameObject.Find("WX" + wx.ToString()) != null)
        {

            if (GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString()) != null)
            {

                if (!GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString() + "displayed")){

                    var item = WorldDataManager_API.Instance.BlockList.Find(block => block.X == wx && block.Z == wz);

                    if(item?.Block != null){

                    // secret is only used in the log. A missing item_secret gives null, which is
                    // not equal to 1, so such a plot counts as public and is drawn.
                    bool secret = item.Block.item_secret?.secret == 1;
                    if(item.Block.item_secret?.secret != 1) {
                            Debug.Log($"display_dbg {wx}, {wz}, {secret}");
                        // This must be assigned before fireLoadCtrl, which parents the marker and
                        // all blocks to this object.
                        folderObjectWZ = GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString());

                        fireLoadCtrl(wx, wz, turl);

                        Debug.Log("successfully displayed");
                    }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Reads persistentDataPath/blockText, places a "displayed" marker under the plot, and then
    /// places every block of the file shifted into that plot's area. It also sets folderName and
    /// replaces xmlDoc and nodeParent.
    /// </summary>
    public void fireLoadCtrl(int wx, int wz, string blockText)
    {
        folderName = Application.persistentDataPath;

        string xml;
        try
        {
            xml = System.IO.File.ReadAllText(folderName + "/" + blockText);
        }
        catch (System.IO.FileNotFoundException)
        {
            print("file not found: " + blockText);
            return;
        }

        xmlDoc = new XmlDocument();
        // With a null resolver the parser does not fetch external resources, such as a DTD, that
        // the file refers to.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");

        // The marker is created before any block, so if placing a block throws, the plot still
        // counts as displayed and is not retried.
        nameObject = Instantiate(Resources.Load("Block/nameObject"), folderObjectWZ.transform) as GameObject;
        // Example: wx = 1 and wz = 2 put the marker at local position (108, 0, 497).
        nameObject.transform.localPosition = new Vector3((wx * 200) - 92, 0, (wz * 200) + 97);
        nameObject.name = "WX" + wx.ToString() + "WZ" + wz.ToString() + "displayed";

        // Elements are fetched by name, Block0 to Block{n-1}, where n is the number of BlockInfo
        // children. A number outside that range is never reached, and an element name that appears
        // twice is placed once for each copy.
        for (int i = 0; i < nodeParent.ChildNodes.Count; i++) //childnode
        {
            foreach (XmlNode node in xmlDoc.SelectNodes("BlockInfo/Block" + i.ToString()))//block0
            {
                string nameB = node.SelectSingleNode("Name").InnerText;
                // Unity appends "(Clone)" to the names of instantiated objects; removing it here
                // lets the saved name match a prefab in Resources/Block.
                nameB = nameB.Replace("(Clone)", "");
                string color = node.SelectSingleNode("Color").InnerText;
                // Example: a saved color "0.Red (Instance)" becomes "0.Red", which must be the
                // name of an asset under Resources/Materials.
                color = color.Replace("(Instance)", "");
                color = color.Replace(" ", "");//여백을 제거하기 위해
                color = color.Replace("(Clone)", "");

                // InvariantCulture makes '.' the decimal separator whatever the device locale is.
                // Positions are offset by 200 units per plot, so Position_X 10 in plot wx = 2
                // becomes 410, while the height is kept as saved.
                float posx = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture) + wx * 200;
                float posy = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
                float posz = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture) + wz * 200;
                float rotx = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
                float roty = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
                float rotz = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

                createObject = Instantiate(Resources.Load("Block/" + nameB), folderObjectWZ.transform) as GameObject;

                createObject.transform.localPosition = new Vector3(posx, posy, posz);

                // The rotation goes on the first child, and eulerAngles sets it in world space, so
                // every block prefab needs at least one child.
                createObject.transform.GetChild(0).eulerAngles = new Vector3(rotx, roty, rotz);

                // Each block gets its own copy of the material, so a change to one block's
                // material does not reach the others or the asset itself.
                Material myMaterial = Instantiate(Resources.Load("Materials/" + color) as Material);
                createObject.GetComponentInChildren<MeshRenderer>().material = myMaterial;
            }
        }
    }

    /// <summary>
    /// Disables the four main buttons, then fills the popup container with a "LOCAL FOLDER" entry
    /// plus one entry per name in Save.folderNames, and opens a chooser for xml files in
    /// StreamingAssets/myblocks.
    /// </summary>
    public void LoadClick()
    {
        StepMadeGuide_script.isStepMade = false;
        isStep = false;
        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;

        var folderButton = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
        folderButton.transform.GetComponentInChildren<Text>().text = "LOCAL FOLDER";

        for (int i = 0; i < save_script.folderNames.Count; i++)
        {

            var savedFolderButton = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            savedFolderButton.transform.GetComponentInChildren<Text>().text = save_script.folderNames[i];

        }

        string folder = Application.streamingAssetsPath + "/myblocks/";
        // CreateDirectory does nothing if the folder already exists, so the chooser always has a
        // folder to start in.
        System.IO.Directory.CreateDirectory(folder);

        // Call fileManager to choose the xml file


        FileManager.Load("파일 불러오기", new string[] { "xml" }, folder, path =>
        {
            // Both the chosen-file callback and the cancel callback turn the buttons back on; the
            // popup entries are left for XClick or SaveListDelete to remove.
            LoadOneCtrl(path);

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
    }

    /// <summary>
    /// Follows the same flow as LoadClick, but sets isStep, sends the chosen file to StepOneCtrl,
    /// and adds the popup entries only after FileManager.Load has been called.
    /// </summary>
    public void StepLoadClick()
    {
        StepMadeGuide_script.isStepMade = false;
        isStep = true;
        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;

        string folder = Application.streamingAssetsPath + "/myblocks/";
        System.IO.Directory.CreateDirectory(folder);

        FileManager.Load("step 파일 불러오기", new string[] { "xml" }, folder, path =>
        {
            StepOneCtrl(path);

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
        var folderButton = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
        folderButton.transform.GetComponentInChildren<Text>().text = "LOCAL FOLDER";

        for (int i = 0; i < save_script.folderNames.Count; i++)
        {

            var savedFolderButton = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            savedFolderButton.transform.GetComponentInChildren<Text>().text = save_script.folderNames[i];

        }

    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during the loop
    /// and indexing by i reaches every entry.
    /// </summary>
    public void XClick()
    {
        saveListPopup.gameObject.SetActive(false);
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);

        }

        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
        stepMade.interactable = true;
    }

    /// <summary>
    /// Clears the popup the same way XClick does, but leaves the buttons as they are.
    /// </summary>
    public void SaveListDelete()
    {
        saveListPopup.gameObject.SetActive(false);
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);

        }
    }

    public void CanBtnClick()
    {
        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
        stepMade.interactable = true;
    }


    // 여러 개 중에 하나 불러오기
    public void LoadOneCtrl(string filePath)
    {

        // Loads a design from a full file path into blocks_parent at its saved coordinates, with
        // no plot offset, and without clearing earlier blocks or guides. colorCount has 14 slots,
        // of which the switch fills eight; it is local, so the counts only reach the log.
        int[] colorCount = new int[14];
        string xml = System.IO.File.ReadAllText(filePath);

        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");

        for (int i = 0; i < nodeParent.ChildNodes.Count; i++) //childnode
        {
            foreach (XmlNode node in xmlDoc.SelectNodes("BlockInfo/Block" + i.ToString()))//block0
            {
                string nameB = node.SelectSingleNode("Name").InnerText;
                nameB = nameB.Replace("(Clone)", "");
                string color = node.SelectSingleNode("Color").InnerText;
                color = color.Replace("(Instance)", "");
                color = color.Replace(" ", "");//여백을 제거하기 위해
                color = color.Replace("(Clone)", "");

                float posx = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture);
                float posy = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
                float posz = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture);
                float rotx = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
                float roty = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
                float rotz = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

                createObject = Instantiate(Resources.Load("Block/" + nameB), blocks_parent) as GameObject;

                createObject.transform.localPosition = new Vector3(posx, posy, posz);

                createObject.transform.GetChild(0).eulerAngles = new Vector3(rotx, roty, rotz);

                Material myMaterial = Instantiate(Resources.Load("Materials/" + color) as Material);
                createObject.GetComponentInChildren<MeshRenderer>().material = myMaterial;


                switch (color)
                {
                    // Example: two "0.Red" blocks log "colorCount0.Red1" and then
                    // "colorCount0.Red2"; colors other than the eight listed are placed but not
                    // counted.
                    case "0.Red":
                        colorCount[0]++;
                        Debug.Log("colorCount" + color + colorCount[0]);
                        break;
                    case "1.Orange":
                        colorCount[1]++;
                        Debug.Log("colorCount" + color + colorCount[1]);
                        break;
                    case "2.Yellow":
                        colorCount[2]++;
                        Debug.Log("colorCount" + color + colorCount[2]);
                        break;
                    case "3.Green":
                        colorCount[3]++;
                        Debug.Log("colorCount" + color + colorCount[3]);
                        break;
                    case "4.Blue":
                        colorCount[4]++;
                        Debug.Log("colorCount" + color + colorCount[4]);
                        break;
                    case "5.Purple":
                        colorCount[5]++;
                        Debug.Log("colorCount" + color + colorCount[5]);
                        break;
                    case "6.White":
                        colorCount[6]++;
                        Debug.Log("colorCount" + color + colorCount[6]);
                        break;
                    case "7.Black":
                        colorCount[7]++;
                        Debug.Log("colorCount" + color + colorCount[7]);
                        break;
                }

            }
        }
    }

    /// <summary>
    /// This builds a whole design into blocks_parent after clearing any step guides. If folderName
    /// is persistentDataPath or a folder under it the file is read from disk. Otherwise it is loaded as a TextAsset
    /// from Resources/BlockData/{folderName}, and a missing asset there fails on .text.
    /// </summary>
    public void LoadCtrl(string blockText)
    {
        int[] colorCount = new int[14];
        // Objects tagged MadeGuide are removed before the new design is built; because Destroy is
        // deferred, they stay in the scene until the frame ends.
        if (GameObject.FindWithTag("MadeGuide"))
        {
            var madeGuides = GameObject.FindGameObjectsWithTag("MadeGuide");
            foreach (GameObject madeGuide in madeGuides)
            {
                Destroy(madeGuide.gameObject);
            }
        }
        // This is the whole-design layout, the reverse of what the step loaders set: next and the
        // center marker are hidden and moveObject is shown.
        next.SetActive(false);
        moveObject.SetActive(true);
        centerObject.SetActive(false);

        string xml;
        if (folderName.StartsWith(Application.persistentDataPath))
        {
            xml = System.IO.File.ReadAllText(folderName + "/" + blockText);
        }
        else
        {
            // Resources paths are given without a file extension, so blockText must name the asset
            // without one.
            xml = (Resources.Load("BlockData/" + folderName + "/" + blockText) as TextAsset).text;
        }

        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");

        for (int i = 0; i < nodeParent.ChildNodes.Count; i++) //childnode
        {
            foreach (XmlNode node in xmlDoc.SelectNodes("BlockInfo/Block" + i.ToString()))//block0
            {
                string nameB = node.SelectSingleNode("Name").InnerText;
                nameB = nameB.Replace("(Clone)", "");
                string color = node.SelectSingleNode("Color").InnerText;
                color = color.Replace("(Instance)", "");
                color = color.Replace(" ", "");//여백을 제거하기 위해
                color = color.Replace("(Clone)", "");

                float posx = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture);
                float posy = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
                float posz = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture);
                float rotx = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
                float roty = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
                float rotz = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

                createObject = Instantiate(Resources.Load("Block/" + nameB), blocks_parent) as GameObject;

                createObject.transform.localPosition = new Vector3(posx, posy, posz);

                createObject.transform.GetChild(0).eulerAngles = new Vector3(rotx, roty, rotz);

                Material myMaterial = Instantiate(Resources.Load("Materials/" + color) as Material);
                createObject.GetComponentInChildren<MeshRenderer>().material = myMaterial;


                switch (color)
                {
                    case "0.Red":
                        colorCount[0]++;
                        Debug.Log("colorCount" + color + colorCount[0]);
                        break;
                    case "1.Orange":
                        colorCount[1]++;
                        Debug.Log("colorCount" + color + colorCount[1]);
                        break;
                    case "2.Yellow":
                        colorCount[2]++;
                        Debug.Log("colorCount" + color + colorCount[2]);
                        break;
                    case "3.Green":
                        colorCount[3]++;
                        Debug.Log("colorCount" + color + colorCount[3]);
                        break;
                    case "4.Blue":
                        colorCount[4]++;
                        Debug.Log("colorCount" + color + colorCount[4]);
                        break;
                    case "5.Purple":
                        colorCount[5]++;
                        Debug.Log("colorCount" + color + colorCount[5]);
                        break;
                    case "6.White":
                        colorCount[6]++;
                        Debug.Log("colorCount" + color + colorCount[6]);
                        break;
                    case "7.Black":
                        colorCount[7]++;
                        Debug.Log("colorCount" + color + colorCount[7]);
                        break;
                }

            }
        }
        // The popup entries are cleared only after every block has been placed, so an exception
        // while parsing leaves them in place.
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Starts the step guide from a full file path. It removes MadeGuide objects, resets step to 0,
    /// keeps the parsed document for later step calls, switches the UI to step mode and places
    /// Block0 only; blocks already under blocks_parent stay.
    /// </summary>
    public void StepOneCtrl(string filePath)
    {
        if (GameObject.FindWithTag("MadeGuide"))
        {
            var madeGuides = GameObject.FindGameObjectsWithTag("MadeGuide");
            foreach (GameObject madeGuide in madeGuides)
            {
                Destroy(madeGuide.gameObject);
            }
        }
        step = 0;
        string xml;

        xml = System.IO.File.ReadAllText(filePath);

        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");

        next.SetActive(true);
        moveObject.SetActive(false);
        centerObject.SetActive(true);

        StepByStep();

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }

    }
    /// <summary>
    /// Works like StepOneCtrl, but finds the file through folderName as LoadCtrl does. When called
    /// from wholeStepLoadClick, readNameObject has already emptied blocks_parent.
    /// </summary>
    public void StepLoadCtrl(string blockText)
    {
        if (GameObject.FindWithTag("MadeGuide"))
        {
            var madeGuides = GameObject.FindGameObjectsWithTag("MadeGuide");
            foreach (GameObject madeGuide in madeGuides)
            {
                Destroy(madeGuide.gameObject);
            }
        }
        step = 0;
        string xml;
        if (folderName.StartsWith(Application.persistentDataPath))
        {
            xml = System.IO.File.ReadAllText(folderName + "/" + blockText);
        }
        else
        {
            xml = (Resources.Load("BlockData/" + folderName + "/" + blockText) as TextAsset).text;
        }

        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");

        next.SetActive(true);
        moveObject.SetActive(false);
        centerObject.SetActive(true);
        StepByStep();

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }

    }

    /// <summary>
    /// Prepares the current plot's design for loading. It empties blocks_parent, points folderName
    /// at persistentDataPath, and stores the first child of the plot named by the WX and WZ texts
    /// as presentObject, whose TMP_Text holds the file name. It then calls IOcontrol.IO.movehome.
    /// </summary>
    public void readNameObject()
    {
        //remove all on child parent
        if (blocks_parent.childCount != 0)
        {
            // Destroy is deferred, so childCount does not shrink during the loop and every child
            // is reached.
            for (int i = 0; i < blocks_parent.childCount; i++)
            {
                Destroy(blocks_parent.GetChild(i).gameObject);

            }
        }

        folderName = Application.persistentDataPath;//현재 폴더

        // This throws if no object has that name or if the object has no children.
        presentObject = GameObject.Find("WX" + WX.text + "WZ" + WZ.text).transform.GetChild(0).gameObject;

        IOcontrol.IO.movehome();

    }

    /// <summary>
    /// Runs only when the selected block is not marked secret; a null item_secret counts as public.
    /// It records the url and the price, plus one, from WorldDataManager datas[1,1], and stores the
    /// current plot in px/pz and myVisit. readNameObject must run before LoadCtrl because it sets
    /// presentObject and folderName.
    /// </summary>
    public void wholeLoadClick() {
        if(WorldDataManager_API.Instance.selBlock.Block.item_secret?.secret != 1){
            IOcontrol.IO.presentPay = WorldDataManager.instance.datas[1,1].pay+1;
            IOcontrol.IO.preitem_url = WorldDataManager.instance.datas[1,1].item_url;
            IOcontrol.IO.px = wx;
            IOcontrol.IO.pz = wz;

            Debug.Log("IOcontrol.IO.presentPay=" + IOcontrol.IO.presentPay);
            Debug.Log("IOcontrol.IO.preitem=" + IOcontrol.IO.preitem_url);
            IOcontrol.IO.myVisit.wx = wx;
            IOcontrol.IO.myVisit.wz = wz;

            readNameObject();

            TMP_Text tmpText = presentObject.GetComponent<TMP_Text>();
            LoadCtrl(tmpText.text);
        }
    }

    /// <summary>
    /// Records the same values as wholeLoadClick, then starts the step guide through StepLoadCtrl
    /// instead of loading the whole design.
    /// </summary>
    public void wholeStepLoadClick() {
        if(WorldDataManager_API.Instance.selBlock.Block.item_secret?.secret != 1){
        IOcontrol.IO.myVisit.wx = wx;
        IOcontrol.IO.myVisit.wz = wz;

        IOcontrol.IO.presentPay = WorldDataManager.instance.datas[1,1].pay+1;
        IOcontrol.IO.preitem_url = WorldDataManager.instance.datas[1,1].item_url;
        Debug.Log("IOcontrol.IO.presentPay=" + IOcontrol.IO.presentPay);
        Debug.Log("IOcontrol.IO.preitem=" + IOcontrol.IO.preitem_url);
        IOcontrol.IO.px = wx;
        IOcontrol.IO.pz = wz;
        readNameObject();

        TMP_Text tmpText = presentObject.GetComponent<TMP_Text>();

        StepLoadCtrl(tmpText.text);
        }

    }

    /// <summary>
    /// Records the same values, then passes the file name to StepMadeGuide.SM.StepMadeCtrl instead
    /// of loading anything here.
    /// </summary>
    public void wholeStepMadeClick() {
        if(WorldDataManager_API.Instance.selBlock.Block.item_secret?.secret != 1){
        IOcontrol.IO.presentPay = WorldDataManager.instance.datas[1,1].pay+1;
        IOcontrol.IO.preitem_url = WorldDataManager.instance.datas[1,1].item_url;
        IOcontrol.IO.px = wx;
        IOcontrol.IO.pz = wz;
        IOcontrol.IO.myVisit.wx = wx;
        IOcontrol.IO.myVisit.wz = wz;
        readNameObject();

        TMP_Text tmpText = presentObject.GetComponent<TMP_Text>();

        StepMadeGuide.SM.StepMadeCtrl(tmpText.text);
        }
    }


    /// <summary>
    /// Places the remaining blocks one by one in a coroutine; PauseStep stops it before the next
    /// block.
    /// </summary>
    public void NextAllStep()
    {
        StartCoroutine(NextAllStepCoroutine());
    }

    /// <summary>
    /// The number of remaining blocks is fixed when the coroutine starts. Example: with 10 children
    /// and step 3, it runs 6 times, placing Block4 through Block9, with 0.1 s between each.
    /// </summary>
    public IEnumerator NextAllStepCoroutine() {
        var leftBlock = nodeParent.ChildNodes.Count - 1 - step;
        for (int i = 0; i < leftBlock; i++)
        {
            // pause is checked before each block and cleared when used. If PauseStep is called
            // while no coroutine is running, the flag stays set and the next NextAllStep stops at
            // once without placing a block.
            if (pause)
            {
                Debug.Log("step="+step);
                pause=false;
                break;
            }
            step++;
            StepByStep();
            yield return new WaitForSeconds(.1f);
            
        }
    }


    public void PauseStep(){
       pause=true;
    }

    public void BackStep()
    {
        StartCoroutine(BackStepCoru());

    }

    /// <summary>
    /// Removes the newest step block and moves the center marker and coordinate labels to the block
    /// before it. It expects blocks_parent to hold only step blocks, in placing order, and at least
    /// two of them; Transform.GetChild throws on an out-of-range index rather than returning null.
    /// </summary>
    private IEnumerator BackStepCoru()
    {
        if(detail2.instance.isDetailOn)
        {
            detail2Object.GetComponent<detail2>().resume();
            Debug.Log("done.   resume()  ");

        }
        // Everything after this line runs on the next frame, after resume.
        yield return null;



        // Example: with Block0 to Block5 placed and step 5, the center moves to Block4, stepNO
        // shows 4, Block5 is destroyed and step becomes 4.
        var centerTransform = blocks_parent.GetChild(blocks_parent.transform.childCount - 2);

        if(centerTransform != null)
        {
            centerObject.transform.position = centerTransform.transform.position;
            Debug.Log("done.   centerposition  ");
        }

        coordWX.text = centerTransform.transform.position.x.ToString();
        coordWZ.text = centerTransform.transform.position.z.ToString();
        detail2.instance.floorInput.text = (centerTransform.transform.position.y).ToString();
        // The step number shown is that of the block before the removed one.
        stepNO.text = (step - 1).ToString();
        stepColor.text = "";

        var lastBlock = blocks_parent.GetChild(blocks_parent.transform.childCount - 1);
        if (lastBlock != null)
        {
            // step is lowered together with the destroy, so a later NextStep places the removed
            // block again.
            step--;
            Destroy(lastBlock.gameObject);
            Debug.Log("done.   destroy  ");
        }
        if(detail2Object.activeSelf){
            detail2Object.GetComponent<detail2>().OnConfirmClicked();

        }



    }

    /// <summary>
    /// There is no upper bound here. Once step passes the last index, SelectNodes finds nothing and
    /// no block is placed, though step keeps growing.
    /// </summary>
    public void NextStep()
    {

        step++;
        StepByStep();
    }
    void HideHelp()
    {
        helpText.SetActive(false);
    }

    /// <summary>
    /// StepByStep calls this by name through Invoke, so renaming it silently breaks that call
    /// without a compile error.
    /// </summary>
    void DestroyComplete()
    {
        complete.SetActive(false);
    }
    /// <summary>
    /// Places the single element Block{step} from xmlDoc and reflects it in the step labels, the
    /// detail view and the center marker.
    /// </summary>
    void StepByStep()
    {

        // Example: with 10 children the finish branch runs at step 9, switching back to
        // whole-design controls and showing complete for 3 seconds; Block9 is still placed below.
        if (nodeParent.ChildNodes.Count == step + 1)
        {
            next.SetActive(false);
            moveObject.SetActive(true);
            centerObject.SetActive(false);
            complete.SetActive(true);
            Invoke("DestroyComplete", 3.0f);
        }

        foreach (XmlNode node in xmlDoc.SelectNodes("BlockInfo/Block" + step.ToString()))
        {
            detail2Object.GetComponent<detail2>().resume();

            string nameB = node.SelectSingleNode("Name").InnerText;
            nameB = nameB.Replace("(Clone)", "");

            string color = node.SelectSingleNode("Color").InnerText;
            color = color.Replace("(Instance)", "");
            color = color.Replace(" ", "");//여백을 제거하기 위해
            color = color.Replace("(Clone)", "");

            float posx = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture);
            float posy = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
            float posz = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture);
            float rotx = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
            float roty = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
            float rotz = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

            createObject = Instantiate(Resources.Load("Block/" + nameB), blocks_parent) as GameObject;
            createObject.transform.localPosition = new Vector3(posx, posy, posz);
            // localEulerAngles sets the first child's rotation relative to the block root.
            createObject.transform.GetChild(0).localEulerAngles = new Vector3(rotx, roty, rotz);
            Material myMaterial = Instantiate(Resources.Load("Materials/" + color) as Material);
            // Passing true lets the search find a renderer on an inactive child as well.
            createObject.GetComponentInChildren<MeshRenderer>(true).material = myMaterial;



            coordWX.text = posx.ToString();
            coordWZ.text = posz.ToString();
            detail2.instance.floorInput.text = posy.ToString();
            stepNO.text = step.ToString();
            stepColor.text = color;

            // The detail view is refreshed only while its object is active.
            if(detail2Object.activeSelf){

                detail2Object.GetComponent<detail2>().OnConfirmClicked();
            }

            // position is in world space, while the block's coordinates were applied as a local
            // position under blocks_parent; the two match only while blocks_parent sits at the
            // origin with no rotation or scale.
            centerObject.transform.position = new Vector3(posx,posy,posz);
        }
    }
}
