/*
 * Lets the player pick a block with the mouse and drag it along two world axes, chosen from the
 * camera state. A left click on layer 8 that hits this block calls FocusO, which unfocuses the
 * previous FocusBlock through SendMessage, swaps in a highlight material, turns on physics and
 * trigger mode, and informs the button and color controllers. Releasing the button hands the
 * position to CustomGrid.DragEnd for snapping; FocusX undoes the focus look and state.
 */
using System;
using UnityEngine;

public class Drag : MonoBehaviour
{
    Vector3 screenSpace;
    Vector3 offset;
    [HideInInspector]
    public bool isClickinig = false;
    public bool isFocus = false;
    [HideInInspector]
    public Material originalMat;
    [HideInInspector]
    public Material focusMat;
    MeshRenderer[] meshRenderers;
    RaycastHit hit;
    Rigidbody rid;
    CameraRotate cameraRotate_script;
    CustomGrid customGrid_script;
    BlockRotaeButton blockRotaeButton_script;
    ColorSelect colorSelect_script;
    bool isFirst = true;
    Collider col;
    /// <summary>
    /// Uses the BoxCollider if present, otherwise the MeshCollider; FocusO and FocusX toggle its
    /// trigger flag.
    /// </summary>
    void Awake()
    {
        if (GetComponent<BoxCollider>() != null)
        {
            col = GetComponent<BoxCollider>();
        }
        else
        {
            col = GetComponent<MeshCollider>();
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        //게임 컨트롤 스크립트를 가져옴.
        cameraRotate_script = GameObject.FindWithTag("GameController").GetComponent<CameraRotate>();
        colorSelect_script = GameObject.FindWithTag("GameController").GetComponent<ColorSelect>();
        blockRotaeButton_script = GameObject.FindWithTag("GameController").GetComponent<BlockRotaeButton>();

        customGrid_script = GetComponent<CustomGrid>();
        meshRenderers = GetComponentsInChildren<MeshRenderer>();

        //블럭 처음들어갈때 하드코딩해서 넣어줌.
        if (isFirst)
        {
            rid = GetComponent<Rigidbody>();
            rid.isKinematic = true; //rigidbody 끔
            // Reading Renderer.material gives this renderer its own material instance, whose name
            // carries the " (Instance)" suffix that FocusO strips.
            originalMat = meshRenderers[0].material;
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
    }

    public void FocusX()
    {
        isFocus = false;
        // When reached from FocusO, which sends FocusX before retagging itself, this lookup finds
        // the block being unfocused; a block named handle824_script keeps its material.
        if (GameObject.FindWithTag("FocusBlock").name != "handle824_script")
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].material = originalMat;
            }
        }
        gameObject.tag = "Block";

