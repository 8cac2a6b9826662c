using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KeyCodeCtrl : MonoBehaviour
{
    //입력창 텍스트 그리고 키코드 검사 란에 필요한거 두개 Text 로 가져옴.
    public Text inputText;
    public Text messagePopupText;
    public Text messagePopupText2;

    //버튼
    public Button enter;

    public DatakeyController dataController_script;

    //패널 두개
    public GameObject inputPopup;
    public GameObject startPopup;

    private Image messagePopupImage;
    private Image messagePopupImage2;

    private bool isPopup = false; //입력 이상시 틱톡을 알려줌
    private bool isPopup2 = false; //입력이상시 틱톡을 알려주는데 두번쨰 혹시나 해서...
    private List<Dictionary<string, object>> data_KeyCode;
    // Start is called before the first frame update
    void Start()
    {
        messagePopupImage = messagePopupText.gameObject.transform.parent.GetComponent<Image>();
        messagePopupImage2 = messagePopupText2.gameObject.transform.parent.GetComponent<Image>();
        //실행하자마자 경오 유무를 알려줌 istructure = 처음 체크 키코드 성공유무
        if (dataController_script.gameData.isKeyCodeSuccess == false) // 성공유무 = false
        {
            Debug.Log("real 처음 체크한 iskeycodesuccess=" + dataController_script.gameData.isKeyCodeSuccess.ToString());
            PopupSetActive(true); // 키코드 입력창 활성화
        }
        else
        {
            //저장해뒀던 성공인 기준 구한다.
            int keyMonth = int.Parse(DateTime.Now.ToString("MM"));
            // The saved code starts with four year digits and two month digits. Substring and
            // int.Parse throw if it is shorter or not numeric.
            int keyMonth2 = int.Parse(dataController_script.gameData.keycode.Substring(4, 2));

            int nowYear = int.Parse(System.DateTime.Now.ToString("yyyy")); //현재 날짜 구함.
            Debug.Log("real 처음 체크한 year=" + nowYear.ToString());

            int keyYear = int.Parse(dataController_script.gameData.keycode.Substring(0, 4));
            Debug.Log(dataController_script.gameData.keycode);

            // Entry is skipped only while the saved year equals the current year; the month is not
            // compared.
            if (keyYear == nowYear) //기존에 저장해놨던 년도가 현재 년도와 같다면
            {
                PopupSetActive(false); //해당 날짜까진 키코드입력 없이 바로 시작
            }
            else
            {
              PopupSetActive(true);//키코드 입력창(기간지났음)
            }
        }
    }

    /// <summary>
    /// Compares the input's first four characters with the current year and shows the popup on
    /// mismatch. Input shorter than 6 characters throws, because the month is parsed first.
    /// </summary>
    private bool CheckExpire()
    {
        int nowMonth = int.Parse(DateTime.Now.ToString("MM"));
        int keyMonth = int.Parse(inputText.text.Substring(4, 2));
        int keyyear = int.Parse(DateTime.Now.ToString("yyyy"));
        Debug.Log("real 지금 year = " + keyyear.ToString()); //현재 년도
        int nowyear = int.Parse(inputText.text.Substring(0, 4));
        if (keyyear == nowyear) //현재 년도 == 입력한 년도
        {
            return true;
        }
        else
        {
            PopupMessage();
            return false;
        }
    }
    

    //키코드 입력창 
    private void PopupSetActive(bool isKeyCode)
    {
        if (isKeyCode) //성공유무 = false 이면
        {
            // The KeyCode CSV rows must have Date_Min and Date_Max columns, which EnterClick
            // parses as integers.
            data_KeyCode = CSVReader.Read("KeyCode");
            inputPopup.SetActive(true);
            startPopup.SetActive(false);
        }
        else
        {
            inputPopup.SetActive(false);
            startPopup.SetActive(true);
         
        }
    }

    public void EnterClick()
    {
        data_KeyCode = CSVReader.Read("KeyCode");
        // && stops at empty input, so CheckExpire runs only on non-empty text. It parses before
        // the length check below.
        if (inputText.text != "" && CheckExpire()) //입력한 값이 ""가 아니고, 키코드 입력 년도가 현재 년도와 같을때
        {
            // The code is exactly 13 characters; only the first 8 (year, month, day) are checked
            // here.
            if (inputText.text.Length == 13) //체크한 값이 13자(년,월,일,코드) 일때만 실행
            {
                int CheckYear = int.Parse(inputText.text.Substring(0, 4)); //날짜 땡겨오기
                int CheckMonth = int.Parse(inputText.text.Substring(4, 2)); //월 달짜 땡겨오기
                int CheckDay = int.Parse(inputText.text.Substring(6, 2));

                if(CheckMonth <= 12 && CheckMonth > 0) //월(1~12), 다시 파악
                {
                    // DaysInMonth follows leap years, so February allows 29 or 28 days.
                    if(CheckDay > 0 && CheckDay <= DateTime.DaysInMonth(CheckYear, CheckMonth)) // (1~해당월에 날수) ex, 2월인경우 평년 윤년에 따라 수가다르기때문에 전에 체크한 년도와 달을 토대로 파악을 다시함.
                    {
                        for (int i = 0; i < data_KeyCode.Count; i++)
                        {
                            // The first 8 digits, as yyyyMMdd, sort numerically in date order, so
                            // an inclusive Min/Max test works as a date-range test.
                            int fillInKeyCode = int.Parse(inputText.text.Substring(0, 8));

                            int checkKeyCode_Min = int.Parse(data_KeyCode[i]["Date_Min"].ToString());
                            int checkKeyCode_Max = int.Parse(data_KeyCode[i]["Date_Max"].ToString());
                            if (fillInKeyCode >= checkKeyCode_Min && fillInKeyCode <= checkKeyCode_Max) //원하는 범위 내 일 경우
                            {
                                //판단해서 success 시키기위해 통과된 것
                                dataController_script.gameData.isKeyCodeSuccess = true; //성공유무 = true
                                dataController_script.gameData.keycode = inputText.text;//데이터 값 입력하기
                                dataController_script.SaveGameData();//저장시켜줌
                                // The flag and the full code are saved before scene 1 loads.
                                SceneManager.LoadScene(1);
                            }
                            else
                            {
                                // Every row that does not match calls PopupMessage.
                                PopupMessage();
                            }
                        }
                    }
                    else
                    {
                        PopupMessage();
                    }
                
                }
                else
                {
                    PopupMessage();
                }                
            }
            else
            {
                PopupMessage();
            }
        }
    }

    public void StartClick()
    {
        SceneManager.LoadScene(1);
    }

    //치트 체크 유무 체크이상시 팝업 실행
    private void PopupMessage()
    {
        //isPopup 활성화
        isPopup = true;
        // Enter stays off for 2 seconds. Invoke finds PopupDelet by name, so renaming that method
        // stops re-enabling.
        Invoke("PopupDelet", 2f); //2초후 실행
        enter.interactable = false; //입력이상시 enter이벤트 비활성화
    }
    //활성화 비활성화용
    private void PopupDelet()
    {
        isPopup = false;
        enter.interactable = true;
    }
    private void PopupDelet2()
    {
        isPopup2 = false;
    }

    public void ClickQuit()
    {
        Application.Quit();
    }


    // Update is called once per frame
    void Update()
    {
        if (isPopup)
        {
            //서서히 나타나게 만듬.
            messagePopupText.color = Vector4.Lerp(messagePopupText.color, Color.black, Time.deltaTime * 7f);
            messagePopupImage.color = Vector4.Lerp(messagePopupImage.color, new Vector4(1, 1, 1, 0.5f), Time.deltaTime * 7f);
        }
        else
        {
            messagePopupText.color = Vector4.Lerp(messagePopupText.color, new Vector4(0, 0, 0, 0), Time.deltaTime * 5);
            messagePopupImage.color = Vector4.Lerp(messagePopupImage.color, new Vector4(1, 1, 1, 0), Time.deltaTime * 5);
        }


        if (isPopup2)
        {
            messagePopupText2.color = Vector4.Lerp(messagePopupText2.color, Color.black, Time.deltaTime * 7);
            messagePopupImage2.color = Vector4.Lerp(messagePopupImage2.color, new Vector4(1, 1, 1, 0.5f), Time.deltaTime * 7f);
        }
        else
        {
            messagePopupText2.color = Vector4.Lerp(messagePopupText2.color, new Vector4(0, 0, 0, 0), Time.deltaTime * 5);
            messagePopupImage2.color = Vector4.Lerp(messagePopupImage2.color, new Vector4(1, 1, 1, 0), Time.deltaTime * 5);
        }

        // Holding Ctrl+P clears the saved flag and code on every frame it is held.
        if(Input.GetKey(KeyCode.LeftControl) && (Input.GetKey(KeyCode.P)))
        {
            Debug.Log("dev p = ");
            dataController_script.ResetGameData();
        }
    }
}
