/*
 * Persists a small key-code record as JSON in the app's persistent data folder and exposes it
 * through a lazily created singleton that survives scene loads. The gameData property and Start
 * both load the file into _gameData, or make an empty record when no file exists, and then write
 * it straight back, so the file exists after the first access. ResetGameData and
 * SetSuccessGameData change fields and rewrite the whole file, and quitting the app saves once
 * more.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
// 직렬화
public class GameData
{
    public bool isKeyCodeSuccess;
    public string keycode;
}


public class DatakeyController : MonoBehaviour
{
    static GameObject _container;
    public string GameDataFileName = "KeyCodeData.json";
    static DatakeyController _instance;
    public GameData _gameData;

    static GameObject Container
    {
        get { return _container; }
    }

    public static DatakeyController Instance
    {
        get
        {
            // The ! test uses Unity's object check, so a destroyed instance also counts as missing
            // and a fresh container is built.
            if (!_instance)
            {
                _container = new GameObject();
                _container.name = "DatakeyController";
                _instance = _container.AddComponent(typeof(DatakeyController)) as DatakeyController;
                // Keeps the container, and with it the loaded record, alive across scene loads.
                DontDestroyOnLoad(_container);
            }
            return _instance;
        }
    }


    public GameData gameData
    {
        get
        {
            // The first read before any load runs LoadGameData, then SaveGameData, so callers
            // never see a null record.
            if (_gameData == null)
            {
                LoadGameData();
                SaveGameData();
            }
            return _gameData;
        }
    }
    private void Start()
    {
        LoadGameData();
        SaveGameData();
    }

    //키코드 입력화면 확인 데이터 불러오기
    public void LoadGameData()
    {
        string filePath = Application.persistentDataPath + GameDataFileName;
        if (File.Exists(filePath))
        {
            print("real 불러오기 성공");
            string fromJsonData = File.ReadAllText(filePath);
            // _gameData is set before the prints below read gameData, so the getter returns this
            // record instead of loading again.
            _gameData = JsonUtility.FromJson<GameData>(fromJsonData);
            print("dev real 키코드 성공유무 : " + gameData.isKeyCodeSuccess.ToString());
            print("dev real 키코드 : " + gameData.keycode);
        }
        else
        {
            print("real 새로운 파일 생성");
            // With no file, both fields start at their defaults: isKeyCodeSuccess false and
            // keycode null.
            _gameData = new GameData();
        }
    }

    //키코드 입력화면 확인 데이터 값을 saveFile 로 만들어줌.
    public void SaveGameData()
    {
        string jsonData = JsonUtility.ToJson(gameData);
        string filePath = Application.persistentDataPath + GameDataFileName;
        File.WriteAllText(filePath, jsonData);
        print("저장완료");
        print("키코드 성공유무 : " + gameData.isKeyCodeSuccess.ToString());
        print("키코드 : " + gameData.keycode);
    }

    //돼지키코드 입력화면 확인 데이터 리셋. 전체삭제 말고 지정한 값들만 삭제해주는거임.
    public void ResetGameData()
    {
        string filePath = Application.persistentDataPath + GameDataFileName;
        gameData.isKeyCodeSuccess = false;
        gameData.keycode = "";
        string jsonData = JsonUtility.ToJson(gameData);
        File.WriteAllText(filePath, jsonData);
        print("dev reset false저장완료");
        print("키코드 성공유무 : " + gameData.isKeyCodeSuccess.ToString());
    }

    //키코드 입력화면 확인 데이터 변경 및 값 변경 여기선 확인유무 변경 데이터 값 변경
    public void SetSuccessGameData()
    {
        string filePath = Application.persistentDataPath + GameDataFileName;
        // Only the success flag changes; keycode keeps whatever was stored before.
        gameData.isKeyCodeSuccess = true;
        string jsonData = JsonUtility.ToJson(gameData);
        File.WriteAllText(filePath, jsonData);
        print("저장완료");
        print("키코드 성공유무 : " + gameData.isKeyCodeSuccess.ToString());
    }

    //앱 종료시 저장
    private void OnApplicationQuit()
    {
        SaveGameData();
    }

}
