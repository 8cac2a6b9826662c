/*
 * Clears block focus on a left click that is not over UI. If the main camera's ray hits nothing,
 * or a collider whose tag lacks "Block", the first object tagged FocusBlock gets a FocusX message
 * and the BlockRotaeButton on the GameController object runs FocusX.
 */
using UnityEngine;


public class FocusCancel : MonoBehaviour
{
    private RaycastHit hit;

    //버튼스크립트에서 Focus 함수 작동시키기용
    private BlockRotaeButton blockRotaeButton_script;

    void Start()
    {
        blockRotaeButton_script = GameObject.FindWithTag("GameController").GetComponent<BlockRotaeButton>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue))
            {
                // Contains matches any tag that has Block in it, so clicking the focused block
                // itself keeps the focus.
                if (!hit.collider.tag.Contains("Block") && GameObject.FindWithTag("FocusBlock"))
                {
                    GameObject.FindWithTag("FocusBlock").SendMessage("FocusX"); 
                    blockRotaeButton_script.FocusX(); //버튼 꺼줌용
                }
            }
            else
            {
                if (GameObject.FindWithTag("FocusBlock"))
                {
                    GameObject.FindWithTag("FocusBlock").SendMessage("FocusX");
                    blockRotaeButton_script.FocusX(); //버튼 꺼줌용
                }
            }
        }
    }
}
