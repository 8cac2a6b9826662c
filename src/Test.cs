using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Test : MonoBehaviour, IPointerClickHandler
{
    public GameObject btn;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenMenu()
    {
        // OpenMenu shows btn, and any click on this object hides it again.
        btn.SetActive(true);
    }

    // 마우스 클릭을 처리하는 메서드
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Canvas clicked!");
        btn.SetActive(false);
    }
}
