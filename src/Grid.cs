/*
 * Builds three line grids on the xy, xz and yz planes at startup and keeps them centred on the
 * target. While the grid toggle is on, Update shows the xyz object plus the one plane
 * perpendicular to Create's current spawn axis. A copy of the xz grid, raised two units, serves as
 * a panel for two detail toggles. GridUp, also reachable with Ctrl+P, turns the grid off and saves
 * a PNG of the camera's view before showing its counter; GridUpDown toggles a second counter
 * object instead.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;


public class Grid : MonoBehaviour
{
    [SerializeField] Text WXT;
    [SerializeField] Text WZT;
    public GameObject target;
    public GameObject Gridxz;
    /// <summary>
    /// Clone of the filled xz grid made in Start; GridUp and GridUpDown both show and hide it.
    /// </summary>
    Transform GridPanel;
    public GameObject detailcounter2;

    [HideInInspector]
    public bool isGridOn;
    public Image image_Grid;//우측 버튼 그리드 on/off
    public Image image_Detail; // 우측 상단 디테일 버튼 on/off
    public bool isDetailOn;
    bool isDetail2On; // GridUpDown's own on/off, apart from GridUp's

    /// <summary>
    /// Half the grid's extent and twice the loop bound: lines span -100 to 100, or 0 to 100 upward,
    /// and sit every 2 units.
    /// </summary>
    int gridInt = 100;
    int distants = 200;

    int WX;
    int WZ;

    Create create_script;
    [HideInInspector]
    public GameObject xy;
    [HideInInspector]
    public GameObject xz;
    [HideInInspector]
    public GameObject yz;
    [HideInInspector]
    public GameObject xyz;
    [HideInInspector]
    public GameObject xyz2;


    public GameObject gridCanvas;
    public GameObject line;
    public GameObject detailCounterObject;

    public Text DetailText;
    public Text DetailText2;

    void Start()
    {
        // The screenshot size is fixed here from the screen size at startup, so later window
        // changes don't alter it.
        resWidth = Screen.width;
        resHeight = Screen.height;
        path = Application.dataPath + "/ScreenShot/";
        isDetailOn = false;
        create_script = GetComponent<Create>();
        xy = gridCanvas.transform.GetChild(0).gameObject;
        xz = gridCanvas.transform.GetChild(1).gameObject;
        yz = gridCanvas.transform.GetChild(2).gameObject;

        // i runs from 1 to 49, so lines sit at 2, 4, ... 98 units from each axis, ten lines per
        // pass and 490 in all. The xy and yz grids reach only upward from y = 0, while xz covers
        // both signs on both axes.
        for (int i = 1; i < gridInt / 2; i++)
        {
            Transform xy1 = Instantiate(line.transform, xy.transform);
            Transform xy2 = Instantiate(line.transform, xy.transform);
            Transform xy3 = Instantiate(line.transform, xy.transform);


            xy1.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-gridInt, i * 2, 0));    //100칸 x좌표, 100칸 y좌표 (X,Y 방식) 
            xy1.GetComponent<LineRenderer>().SetPosition(1, new Vector3(gridInt, i * 2, 0));

            xy2.GetComponent<LineRenderer>().SetPosition(0, new Vector3(i * 2, 0, 0));    //100칸 x좌표, 100칸 y좌표 (Y,X 방식) 
            xy2.GetComponent<LineRenderer>().SetPosition(1, new Vector3(i * 2, gridInt, 0));

            xy3.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-i * 2, 0, 0));    //100칸 x좌표, 100칸 y좌표 (Y,-X 방식) 
            xy3.GetComponent<LineRenderer>().SetPosition(1, new Vector3(-i * 2, gridInt, 0));



            Transform xz1 = Instantiate(line.transform, xz.transform);
            Transform xz2 = Instantiate(line.transform, xz.transform);
            Transform xz3 = Instantiate(line.transform, xz.transform);
            Transform xz4 = Instantiate(line.transform, xz.transform);

            xz1.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-gridInt, 0, i * 2));    //100칸 x좌표, 100칸 z좌표
            xz1.GetComponent<LineRenderer>().SetPosition(1, new Vector3(gridInt, 0, i * 2));

            xz2.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-gridInt, 0, -i * 2));   //100칸 x좌표, -100칸 z좌표
            xz2.GetComponent<LineRenderer>().SetPosition(1, new Vector3(gridInt, 0, -i * 2));

            xz3.GetComponent<LineRenderer>().SetPosition(0, new Vector3(i * 2, 0, -gridInt));    //100칸 x좌표, 100칸 z좌표
            xz3.GetComponent<LineRenderer>().SetPosition(1, new Vector3(i * 2, 0, gridInt));

            xz4.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-i * 2, 0, -gridInt));    //-100칸 x좌표, 100칸 z좌표
            xz4.GetComponent<LineRenderer>().SetPosition(1, new Vector3(-i * 2, 0, gridInt));


            Transform yz1 = Instantiate(line.transform, yz.transform);
            Transform yz2 = Instantiate(line.transform, yz.transform);
            Transform yz3 = Instantiate(line.transform, yz.transform);

            yz1.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, i * 2, -gridInt));    // 100칸 z좌표, 100칸 y좌표
            yz1.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, i * 2, gridInt));

            yz2.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, 0, i * 2));    //100칸 z좌표, 100칸 y좌표
            yz2.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, gridInt, i * 2));

            yz3.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, 0, -i * 2));    //-100칸 z좌표, 100칸 y좌표
            yz3.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, gridInt, -i * 2));

        }

        xyz = gridCanvas.transform.GetChild(3).gameObject;

        // Must come after the loop, because instantiating xz copies the lines already added under
        // it.
        GridPanel = Instantiate(xz.transform, Gridxz.transform);
        GridPanel.transform.position = new Vector3(GridPanel.transform.position.x, GridPanel.transform.position.y + 2, GridPanel.transform.position.z);


    }
    public void GridUp()
        {
        if (!isDetailOn)
        {
            GridPanel.gameObject.SetActive(true);
            // Grid objects are hidden here rather than left to Update, because the capture below
            // renders within this same call, before Update runs again.
            if (isGridOn) { GridOnOff(); xyz.SetActive(false); xy.SetActive(false); xz.SetActive(false); yz.SetActive(false); }


            myClickScreenShot();
            detailCounterObject.SetActive(true);
            image_Detail.color = new Vector4(1, 0.8f, 0.2f, 1);
            DetailText.text = "complete";
            isDetailOn = !isDetailOn;
        }

        else
        {
            DetailText.text = "Detail";
            GridPanel.gameObject.SetActive(false);
            image_Detail.color = Color.white;
            isDetailOn = !isDetailOn;

        }

        }
    public void GridUpDown()
        {
        if (!isDetail2On)
        {
            GridPanel.gameObject.SetActive(true);
            detailcounter2.gameObject.SetActive(true);
            DetailText2.text = "complete";
            isDetail2On = !isDetail2On;
        }
        else
        {
            GridPanel.gameObject.SetActive(false);
            // The detail2 singleton's thisFloor runs while detailcounter2 is still active, and
            // only when that instance reports its own detail mode on.
            if (detail2.instance.isDetailOn)
            {
                detailcounter2.GetComponent<detail2>().thisFloor();
            }
            detailcounter2.gameObject.SetActive(false);
            DetailText2.text = "Detail";
            GridPanel.gameObject.SetActive(false);
            isDetail2On = !isDetail2On;

        }

    }



    string path; //저장경로   
    int resWidth; //이미지 가로픽셀 수
    int resHeight; // 이미지 세로픽셀 수
    public Camera _camera;
    /// <summary>
    /// Renders _camera once into a temporary texture, reads it back and writes a PNG named by the
    /// local time to the second. Two shots within one second therefore share a name, and
    /// File.WriteAllBytes replaces the first.
    /// </summary>
    public void myClickScreenShot()
    {
        //원하는 경로에 폴더가 없을때 생성
        DirectoryInfo di = new DirectoryInfo(path);

        if (!di.Exists)
        {
            Directory.CreateDirectory(path);
        }

        //파일명 지정해주기
        string fileName = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";
        //파일명 합치기
        string filePath = path + fileName;

        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        // The camera is pointed at this texture only for this one render.
        _camera.targetTexture = rt; // 메인카메라가 바라보고 있는 시점에서 출력

        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false); // 파일 픽셀 생성

        Rect rec = new Rect(0, 0, screenShot.width, screenShot.height);

        _camera.Render();
        // ReadPixels copies from RenderTexture.active, so rt must be active here, after Render has
        // filled it.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);
        // Clearing targetTexture returns the camera to drawing on screen. Both textures are
        // destroyed because Unity doesn't free these native objects through garbage collection.
        _camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        Destroy(screenShot);
    }

    /// <summary>
    /// Only flips the flag and tints the button; Update applies the change to the grid objects on
    /// the next frame.
    /// </summary>
    public void GridOnOff()
    {
        if (isGridOn)
        {
            isGridOn = false;
            image_Grid.color = Color.white;
        }

        else
        {
            isGridOn = true;
            image_Grid.color = new Vector4(1, 0.8f, 0.2f, 1);
        }
    }

    private void OnEnable()
    {
       }

    void Update()
    {
        
        // && binds tighter than ||, so this fires when P goes down while left Ctrl is held, or
        // when left Ctrl goes down while P is held. Either way it fires on the frame the second
        // key lands.
        if (Input.GetKeyDown(KeyCode.P) && Input.GetKey(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKey(KeyCode.P))
        {
            GridUp();
        }

        // All four grid objects snap straight to the target's world position, with no easing.
        if (target.transform.hasChanged)
        {

            xz.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
            yz.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
            xy.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
            xyz.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
        }

        // Checked every frame. With the grid on, xyz stays visible and spawn axis X shows yz, Y
        // shows xz and Z shows xy; a spawnPoint that matches none of them leaves the planes as
        // they were. With the grid off, all four are hidden.
        if (isGridOn)
        {
            xyz.SetActive(true);
            if (create_script.spawnPoint == create_script.spawnPoint_X)
            {

                xy.SetActive(false);
                xz.SetActive(false);
                yz.SetActive(true);
            }
            if (create_script.spawnPoint == create_script.spawnPoint_Y)
            {
                xy.SetActive(false);
                xz.SetActive(true);
                yz.SetActive(false);
            }
            if (create_script.spawnPoint == create_script.spawnPoint_Z)
            {
                xy.SetActive(true);
                xz.SetActive(false);
                yz.SetActive(false);
            }
        }

        else
        {
            xyz.SetActive(false);
            xy.SetActive(false);
            xz.SetActive(false);
            yz.SetActive(false);
        }
    }
    
}
