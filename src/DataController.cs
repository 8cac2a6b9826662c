/*
 * Keeps the player's email, world cell and three saved positions in a JSON file under
 * Application.dataPath. On Start it loads the file and pushes the values into MinimapManager and
 * into the IOcontrol on myIOdata. If no file exists, it writes a new one from the current state
 * instead, and it saves again when the application quits.
 */
using UnityEngine;
using System.IO;
using System;


// json으로 만들 데이터 구조 정의
[Serializable]
public class Data
{
    public string email;
    /// <summary>
    /// SaveData stores wx in x and wz in z, and always writes 0 for y.
    /// </summary>
    public Vector3 worldPosition;
    /// <summary>
    /// LoadData reads entries 0 to 2, so a file with fewer than three entries throws while loading.
    /// </summary>
    public Vector3[] myPosition;
}

public class DataController : MonoBehaviour
{
    public static DataController instance;
    private string DataFileName = "GalraNexData.json";
    [SerializeField]
    GameObject myIOdata;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        LoadData();
    }
    public void LoadData()
    {
        Data myP_data = new Data();
        string FromJsonData;

        // 파일 불러오기
        string filePath = Path.Combine(Application.dataPath, DataFileName);
        Debug.Log("load filepath = " + filePath);

        // A missing file is not an error: SaveData creates it from the live state, so the first
        // run starts from wherever IOcontrol already is.
        if (File.Exists(filePath))
        {
            FromJsonData = File.ReadAllText(filePath);
            Debug.Log("myPFromJsonData = " + FromJsonData);
            myP_data = JsonUtility.FromJson<Data>(FromJsonData);
            Debug.Log("myP_data.worldPosition.x, _data.worldPosition.z = " + myP_data.worldPosition.x.ToString() + "," + myP_data.worldPosition.z.ToString());
            Debug.Log("myP_data.myPosition[0] = " + myP_data.myPosition[0].ToString());
            Debug.Log("myP_data.myPosition[1] = " + myP_data.myPosition[1].ToString());
            Debug.Log("myP_data.myPosition[2] = " + myP_data.myPosition[2].ToString());
            Debug.Log("myP_Load1myPosition.x=" + myP_data.myPosition[0].x.ToString());
            MinimapManager.instance.SetEmail(myP_data.email);
            myIOdata.GetComponent<IOcontrol>().SetAllmyPos(0, myP_data.myPosition[0]);
            myIOdata.GetComponent<IOcontrol>().SetAllmyPos(1, myP_data.myPosition[1]);
            myIOdata.GetComponent<IOcontrol>().SetAllmyPos(2, myP_data.myPosition[2]);
            Debug.Log("Load2myPosition.x=" + myP_data.myPosition[0].x.ToString());
            // The stored floats are truncated to int, e.g. 12.9 becomes 12 and -3.7 becomes -3.
            myIOdata.GetComponent<IOcontrol>().GoAnyPosition((int)myP_data.worldPosition.x, (int)myP_data.worldPosition.z);
            Debug.Log("Load fin");
            Debug.Log("email : " + myP_data.email);
            Debug.Log(string.Format("world point : {0}", myP_data.worldPosition));
        }
        else
        {
            Debug.Log("nothing myPosition file");
            SaveData();
        }
    }

    public void SaveData()
    {
        Data myP_data = new Data();
        // Reads from MinimapManager.instance, so that instance must already be set or this throws.
        myP_data.email = MinimapManager.instance.GetEmail();
        Debug.Log(MinimapManager.instance.MapUI.GetComponentInParent<UI_Controller>(true).GetWorldItem());
        myP_data.worldPosition = new Vector3(IOcontrol.IO.wx, 0, IOcontrol.IO.wz);
        myP_data.myPosition = IOcontrol.IO.GetIniPos();
        Debug.Log("SavemyPosition.x= SavemyPosition.z=" + myP_data.myPosition[0].x.ToString() + "," + myP_data.myPosition[0].z.ToString());
        // Json 변환
        string ToJsonData = JsonUtility.ToJson(myP_data);
        // 저장할 경로 지정
        string filePath = Path.Combine(Application.dataPath, DataFileName);
        // Json 파일로  저장
        File.WriteAllText(filePath, ToJsonData);
        Debug.Log("Save filepath = " + filePath);
        Debug.Log("Save fin");
        Debug.Log("email : " + myP_data.email);
        Debug.Log(string.Format("world point : {0}", myP_data.worldPosition));
    }
    /// <summary>
    /// Saving here stores the state at the moment the application quits, overwriting the previous
    /// file.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveData();
        Debug.Log("종료");
    }
}
