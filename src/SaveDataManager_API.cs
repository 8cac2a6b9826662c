using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class SaveDataManager_API : MonoBehaviour
{ 
    public static SaveDataManager_API Instance;
    public string apiUrl = "https://api.example";
    private string apiKey = "YOUR_API_KEY";
    private void Awake()
    {
        Instance = this;        
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Returns a MetaBlock with every field at its default, ready to be filled in before calling
    /// funcSave.
    /// </summary>
    public WorldDataManager_API.MetaBlock TempData()
    {
        return new WorldDataManager_API.MetaBlock
        {
            data_id = 0, //DB에 있는 데이터 id
            item_category = 0, //블럭으로면 0, 구조물이면 1 입니다
            item_uid = "", //해당 월드(.xml)관련 고유번호
            item_owner = "", //home, save, import
            email = "", //로그인한 유저의 메일
            item_name = "", //xml이름
            item_url = "", //xml 구조데이터
            pay = 0, //판매가격
            wx = 0, //드래그월드에서 시작좌표 x
            wy = 0, //드래그월드에서 시작좌표 y
            wz = 0, //드래그월드에서 시작좌표 z
            coordinate = 0, //드래그월드(0)인지 몰입&DBW(1)인지
            img_url = "", //이미지 String(없으면 No Sign 넘어가세요)
            item_coordinate = null, //몰입&DBW(1)에서 시작좌표 x, y, z
            item_buy_url = null, //에셋 url            
            item_secret = null //기밀도
        };
    }

    //서버에 데이터 보내기(실제로 쓸 때에는 함수만 호출하시면 됩니다)
    public void funcSave(WorldDataManager_API.MetaBlock metaBlock)
    {
        StartCoroutine(SaveStart(metaBlock));
    }

    /// <summary>
    /// The body is JSON of the form {"data": {...}, "apiKey": "..."}, and it is posted to
    /// /api/savedbdata.
    /// </summary>
    private System.Collections.IEnumerator SaveStart(WorldDataManager_API.MetaBlock metaBlock)
    {
        // WorldData와 apiKey를 담은 익명 객체 생성
        var payload = new
        {
            data = metaBlock,           // WorldData 객체
            apiKey = apiKey // 인증용 키
        };

        // System.Text.Json serializes public properties by default, so MetaBlock members that are
        // plain fields are left out.
        string jsonData = System.Text.Json.JsonSerializer.Serialize(payload);
        UnityWebRequest request = new UnityWebRequest($"{apiUrl}/api/savedbdata", "POST");
        byte[] jsonToSend = Encoding.UTF8.GetBytes(jsonData);
        request.uploadHandler = new UploadHandlerRaw(jsonToSend);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            Debug.Log(request.downloadHandler.text);
        }
        else
        {
            Debug.LogError("전송 실패: " + request.error);
        }
        request.Dispose();
    }
}
