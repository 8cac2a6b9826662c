/*
 * Sends map reads, item saves and item modifications to a web server and a save API. getTotalmap
 * and getMinimap post a coordinate range and hand the raw request to a caller's callback. Saving
 * and modifying both start with a screenshot through CaptureUploadScript, which then calls back
 * StartSave or StartModify to run the matching coroutine. The isModify flag ties these paths
 * together: once it is set, ClickSave refuses to save until modifyItem gets a success reply and
 * clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Firebase.Storage;
using Firebase;

public class DataBaseManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null for any script that reads it before this component's Start
    /// has run.
    /// </summary>
    public static DataBaseManager instance;
    #region 서버 url
    /// <summary>
    /// Each request appends a script name to this base with no separator, so it must carry its own
    /// trailing slash; it is null until setMainUrl is called.
    /// </summary>
    private string main_url;
    private string image_url;
    private string xml_url;
    private string uploadPHP;
    #endregion
    #region member variables
    private MapData _data;      // 리스트에 담기는 리턴 데이터
    private TotalMapData _tdata;
    private List<MapData> mapDatas = new List<MapData>();
    private List<TotalMapData> totalMapDatas = new List<TotalMapData>();
    private char split = ';';

    // 수정용
    private MapData modify_data;  // 수정되는 맵데이타
    /// <summary>
    /// Set true only by CheckingDatabase, when a save targets a plot that already holds an item;
    /// while it is true ClickSave does nothing, and only a success reply in modifyItem resets it.
    /// </summary>
    private bool isModify = false;

    #endregion


    #region getter, setter
    public string getMainUrl()
    {
        return main_url;
    }

    public string getImageUrl()
    {
        return image_url;
    }

    public string getXmlUrl()
    {
        return xml_url;
    }
    public string getuploadPHP()
    {
        return uploadPHP;
    }
    public void setMainUrl(string main)
    {
        main_url = main;
    }
    public void setImageUrl(string image)
    {
        image_url = image;
    }
    public void setXmlUrl(string xml)
    {
        xml_url = xml;
    }
    public void setuploadPHP(string php)
    {
        uploadPHP = php;
    }
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        Debug.Log("main_url=" + main_url);
        Debug.Log("image_url=" + image_url);
        Debug.Log("xml_url=" + xml_url);
        Debug.Log("uploadPHP=" + uploadPHP);
    }
    // 화면에 표시하는 전체맵의 데이터를 받아오기 위한 코루틴 함수
    public IEnumerator getTotalmap(int wx, int wz, Action<UnityWebRequest> callback)
    {
        // The range spans 200 units from the given corner on each axis, e.g. wx = 400 asks for x
        // from 400 to 600.
        WWWForm form = new WWWForm();
        form.AddField("start_wx", wx);
        form.AddField("start_wz", wz);
        form.AddField("end_wx", wx + 200);
        form.AddField("end_wz", wz + 200);

        // u_totalmap.php를 호출하는 함수임.
        UnityWebRequest itemsData = UnityWebRequest.Post(getMainUrl() + "u_totalmap.php", form);


        yield return itemsData.SendWebRequest();

        if (itemsData.error != null)
        {
            print("error");
        }

        // The callback runs on failure too, so the caller must check the request's error itself;
        // the request is not disposed here.
        callback.Invoke(itemsData);
    }


    // 미니맵에 표시되는 20칸의 데이터를 받아오기 위한 코루틴 함수
    public IEnumerator getMinimap(int wx, int wz, Action<UnityWebRequest> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("start_wx", wx);
        form.AddField("start_wz", wz);
        // Same request as getTotalmap but over a 20-unit square, e.g. wz = 40 covers z from 40 to
        // 60.
        form.AddField("end_wx", wx + 20);
        form.AddField("end_wz", wz + 20);

        // u_connect.php를 호출하는 함수임.
        UnityWebRequest itemsData = UnityWebRequest.Post(getMainUrl() + "u_connect.php", form);


        yield return itemsData.SendWebRequest();

        if (itemsData.error != null)
        {
            print("error");
        }

        callback.Invoke(itemsData);
    }

    // 저장 버튼 콜백 함수
    public void ClickSave(MapData _data)
    {
        if (!isModify)
        {
            // The screenshot upload runs first, and CaptureUploadScript calls StartSave with the
            // same data afterwards, so the save happens only once that callback fires.
            CaptureUploadScript.instance.ClickScreenShot(StartSave, _data);
        }
        else
        {
            Debug.Log("저장말고 수정하세요!");
        }
    }
    public void Save()
    {

    }
    // MapData를 인자로 받는 StartCoroutine
    public void StartSave(MapData _data)
    {
        StartCoroutine(saveItem(_data));
    }
    private IEnumerator saveItem(MapData _data)
    {
        MapData tempdata;
        tempdata = _data;
        // API MetaBlock으로 변경 : CreateAndDeploy 방식
        WorldDataManager_API.MetaBlock mdata = SaveDataManager_API.Instance.TempData();
        // The block starts from the API's template, and only the fields set below are overwritten;
        // anything else keeps the template's values.
        mdata.email = tempdata.email;
        mdata.item_url = tempdata.item_url;
        mdata.img_url = tempdata.img_url;
        mdata.item_name = tempdata.item_name;
        // Category is always sent as 1 and height as 0, whatever item_category the MapData
        // carries.
        mdata.item_category = 1;
        mdata.item_coordinate = new WorldDataManager_API.MetaBlock.Coordinate
        {
            coordinate_x = tempdata.coordinate_x,
            coordinate_y = 0,
            coordinate_z = tempdata.coordinate_z
        };
        mdata.item_owner = tempdata.item_owner;
        mdata.item_uid = tempdata.user_uid;
        // Purchase details come from the shared IOcontrol state rather than from the MapData, so
        // they reflect whatever IOcontrol holds when the coroutine runs.
        mdata.item_buy_url = new WorldDataManager_API.MetaBlock.BuyPre
        {
            item_url = tempdata.item_url,
            buy_url = "",
            px = IOcontrol.IO.px,
            pz = IOcontrol.IO.pz,
            pre_url = IOcontrol.IO.preitem_url
        };
        mdata.item_secret = new WorldDataManager_API.MetaBlock.Secret
        {
            secret = 0
        };
        // 추가된 항목 pay
        mdata.pay = tempdata.pay;
        // funcSave is called before the coroutine's only yield, so the save is issued in the first
        // frame the coroutine runs.
        SaveDataManager_API.Instance.funcSave(mdata);
        Debug.Log("syjsaved");
        yield return 1;
    }


    // 함수 실행 후 스크린샷을 먼저 서버에 업로드후 아이템 DB를 수정함.
    public void Modify(MapData _data)
    {
        // Unlike ClickSave, this does not check isModify; the screenshot callback always leads to
        // modifyItem.
        CaptureUploadScript.instance.ClickScreenShot(StartModify, _data);
    }


    // MapData를 인자로 받는 StartCoroutine
    private void StartModify(MapData _data)
    {
        StartCoroutine(modifyItem(_data));
    }


    // 데이터베이스에 업로드 된 데이터와 비교하여 같으면 수정을 진행하는 함수
    private IEnumerator modifyItem(MapData _data)
    {
        WWWForm form = new WWWForm();

        form.AddField("coordinate_x", _data.coordinate_x);
        form.AddField("coordinate_y", 0);
        form.AddField("coordinate_z", _data.coordinate_z);
        form.AddField("item_category", _data.item_category);
        form.AddField("item_name", _data.item_name);
        form.AddField("item_owner", _data.item_owner);
        form.AddField("item_url", _data.item_url);
        form.AddField("user_uid", _data.user_uid);
        form.AddField("email", _data.email);
        // 추가된 항목 pay
        form.AddField("pay", _data.pay);
        form.AddField("img_url", _data.img_url);

        UnityWebRequest itemsData = UnityWebRequest.Post(getMainUrl() + "u_modify.php", form);

        yield return itemsData.SendWebRequest();


        // Replies are matched exactly, including the trailing space in each code, so any other
        // text, such as a code without that space, lands in the final branch and is only printed.
        if (itemsData.error is null)
        {
            string data = itemsData.downloadHandler.text;
            string modifySuccess = "100 ";     // modify 성공
            string modifyNotFound = "101 ";     // 수정할 대상이 존재하지 않음
            string modifyNotOwner = "102 ";     // 본인 소유가 아닌 구매한 item

            if (data.Equals(modifySuccess))
            {
                // Clearing isModify here is what lets ClickSave save again.
                isModify = false;
                modify_data = null;
                Debug.Log("수정 성공");
            }
            else if (data.Equals(modifyNotFound))
            {
                Debug.Log("아이템이 존재하지 않습니다");
            }
            else if (data.Equals(modifyNotOwner))
            {
                Debug.Log("본인 소유의 아이템이 아닙니다");
            }
            else
            {
                print(data);
            }
        }
        else
        {
            print("error");
        }
        // The request is disposed here on every path, unlike the read requests, whose callers
        // receive them undisposed.
        itemsData.Dispose();


    }

    #region 테스트용 매서드
    // 모디파이인지 셋인지 검사하여 경우에 따라 실행하는 함수
    public void CheckDB(MapData _data, bool isSave)
    {
        // Each branch calls ClickSave, so whatever isSave holds, the outcome depends only on
        // ClickSave's own isModify check.
        if (isModify)
        {
            if (isSave)
            {
                ClickSave(_data);
            }
            else
            {
                ClickSave(_data);
            }
        }
        else
        {
            ClickSave(_data);
        }
    }
    /// <summary>
    /// Asks the server what occupies a plot for this user, then routes to a save, a modify or a log
    /// message depending on the reply.
    /// </summary>
    private IEnumerator CheckingDatabase(MapData _data, bool isSave)
    {
        WWWForm form = new WWWForm();
        form.AddField("coordinate_x", _data.coordinate_x);
        form.AddField("coordinate_y", 0);
        form.AddField("coordinate_z", _data.coordinate_z);

        form.AddField("user_uid", _data.user_uid);
        UnityWebRequest itemsData = UnityWebRequest.Post(main_url + "u_checkDB.php", form);

        yield return itemsData.SendWebRequest();


        if (itemsData.error is null)
        {
            string data = itemsData.downloadHandler.text;
            // These codes carry no trailing space, unlike the ones modifyItem compares against, so
            // the two scripts' replies must differ in that way to match.
            string plotEmpty = "100";      // 아이템 자리가 비어있는 경우
            string itemExists = "101";      // 아이템이 이미 존재하는 경우
            string notOwner = "102";      // 본인 소유의 아이템이 아님

            if (data.Equals(plotEmpty))
            {
                if (isSave)
                {
                    ClickSave(_data);
                }
                else
                {
                    Debug.Log("아이템이 존재하지 않습니다");
                }
            }
            else if (data.Equals(itemExists))
            {
                if (isSave)
                {
                    // Saving onto an occupied plot stores nothing; it only sets isModify, which
                    // then blocks ClickSave until a modify succeeds.
                    isModify = true;
                    Debug.Log("아이템이 이미 존재합니다");
                }
                else
                {
                    // A modify request for an existing item goes straight to the
                    // screenshot-then-modify path.
                    Modify(_data);
                }
            }
            else if (data.Equals(notOwner))
            {
                Debug.Log("본인 소유의 아이템이 아닙니다");
            }
            else
            {
                print(data);
            }
        }
        else
        {
            // Also reached on network failure; nothing is retried.
            Debug.Log("아이템 확인에 실패하였습니다. 다시 시도해주세요");
            print("error");
        }


    }

    #endregion

}