        rid.isKinematic = true; //rigidbody 끔
        col.isTrigger = false;
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }

    public void FocusO()
    {
        //저장되는 블럭 처음 들어가면, 자기가 자기머터리얼 authoring 을 base로 가지고와서 filename에 만들어주기.
        if (isFirst)
        {
            // On the first focus these references are fetched again and isFirst is cleared, which
            // also makes Start skip its setup branch if it has not run yet.
            blockRotaeButton_script = GameObject.FindWithTag("GameController").GetComponent<BlockRotaeButton>();
            colorSelect_script = GameObject.FindWithTag("GameController").GetComponent<ColorSelect>();
            meshRenderers = GetComponentsInChildren<MeshRenderer>();
            originalMat = meshRenderers[0].material;
            rid = GetComponent<Rigidbody>();
            isFirst = false;
        }

        // Derives the focus material's resource name: for example "Red (Instance)" becomes "Red",
        // then "RedF", loaded from Resources/Materials/RedF.
        string cloneName = originalMat.name.Replace(" (Instance)", "");

        cloneName = cloneName.Replace("(Clone)", "");

        cloneName = cloneName + "F";

        // The previous focus copy is destroyed before a new one is instantiated, so repeated
        // focusing does not pile up material copies.
        Destroy(focusMat);
        focusMat = Instantiate(Resources.Load("Materials/" + cloneName)) as Material;

        if (GameObject.FindWithTag("FocusBlock"))
        {
            // This block is not retagged yet, so the lookup finds whichever block held focus
            // before this click, which may be this one.
            GameObject.FindWithTag("FocusBlock").SendMessage("FocusX"); //원래 블럭이 포커스 된 블럭을 다시 비포커스 시켜줌
        }

        blockRotaeButton_script.FocusO(gameObject); // 버튼 컨트롤러 포커스 화면움직일때마다 바꿔주기.

        gameObject.tag = "FocusBlock";
        isFocus = true;
        if (GameObject.FindWithTag("FocusBlock").name != "handle824_script")
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].material = focusMat;
            }
        }

        // While focused the trigger collider lets CustomGrid's OnTriggerStay, which only reacts on
        // a FocusBlock, register overlaps during the drag.
        rid.isKinematic = false;
        col.isTrigger = true;

        UnityEngine.Camera.main.transform.parent.parent.GetComponent<CameraRotateAlt>().isClickinig = false;

        string colorName = originalMat.name.Replace(" (Instance)", "");

        colorName = colorName.Replace("(Clone)", "");

        colorSelect_script.ColorStaters(colorName);

        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //마우스 down - 마우스 it 여태동안 드래그 하고있을때 transform.position 을 convert 해서 Screenspace 라는 공간데이터에 담아
        if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && Physics.Raycast(UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition),out hit,float.MaxValue,1 << 8))
        {
            // The ray test above accepts only a left press not over UI whose ray hits layer 8
            // (mask 1 << 8); every Drag runs it, and only the block actually hit starts dragging.
            if (hit.collider.gameObject == gameObject)
            {
                isClickinig = true;
                FocusO();
                screenSpace = UnityEngine.Camera.main.WorldToScreenPoint(transform.position);
                // offset keeps the grabbed point under the cursor: the world point under the mouse
                // at the block's screen depth is subtracted now and added back every frame.
                offset = transform.position - UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
                customGrid_script.isDontGrd = false;
            }
        }

        if (isClickinig)
        {
            //변수에 스크린 포지션 매니저지션 z값(스크린)을 담은 걸 호출해서 worldpoint 계산에 적용한 변수를 담아 새로운 변수에 넣어주게 되면은 기존에 터치하려했던 마우스 클릭지앖을 실제 월드좌표 값으로 적용되어 형성됨.
            Vector3 currentScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
            Vector3 currentPosition = UnityEngine.Camera.main.ScreenToWorldPoint(currentScreenSpace) + offset;//실질적인 월드포지션 구할시 클릭해서 찍힌 오프셋을 더하거나
            if (Input.GetKey(KeyCode.LeftControl) || blockRotaeButton_script.isCtrl) //ctrl 누르면 반칸씩 움직이기.
            {
                // CustomGrid rounds to multiples of gridSize: at 0.5 an x of 1.3 snaps to 1.5, at
                // 2 it snaps to 2.
                customGrid_script.gridSize = 0.5f;
            }
            else
            {
                customGrid_script.gridSize = 2f;
            }
            // Top view moves only X and Z; otherwise cameraRotStateRL 0 or 2 moves X and Y, 1 or 3
            // moves Y and Z, and any other value leaves the position as is.
            if (cameraRotate_script.isCameraRotStateUp)
            {
                transform.position = new Vector3(currentPosition.x, transform.position.y, currentPosition.z);
            }
            else
            {
                switch (cameraRotate_script.cameraRotStateRL)
                {
                    case 0:
                    case 2:
                        transform.position = new Vector3(currentPosition.x, currentPosition.y, transform.position.z);
                        break;
                    case 1:
                    case 3:
                        transform.position = new Vector3(transform.position.x, currentPosition.y, currentPosition.z);
                        break;
                }
            }
        }
      
        if(Input.GetMouseButtonUp(0) && isClickinig)
        {
            isClickinig = false;
            // DragEnd snaps the block to the grid, moves its parent there and resets the block's
            // local position.
            transform.GetComponent<CustomGrid>().DragEnd();
        }
    }
}
