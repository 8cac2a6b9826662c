/*
 * On Start, posts the email field's text as a form to apiUrl/api/getcount, shows the reply in
 * todayCount and stores it as an int in count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class getCountScript : MonoBehaviour
{
    public static getCountScript instance; //싱글톤
    public string apiUrl = "https://api.example";
    public Text email;
    public Text todayCount;

    public int count;

    void Start()
    {
        instance = this;
        FuncGetCount();
    }

    public void FuncGetCount() { StartCoroutine(GetCount()); }
   
    IEnumerator GetCount()
    {
        //유니티는 최신 Form을 사용하지 않고 WWWForm을 사용해 Form을 전송한다.        
        WWWForm form = new WWWForm();
        form.AddField("email", email.text);
 
        //함수및 함수의 결과값을 해당 경로로 보낸다
        UnityWebRequest www = UnityWebRequest.Post($"{apiUrl}/api/getcount", form);
        yield return www.SendWebRequest();
 
        //반환값을 받고 성공했는지 검사한다
        if (www.error == null)
        {
            Debug.Log("Success" + www.downloadHandler.text);
            // int.Parse throws a FormatException for a reply that is not an integer, so count and
            // todayCount change only for numeric replies; a request error only logs.
            count = int.Parse(www.downloadHandler.text);
            todayCount.text = www.downloadHandler.text;
        }
        else
        {
            Debug.Log("Count API ERROR");
        }
        www.Dispose();
    }
}
