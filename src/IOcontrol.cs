/*
 * Keeps the viewer's grid cell (wx, wz) and moves it one cell per arrow key or on-screen button,
 * relative to the facing shown in the look text. It can also jump to a typed, saved, home or
 * last-visited cell. Each frame Update keeps the cell between -9999 and 9999, puts the target
 * transform 200 units per cell from the origin, and shows the coordinates. Every move or jump runs
 * databaseReading, which resets the loaders' counters, reloads blocks and status, and swaps the
 * left panels. Jumps all go through InputStr, which reads both input fields. InputStr also saves
 * the cell being left into myVisit, so Last can go back.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class IOcontrol : MonoBehaviour
{
    public int presentPay = 0;
    public string preitem_url;
    public int px, pz;
    /// <summary>
    /// Set in Start to this component so other scripts can reach it without a reference.
    /// </summary>
    public static IOcontrol IO;

    [SerializeField]
    InputField inputNumber;
    [SerializeField]
    InputField inputNumber2;

    [SerializeField]
    GameObject plane;
    public GameObject world;
    GameObject shapePanel;
    GameObject wholeLeftPanel;
    public Transform target;

    public Transform cameraObj;
    public Text look;

    /// <summary>
    /// Current grid cell. Update multiplies it by 200 to place the target and writes it to WXT and
    /// WZT every frame.
    /// </summary>
    public int wx = 0, wz = 0;
    public Text WXT, WZT;
    public Text myP1TXT, myP2TXT, myP3TXT;

    /// <summary>
    /// Cell to return to with Last. InputStr overwrites it with the cell being left on each
    /// accepted jump.
    /// </summary>
    public LastVisit myVisit;

    public class LastVisit
    {
        /// <summary>
        /// Both fields start at 0, so the parameterless constructor gives cell (0,0).
        /// </summary>
        public int wx, wz = 0;
        public LastVisit()
        {

        }
        public LastVisit(int wx, int wz)
        {
            this.wx = wx;
            this.wz = wz;
        }
    }
    /// <summary>
    /// Gets the shared myVisit object added once per accepted jump in InputStr.
    /// </summary>
    List<LastVisit> visit = new List<LastVisit>();

    /// <summary>
    /// Gates all four movement blocks in Update. A button flag set while this is false stays set
    /// until movement is allowed, then moves once.
    /// </summary>
    public bool canMove = false;
    public bool isLeftA = false,
    isRightA = false, isFowardA = false, isBackA = false;

    /// <summary>
    /// Three saved cells. Only x and z are used, and y stays 0.
    /// </summary>
    public Vector3[] myPositions;
    /// <summary>
    /// Panels are found by name, so both objects must exist and be active when this runs, or
    /// SetActive throws. The two 5-second Invokes fill the saved-cell labels and then jump to the
    /// current cell once the rest of the scene has had time to load.
    /// </summary>
    void Start()
    {
        IO = this;
        myVisit = new LastVisit(0, 0);
        myPositions = new Vector3[3];

        presentPay = 0;
        shapePanel = GameObject.Find("Panel (도형)");
        wholeLeftPanel = GameObject.Find("wholeLeftPanel");
        shapePanel.SetActive(true);
        wholeLeftPanel.SetActive(false);
        checkLeft();

        Invoke(nameof(SetAllText), 5f);

        Invoke(nameof(SetTarget), 5f);

    }

    /// <summary>
    /// Copies x and z of each saved cell into a new array. Vector3 is a struct, so changing the
    /// result leaves myPositions alone, and y in the copy is 0.
    /// </summary>
    public Vector3[] GetIniPos()
    {
        Vector3[] positions = new Vector3[3];
        positions[0].x = myPositions[0].x;
        positions[0].z = myPositions[0].z;

        positions[1].x = myPositions[1].x;
        positions[1].z = myPositions[1].z;

        positions[2].x = myPositions[2].x;
        positions[2].z = myPositions[2].z;

        return positions;
    }

    public void SetAllTest()
    {
        Debug.Log("myP_invoke!!! ");
        myPositions[0].x = 11;
        myPositions[0].z = 12;
    }
    /// <summary>
    /// Waits 3 seconds before writing slot i. An index outside 0..2 throws inside the coroutine,
    /// not in SetAllmyPos.
    /// </summary>
    System.Collections.IEnumerator DelayCoroution(int i, Vector3 TranPos)
    {
        yield return new WaitForSeconds(3f);
        Debug.Log("3초가 지났습니다.");
        myPositions[i].x = TranPos.x;
        myPositions[i].z = TranPos.z;
    }

    public void SetAllmyPos(int i, Vector3 TranPos)
    {
        Debug.Log("myP_myP   trans positions[i].x = " + i + "; TranPos=" + TranPos);
        StartCoroutine(DelayCoroution(i, TranPos));
    }

    public void SetAllText()
    {
        // Labels show "x,z" with the float values, for example "11,12" after SetAllTest.
        myP1TXT.text = myPositions[0].x + "," + myPositions[0].z;
        myP2TXT.text = myPositions[1].x + "," + myPositions[1].z;
        myP3TXT.text = myPositions[2].x + "," + myPositions[2].z;
    }

    public void SetmyPositions1()
    {
        // Saves the current cell into slot 1 and shows it straight from the stored values.
        myPositions[0].x = wx;
        myPositions[0].z = wz;
        myP1TXT.text = myPositions[0].x + "," + myPositions[0].z;
    }

    public void SetmyPositions2()
    {
        myPositions[1].x = wx;
        myPositions[1].z = wz;
        // Label text comes from WXT and WZT. Update keeps these equal to wx and wz, so the result
        // matches slot 1's format.
        myP2TXT.text = WXT.text + "," + WZT.text;
    }
    public void SetmyPositions3()
    {
        myPositions[2].x = wx;
        myPositions[2].z = wz;
        myP3TXT.text = WXT.text + "," + WZT.text;
    }

    public void GomyPositions1()
    {
        // Favourites are stored as floats and truncated to int when used. The jump goes through
        // InputStr as if the values had been typed, so Last returns to the spot left.
        inputNumber.text = ((int)myPositions[0].x).ToString();
        inputNumber2.text = ((int)myPositions[0].z).ToString();
        InputStr();
    }
    public void GomyPositions2()
    {
        inputNumber.text = ((int)myPositions[1].x).ToString();
        inputNumber2.text = ((int)myPositions[1].z).ToString();
        InputStr();
    }
    public void GomyPositions3()
    {
        inputNumber.text = ((int)myPositions[2].x).ToString();
        inputNumber2.text = ((int)myPositions[2].z).ToString();
        InputStr();
    }

    public void Gopre()
    {
        // The pre-jump cell is saved before the fields are set. InputStr will save it again if the
        // jump is accepted.
        myVisit.wx = wx; myVisit.wz = wz;
        Debug.Log("myVisit_wx = " + myVisit.wx); Debug.Log("myVisit_wz = " + myVisit.wz);
        // Target cell comes from the px and pz of the block currently selected in
        // WorldDataManager_API.
        inputNumber.text = WorldDataManager_API.Instance.selBlock.Block.item_buy_url.px.ToString();
        inputNumber2.text = WorldDataManager_API.Instance.selBlock.Block.item_buy_url.pz.ToString();
        InputStr();
    }

    /// <summary>
    /// Sets the cell directly, so Update moves the target on the next frame. After 1 second
    /// SetTarget runs the full jump, with loading, through InputStr.
    /// </summary>
    public void GoAnyPosition(int tx, int tz)
    {
        SetWx(tx);
        SetWz(tz);
        Invoke(nameof(SetTarget), 1f);
    }

    public void SetWx(int Tranwx)
    {
        wx = Tranwx;
    }
    public int GetWx()
    {
        return wx;
    }

    public void SetWz(int Tranwz)
    {
        wz = Tranwz;
    }
    public int GetWz()
    {
        return wz;
    }

    public void SetTarget()
    {
        Debug.Log("myP_Target position = ");
        // Copies the current cell into the fields, so InputStr reloads around where the viewer
        // already is.
        inputNumber.text = wx.ToString();
        inputNumber2.text = wz.ToString();
        InputStr();
        Debug.Log("myP_Target position2 = ");
    }

    void Update()
    {
        // Shadows on the plane are turned on only at home (0,0).
        if (wx == 0 && wz == 0)
            plane.GetComponent<MeshRenderer>().receiveShadows = true;
        else
            plane.GetComponent<MeshRenderer>().receiveShadows = false;

        // Movement runs only while both coordinates are strictly inside ±10000. The else branches
        // pull 10000 back to 9999 and other out-of-range values to -9999, for example -20000
        // becomes -9999. No move happens in that frame.
        if (wx < 10000 && wx > -10000)
        {
            if (wz < 10000 && wz > -10000)
            {
                if (canMove)
                {
                    // Forward moves the way the look text faces. N adds 1 to wz, S subtracts 1, E
                    // adds 1 to wx, and W subtracts 1. Before each step the three cells of the row
                    // behind are passed to DeActiveBlock.
                    if (Input.GetKeyDown(KeyCode.UpArrow) || isFowardA)
                    {
                        switch (look.text)
                        {
                            case "N":
                                DeActiveBlock(wx - 1, wz - 1);
                                DeActiveBlock(wx, wz - 1);
                                DeActiveBlock(wx + 1, wz - 1);
                                wz += 1; break;
                            case "W":
                                DeActiveBlock(wx + 1, wz + 1);
                                DeActiveBlock(wx + 1, wz);
                                DeActiveBlock(wx + 1, wz - 1);
                                wx -= 1; break;
                            case "S":
                                DeActiveBlock(wx - 1, wz + 1);
                                DeActiveBlock(wx, wz + 1);
                                DeActiveBlock(wx + 1, wz + 1);
                                wz -= 1; break;
                            case "E":
                                DeActiveBlock(wx - 1, wz + 1);
                                DeActiveBlock(wx - 1, wz);
                                DeActiveBlock(wx - 1, wz - 1);
                                wx += 1; break;
                        }
                        // Runs after the step, so loading uses the new cell. Clearing the flag
                        // makes one button press move one cell.
                        databaseReading();
                        isFowardA = false;
                    }
                }
                if (canMove)
                {
                    // Back is the reverse of forward for each facing. For example, facing N it
                    // subtracts 1 from wz.
                    if (Input.GetKeyDown(KeyCode.DownArrow) || isBackA)
                    {
                        switch (look.text)
                        {
                            case "N":
                                DeActiveBlock(wx - 1, wz + 1);
                                DeActiveBlock(wx, wz + 1);
                                DeActiveBlock(wx + 1, wz + 1);
                                wz -= 1; break;
                            case "W":
                                DeActiveBlock(wx - 1, wz + 1);
                                DeActiveBlock(wx - 1, wz);
                                DeActiveBlock(wx - 1, wz - 1);
                                wx += 1; break;
                            case "S":
                                DeActiveBlock(wx - 1, wz - 1);
                                DeActiveBlock(wx, wz - 1);
                                DeActiveBlock(wx + 1, wz - 1);
                                wz += 1; break;
                            case "E":
                                DeActiveBlock(wx + 1, wz + 1);
                                DeActiveBlock(wx + 1, wz);
                                DeActiveBlock(wx + 1, wz - 1);
                                wx -= 1; break;
                        }
                        databaseReading();
                        isBackA = false;
                    }
                }

                if (canMove)
                {
                    // Left turns 90° from the facing. N steps to wx-1, W to wz-1, S to wx+1, and E
                    // to wz+1.
                    if (Input.GetKeyDown(KeyCode.LeftArrow) || isLeftA)
                    {
                        switch (look.text)
                        {
                            case "N":
                                DeActiveBlock(wx + 1, wz + 1);
                                DeActiveBlock(wx + 1, wz);
                                DeActiveBlock(wx + 1, wz - 1);
                                wx -= 1; break;
                            case "W":
                                DeActiveBlock(wx - 1, wz + 1);
                                DeActiveBlock(wx, wz + 1);
                                DeActiveBlock(wx + 1, wz + 1);
                                wz -= 1; break;
                            case "S":
                                DeActiveBlock(wx - 1, wz + 1);
                                DeActiveBlock(wx - 1, wz);
                                DeActiveBlock(wx - 1, wz - 1);
                                wx += 1; break;
                            case "E":
                                DeActiveBlock(wx - 1, wz - 1);
                                DeActiveBlock(wx, wz - 1);
                                DeActiveBlock(wx + 1, wz - 1);
                                wz += 1; break;
                        }
                        databaseReading();
                        isLeftA = false;
                    }
                }
                if (canMove)
                {
                    // Right mirrors left. N steps to wx+1, W to wz+1, S to wx-1, and E to wz-1.
                    if (Input.GetKeyDown(KeyCode.RightArrow) || isRightA)
                    {
                        switch (look.text)
                        {
                            case "N":
                                DeActiveBlock(wx - 1, wz + 1);
                                DeActiveBlock(wx - 1, wz);
                                DeActiveBlock(wx - 1, wz - 1);
                                wx += 1; break;
                            case "W":
                                DeActiveBlock(wx - 1, wz - 1);
                                DeActiveBlock(wx, wz - 1);
                                DeActiveBlock(wx + 1, wz - 1);
                                wz += 1; break;
                            case "S":
                                DeActiveBlock(wx + 1, wz + 1);
                                DeActiveBlock(wx + 1, wz);
                                DeActiveBlock(wx + 1, wz - 1);
                                wx -= 1; break;
                            case "E":
                                DeActiveBlock(wx - 1, wz + 1);
                                DeActiveBlock(wx, wz + 1);
                                DeActiveBlock(wx + 1, wz + 1);
                                wz -= 1; break;
                        }
                        databaseReading();
                        isRightA = false;
                    }
                }
            }
            else
            {
                if (wz == 10000) wz = 9999;
                else wz = -9999;
            }

        }
        else
        {
            if (wx == 10000) wx = 9999;
            else wx = -9999;

        }

        WXT.text = wx.ToString();
        WZT.text = wz.ToString();

        // Each cell is 200 world units, so cell (3,-2) puts the target at (600, 0, -400).
        target.localPosition = new Vector3(wx * 200, 0, wz * 200);
    }

    /// <summary>
    /// Looks up a block object by its name "WX&lt;x&gt;WZ&lt;z&gt;", for example "WX3WZ-2", and
    /// logs the coordinates if it exists. The parameters hide the fields of the same name.
    /// </summary>
    void DeActiveBlock(int wx, int wz)
    {
        var block = GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString());
        if (block != null)
        {
            print(string.Format("DeActiveBlock {0} {1}", wx, wz));
        }
    }

    /// <summary>
    /// Button handlers only set a flag. Update reads it on a later frame, subject to canMove.
    /// </summary>
    public void LeftA()
    {
        isLeftA = true;
    }

    public void RightA()
    {
        isRightA = true;
    }

    public void FowardA()
    {
        isFowardA = true;
    }

    public void BackA()
    {
        isBackA = true;
    }

    /// <summary>
    /// Resets the timei/timej counters on Load.BS and loadxml.instance before the reload. It then
    /// refreshes the coordinate labels and the left panels for the new cell.
    /// </summary>
    public async void databaseReading()
    {
        Load.BS.timei = 0;
        Load.BS.timej = 0;
        loadxml.instance.timei = 0;
        loadxml.instance.timej = 0;
        WXT.text = wx.ToString();
        WZT.text = wz.ToString();
        lastdatabaseReading();
        checkLeft();
    }

    public void lastdatabaseReading()
    {
        // With the SQL toggle on, neither blocks nor Firebase read/status are loaded here.
        if (ToggleSwitch.isSQL)
        {
            return;
        }
        Load.BS.LoadBlock();
        FirebaseManager.FS.UpdateRead();
        FirebaseManager.FS.UpdateStatus();
    }

    /// <summary>
    /// At home (0,0) the shape panel is shown. Anywhere else the whole left panel is shown instead.
    /// </summary>
    public void checkLeft()
    {
        if (wx == 0 && wz == 0)
        {
            shapePanel.SetActive(true);
            wholeLeftPanel.SetActive(false);
        }
        else
        {
            shapePanel.SetActive(false);
            wholeLeftPanel.SetActive(true);
        }
    }

    public void movehome()
    {
        // Saves the cell being left so Last can come back from home.
        myVisit.wx = wx; myVisit.wz = wz;
        inputNumber.text = "0";
        inputNumber2.text = "0";
        InputStr();
    }

    /// <summary>
    /// InputStr saves the current cell into myVisit before jumping, so repeated calls swap between
    /// two cells. From (5,5) with myVisit (1,1), Last goes to (1,1) and leaves (5,5) as the next
    /// Last target.
    /// </summary>
    public void Last()
    {
        inputNumber.text = myVisit.wx.ToString();
        inputNumber2.text = myVisit.wz.ToString();
        InputStr();
    }

    public void InputStr()
    {
        int inputX = 0;
        int inputZ = 0;
        // Checks the 3×3 cells around the cell being left before any move.
        DeActiveBlock(wx - 1, wz + 1);
        DeActiveBlock(wx - 1, wz);
        DeActiveBlock(wx - 1, wz - 1);
        DeActiveBlock(wx - 1, wz - 1);
        DeActiveBlock(wx, wz - 1);
        DeActiveBlock(wx + 1, wz - 1);
        DeActiveBlock(wx + 1, wz + 1);
        DeActiveBlock(wx + 1, wz);
        DeActiveBlock(wx + 1, wz - 1);
        DeActiveBlock(wx, wz + 1);
        DeActiveBlock(wx, wz);

        // Both fields must parse as int. Only a failure on the X field is logged.
        if (int.TryParse(inputNumber.text, out inputX))
        {
            if (int.TryParse(inputNumber2.text, out inputZ))
            {
                // Only an upper limit is checked here. A typed 10000 is accepted and then pulled
                // to 9999 by Update, and -20000 becomes -9999 there.
                if (inputX <= 10000 && inputZ <= 10000)
                {
                    // Records the cell being left and adds it to the history list before the
                    // coordinates change.
                    myVisit.wx = wx; myVisit.wz = wz;
                    visit.Add(myVisit);
                    wx = (int.Parse(inputNumber.text));
                    wz = (int.Parse(inputNumber2.text));
                    databaseReading();
                }
            }
        }
        else
        {
            Debug.Log("false");
        }

        // Runs whether or not the input was accepted, so WorldDataManager is asked to move even
        // after a parse failure.
        world.GetComponent<WorldDataManager>().MoveNewCoor();
        Debug.Log("presentPay=" + presentPay);
    }
}
