using UnityEngine;

/// <summary>
/// On GameController: shows the rotate buttons while a block is focused and holds the on-screen
/// ctrl toggle (fine steps, as Left Control).
/// </summary>
public class BlockRotaeButton : MonoBehaviour
{
    public bool isCtrl = false;
    public GameObject rotateButtons;

    public void FocusO(GameObject focusBlock)
    {
        rotateButtons.SetActive(true); //블럭 포커스되면 회전 버튼 보이기
    }

    public void FocusX()
    {
        rotateButtons.SetActive(false); //포커스 풀리면 회전 버튼 숨기기
    }

    public void CtrlClick()
    {
        isCtrl = !isCtrl;
    }
}
