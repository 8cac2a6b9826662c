/*
 * Orbits the camera rig around target while the left mouse button is dragged. A press that is not
 * over UI and does not hit a layer 8 object starts a drag, and releasing the button ends it. Each
 * frame in between, the mouse movement since the last frame turns this object for yaw and its
 * first child for pitch. Yaw is held within 45 degrees of zero and pitch between 335 and 45. Both
 * axis methods share isLimit, which stops all rotation once a clamp is hit until the drag turns
 * back inward or a new press starts.
 */
using UnityEngine;

public class CameraRotateAlt : MonoBehaviour
{
    public Transform target;
    public float rotateSpeed = 1.0f;

    //테스트용 임시 isClickinig
    [HideInInspector]
    public bool isClickinig;

    /// <summary>
    /// Dominant direction of the latest mouse movement; the axis methods use it to decide whether a
    /// clamped rotation may move again.
    /// </summary>
    enum DrgaState
    {
        None,
        Right,
        Left,
        Up,
        Down,
    }

    /// <summary>
    /// Shared by DragRightLeft and DragUpDown: while true, neither one rotates. DragUpDown runs
    /// second, so its setting wins whenever pitch is also at a clamp; each new press clears it.
    /// </summary>
    bool isLimit;
    /// <summary>
    /// Mouse position at the end of the previous drag frame, so each frame's delta is only the
    /// movement since then.
    /// </summary>
    Vector3 currentMousePos;
    DrgaState drgaState = DrgaState.None;
    private RaycastHit hit;

