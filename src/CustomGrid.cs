using UnityEngine;

public class CustomGrid : MonoBehaviour
{
    [HideInInspector]
    public float gridSize = 2f;
    Transform structure;
    Drag drag_script;
    Vector3 truePos;
    public bool isDontGrd = false;//블럭 클릭하고 안움직이면, 한칸만 옮겨가도 격자에 맞추지 않음. 블럭이 안움직였는지 체크를 했고 움직엿다면 true
    float lastTrueX;
    float lastTrueZ;
    float beforeTrueX;
    float beforeTrueZ;
    bool collision;
    CameraRotate cameraRotate_script;
    Rigidbody rid;

    // Start is called before the first frame update
    void Start()
    {
        collision = false;
        structure = transform.GetChild(0);
        drag_script = GetComponent<Drag>();
        cameraRotate_script = GameObject.FindWithTag("GameController").GetComponent<CameraRotate>();
    }

    /// <summary>
    /// collision is only set or cleared while this object is tagged FocusBlock. Under any other tag
    /// the last value stays.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
       if(tag== "FocusBlock") //클릭중이면
        {
            collision = true;
            Debug.Log("collision=" + collision);
            Debug.Log("coll other="+other.name);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if(tag == "FocusBlock")
        {
            collision = false;
            Debug.Log("collision=" + collision);
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        
        //격자 적용해주는거
        if (drag_script.isClickinig) //다 끌고있을때
        {
            // Each axis snaps to the nearest multiple of gridSize. With 2, x = 3.1 gives
            // Round(1.55) = 2, so 4. With 0.5, 3.1 gives Round(6.2) = 6, so 3.0. Mathf.Round sends
            // halves to even, so x = 5 gives Round(2.5) = 2, so 4.
            truePos.x = Mathf.Round(transform.position.x / gridSize) * gridSize; //현재의 위치 X 정수 가져오기/격자크기 2 곱하기 2 => 블럭 크기
            truePos.y = Mathf.Round(transform.position.y / gridSize) * gridSize;
            truePos.z = Mathf.Round(transform.position.z / gridSize) * gridSize;

            structure.transform.position = truePos; //구조체가 움직이면 변하는 구조체자리에 있는 포지션 값들을 가져와서 비교 및 실제 클릭으로 적용시킴.
            if (BlockScale.BSC.isDraw)//저장된 블럭이면
            {
                rid = BlockScale.BSC.focusBlock.GetComponent<Rigidbody>();
                rid.isKinematic = true;//중력 끄기
                //현재위치 - 변하는 위치중 2이상 차이가날 경우 조건과 before 포지션 lastTrue 현재 포지션이 다를 경우 구분들 중첩으로 실행하여 중복적용 피함.
                //블럭이 한칸씩 옮겨질때마다 그려줌
                if (cameraRotate_script.isCameraRotStateUp && !collision && (Mathf.Abs(lastTrueX - truePos.x) >= 2 || Mathf.Abs(lastTrueZ - truePos.z) >= 2))
                {
                    // This keeps the same last position from being drawn twice in a row.
                    if (beforeTrueX != lastTrueX || beforeTrueZ != lastTrueZ)
                    {
                        BlockScale.BSC.draw2(lastTrueX, lastTrueZ); //before, lastTrue 두개 변수를 움직이는 범위로 바꿔서 그림.
                        Debug.Log("before=(" + beforeTrueX + "," + beforeTrueZ + ")" + "isTrue=(" + lastTrueX + "," + lastTrueZ + ")" + "truePos=(" + truePos.x + "," + truePos.z + ")");
                        beforeTrueX = lastTrueX;
                        beforeTrueZ = lastTrueZ;
                    }
                }
                // Updated every frame, so the 2-unit test compares consecutive frames, not the
                // drag start.
                lastTrueX = truePos.x; //파악하는 lastTrue 1 입력해줌
                lastTrueZ = truePos.z;
            }
        }
    }

    public void DragEnd()
    {
        //드래그 끝났을때 격자 적용.

        truePos.x = Mathf.Round(transform.position.x / gridSize) * gridSize; //현재의 위치 X 정수 가져오기/격자크기 2 곱하기 2 => 블럭 크기
        truePos.y = Mathf.Round(transform.position.y / gridSize) * gridSize;
        truePos.z = Mathf.Round(transform.position.z / gridSize) * gridSize;

        // Order matters. Snap, copy the snapped point to this object and then to the parent, and
        // only then zero the local offsets. Zeroing first would drop the snapped position.
        structure.transform.position = truePos; //구조체가 움직이면 변하는 구조체자리에 있는 포지션 값들을 가져와서 비교 및 실제 클릭으로 적용시킴.
        transform.position = structure.transform.position;
        transform.parent.position = transform.position;
       
        transform.localPosition = new Vector3(0, 0, 0); //구조체가 움직이더라도 원위치를 시킨 후.
        transform.localScale = new Vector3(1, 1, 1);
        structure.transform.localPosition = new Vector3(0, 0, 0);
                    
    }


    //회전 스케일 움직이고 원위치 뒤 구조체를 원위치 시킴 이 방법은 쓸일이 없을 수 도 있어서 추가를 안시켜준 상태.
    public void RoateEnd()
    {
        transform.localPosition = new Vector3(0, 0, 0); //구조체가 움직이더라도 원위치를 시킨 후.
        structure.transform.localPosition = new Vector3(0, 0, 0);
        transform.localScale = new Vector3(1, 1, 1);

    }

    public void WheelEnd()
    {
        transform.localPosition = new Vector3(0, 0, 0); //구조체가 움직이더라도 원위치를 시킨 후.
        transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Same hand-off as DragEnd but without snapping: the parent takes the current world position.
    /// </summary>
    public void PositionReturn()
    {
        transform.parent.position = transform.position;
        transform.localPosition = new Vector3(0, 0, 0); //구조체가 움직이더라도 원위치를 시킨 후.
        transform.localScale = new Vector3(1, 1, 1);
        structure.transform.localPosition = new Vector3(0, 0, 0);
    }
}
