/*
 * Each LateUpdate turns the mouse wheel into movement of the object tagged FocusBlock, or into
 * camera zoom when no such object exists. The block's parent moves on the axis the camera
 * currently faces: vertically when CameraRotate reports the top view, otherwise along one of four
 * horizontal directions. While scrolling, the block's CustomGrid has isDontGrd set. On the first
 * frame with no scroll, WheelEnd is called once.
 */
using UnityEngine;

public class WheelCtrl : MonoBehaviour
{
    GameObject focusBlock;
    Zoom zoom_script;

    CameraRotate camerarotate_script;
    BlockRotaeButton blockRotaeButton_script;
    bool isWheel = false;

    void Start()
    {
        // Both tagged objects and their components must exist when Start runs, or the later calls
        // on these references fail.
        zoom_script = GameObject.FindWithTag("MainCamera").GetComponent<Zoom>();
        camerarotate_script = GameObject.FindWithTag("GameController").GetComponent<CameraRotate>();
        blockRotaeButton_script = GameObject.FindWithTag("GameController").GetComponent<BlockRotaeButton>();
    }

    float blockSpeed = 5f;
    float wheelSize = 2f;
    void LateUpdate()
    {
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            if(GameObject.FindWithTag("FocusBlock"))
            {
                // The step scales scroll by wheelSize times 10: a scroll of 0.1 moves 2 units
                // normally, or 0.5 units with left Ctrl or the rotate button's isCtrl.
                if (Input.GetKey(KeyCode.LeftControl) || blockRotaeButton_script.isCtrl)
                    wheelSize = 0.5f;
                else
                    wheelSize = 2f;

                focusBlock = GameObject.FindWithTag("FocusBlock");

                blockSpeed = Input.GetAxis("Mouse ScrollWheel") * wheelSize * 10f;

                // In the top view a positive scroll lowers the block, since the step is subtracted
                // from y.
                if (camerarotate_script.isCameraRotStateUp)
                {
                    focusBlock.transform.parent.position -= new Vector3(0, blockSpeed, 0);
                }
                else
                {
                    // States 0 to 3 map to +z, -x, -z and +x; any other value leaves the block in
                    // place.
                    switch (camerarotate_script.cameraRotStateRL)
                    {
                        case 0:
                            focusBlock.transform.parent.position += new Vector3(0, 0, blockSpeed);
                            break;
                        case 1:
                            focusBlock.transform.parent.position -= new Vector3(blockSpeed, 0, 0);
                            break;
                        case 2:
                            focusBlock.transform.parent.position -= new Vector3(0, 0, blockSpeed);
                            break;
                        case 3:
                            focusBlock.transform.parent.position += new Vector3(blockSpeed, 0, 0);
                            break;
                    }
                }
                focusBlock.GetComponent<CustomGrid>().isDontGrd = true;
                // isWheel records that this frame scrolled, so the next frame without scroll can
                // end the move.
                isWheel = true;
            }
            else
                zoom_script.distance -= Input.GetAxis("Mouse ScrollWheel") * zoom_script.zoomSize * 10f;
        }
        else
        {
            if(isWheel)
            {
                // focusBlock is the block found on the last scrolling frame, not a fresh lookup.
                focusBlock.GetComponent<CustomGrid>().WheelEnd();
                isWheel = false;
            }
        }
    }
}