    void Update()
    {
        // Press handling runs before the drag block and PlatformEditor stores the current
        // position, so the first drag frame has a zero delta and does not turn.
        if (Input.GetMouseButtonDown(0))
        {
            PlatformEditor();
        }

        // The larger of |dx| and |dy| picks the direction: dx 5 and dy -3 give Right. Equal deltas
        // fall to the vertical branch, and a zero delta leaves drgaState as it was.
        if (isClickinig)
        {
            //드래그 방향 찾기
            if (Mathf.Abs(Input.mousePosition.x - currentMousePos.x) > Mathf.Abs(Input.mousePosition.y - currentMousePos.y))
            {
                if (Input.mousePosition.x > currentMousePos.x)
                {
                    drgaState = DrgaState.Right;
                }
                else if (Input.mousePosition.x < currentMousePos.x)
                {
                    drgaState = DrgaState.Left;
                }
            }
            else
            {
                if (Input.mousePosition.y > currentMousePos.y)
                {
                    drgaState = DrgaState.Up;
                }
                else if (Input.mousePosition.y < currentMousePos.y)
                {
                    drgaState = DrgaState.Down;
                }
            }

            // Yaw is applied before pitch, and both read the same currentMousePos, which is
            // updated only after both have run.
            DragRightLeft();
            DragUpDown();

            //마우스 위치 갱신
            currentMousePos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {           
            isClickinig = false;
        }
    }



    /// <summary>
    /// Starts a drag for a press not over a UI element. If the ray from the main camera hits
    /// nothing, or hits an object on any layer other than 8, it resets isLimit and records the
    /// start position. A hit on layer 8 leaves isClickinig false, so that press does not rotate.
    /// </summary>
    void PlatformEditor()
    {
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue))
            {
                if (hit.transform.gameObject.layer != 8)
                {
                    isLimit = false;

                    currentMousePos = Input.mousePosition;

                    isClickinig = true;
                }
            }
            else
            {
                isLimit = false;

                currentMousePos = Input.mousePosition;

                isClickinig = true;
            }
        }
    }



    /// <summary>
    /// Uses the same start rules as PlatformEditor, but the UI test uses the finger id of the first
    /// touch; the ray still uses Input.mousePosition.
    /// </summary>
    void PlatformAndroid()
    {
        print("안");
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue))
            {
                if (hit.transform.gameObject.layer != 8)
                {
                    isLimit = false;

                    currentMousePos = Input.mousePosition;

                    isClickinig = true;
                }
            }
            else
            {
                isLimit = false;

                currentMousePos = Input.mousePosition;

                isClickinig = true;
            }
        }
    }



    /// <summary>
    /// Turns this object around target.position about its own up axis by dx * Screen.width / 800 *
    /// rotateSpeed degrees; a 10-pixel move at width 1600 and speed 1 gives 20 degrees. The local Y
    /// angle, read in 0..360, is then clamped.
    /// </summary>
    void DragRightLeft()
    {
        //X축
        if (!isLimit)
            transform.RotateAround(target.position, transform.up, (Input.mousePosition.x - currentMousePos.x) * Screen.width / 800 * rotateSpeed);

        // A Y angle in [45, 180) snaps to 45 and one in (180, 315] snaps to 315. At 45 only a Left
        // drag clears isLimit, and at 315 only a Right drag does, since those directions move back
        // inside.
        if (transform.localEulerAngles.y >= 45 && transform.localEulerAngles.y < 180)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 45, 0);

            if (drgaState == DrgaState.Right)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Left)
            {
                isLimit = false;
            }
            else if (drgaState == DrgaState.Up)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Down)
            {
                isLimit = true;
            }
        }
        else if (transform.localEulerAngles.y <= 315 && transform.localEulerAngles.y > 180)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 315, 0);

            if (drgaState == DrgaState.Right)
            {
                isLimit = false;
            }
            else if (drgaState == DrgaState.Left)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Up)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Down)
            {
                isLimit = true;
            }
        }
        else
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
        }
    }



    /// <summary>
    /// Tilts the first child around target.position about that child's right axis by -dy *
    /// Screen.height / 600 * rotateSpeed degrees; at height 1200, a 6-pixel upward move gives -12
    /// degrees. This object needs at least one child.
    /// </summary>
    void DragUpDown()
    {
        //Y축
        if (!isLimit)
            transform.GetChild(0).RotateAround(target.position, transform.GetChild(0).right, -(Input.mousePosition.y - currentMousePos.y) * Screen.height / 600 * rotateSpeed);

        // An X angle in [45, 180) snaps to 45 and one in (180, 335] snaps to 335, keeping pitch
        // between -25 and 45 degrees. Only an Up drag frees the 45 limit and only a Down drag
        // frees the 335 one.
        if (transform.GetChild(0).localEulerAngles.x >= 45 && transform.GetChild(0).localEulerAngles.x < 180)
        {
            transform.GetChild(0).localEulerAngles = new Vector3(45, transform.GetChild(0).localEulerAngles.y, 0);

            if (drgaState == DrgaState.Right)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Left)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Up)
            {
                isLimit = false;
            }
            else if (drgaState == DrgaState.Down)
            {
                isLimit = true;
            }
        }
        else if (transform.GetChild(0).localEulerAngles.x <= 335 && transform.GetChild(0).localEulerAngles.x > 180)
        {
            transform.GetChild(0).localEulerAngles = new Vector3(335, transform.GetChild(0).localEulerAngles.y, 0);

            if (drgaState == DrgaState.Right)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Left)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Up)
            {
                isLimit = true;
            }
            else if (drgaState == DrgaState.Down)
            {
                isLimit = false;
            }
        }
        else
        {
            transform.GetChild(0).localEulerAngles = new Vector3(transform.GetChild(0).localEulerAngles.x, transform.GetChild(0).localEulerAngles.y, 0);
        }
    }



    /// <summary>
    /// Zeroes the local position and rotation of this object and its first child, undoing both
    /// orbit rotations.
    /// </summary>
    public void CameraReset()
    {
        transform.localPosition = new Vector3(0, 0, 0);
        transform.localEulerAngles = new Vector3(0, 0, 0);
        transform.GetChild(0).localPosition = new Vector3(0, 0, 0);
        transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
    }
}
