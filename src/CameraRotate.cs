/*
 * Steers a camera rig around a target in response to UI clicks. The left and right handlers step a
 * four-way heading index and the up/down handler toggles an overhead mode, each then sending
 * CameraReset to the rig's first child. Update reads both fields every frame, eases the rig's
 * local position and rotation toward the pose they select, and writes a compass letter and a
 * matching view index to the WorldDataManager on the world object. The handlers only change state;
 * all movement happens in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraRotate : MonoBehaviour
{
   
    /// <summary>
    /// Fraction of the remaining gap that Lerp and Slerp close each frame, so the easing depends on
    /// frame rate: at 0.05 the rig keeps 0.95^n of its offset, about 4.6% after 60 frames.
    /// </summary>
    public float rotateSpeed = 0.05f;
    [HideInInspector]
    public int cameraRotStateRL;
    public GameObject world;
    int distance = 200;
    [HideInInspector]
    public bool isCameraRotStateUp;

    public Text look;
    public Transform cameraP;
    public Image upDownImage;
    public Transform target;

    public void ClickRight()
    {
        if (cameraRotStateRL == 3)
        {
            cameraRotStateRL = 0;
        }
        else
        {
            cameraRotStateRL++;
        }

        // The heading changes before the message is sent, so the first child gets CameraReset only
        // after the new state is set; ClickLeft and ClickUpDown keep the same order.
        cameraP.GetChild(0).SendMessage("CameraReset");
    }

    public void ClickLeft()
    {
        if(cameraRotStateRL == 0)
        {
            cameraRotStateRL = 3;
        }
        else
        {
            cameraRotStateRL--;
        }

        cameraP.GetChild(0).SendMessage("CameraReset");
    }

    public void ClickUpDown()
    {
        if (!isCameraRotStateUp)
        {
            // The icon's rotation mirrors the mode: -90 degrees while overhead, +90 while level.
            upDownImage.GetComponent<RectTransform>().rotation = Quaternion.Euler(0f, 0f, -90f);
            isCameraRotStateUp = true;
        }
        else
        {
            upDownImage.GetComponent<RectTransform>().rotation = Quaternion.Euler(0f, 0f, 90f);
            isCameraRotStateUp = false;
        }
        cameraP.GetChild(0).SendMessage("CameraReset");
    }


    void Update()
    {
        // Each case picks a pose relative to the target's local position. Level mode sits 50 units
        // out along one horizontal axis and 12 up, turned back toward the target, while overhead
        // mode sits 50 straight above with a 90 degree pitch and the heading's yaw. For example,
        // state 1 eases toward target.x + 50 with yaw -90.
        switch (cameraRotStateRL)
        {
            case 0:
                if (!isCameraRotStateUp)
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 12f, target.localPosition.z - 50f), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler(0f, 0f, 0f), rotateSpeed);
                        
                    }
                else
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 50f, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler(90f, 0f, 0f), rotateSpeed);
                    }
                look.text = "N";
                // Heading index and view index differ: states 0, 1, 2 and 3 send 0, 3, 2 and 1,
                // with the letters N, W, S and E. The letter and the call repeat every frame, not
                // only when the heading changes.
                world.GetComponent<WorldDataManager>().changeViewPoint(0);
                break;
            case 1:
                if (!isCameraRotStateUp)
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x + 50f, target.localPosition.y + 12f, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler(0f, -90f, 0f), rotateSpeed);
                }
                else
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 50f, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler(90f, -90f, 0f), rotateSpeed);
                }
                look.text = "W";
                world.GetComponent<WorldDataManager>().changeViewPoint(3);
                break;
            case 2:
                if (!isCameraRotStateUp)
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 12f, target.localPosition.z + 50f), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler(0f, 180f, 0f), rotateSpeed);
                }
                else
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 50f, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler(90f, 180f, 0f), rotateSpeed);
                }
                look.text = "S";
                world.GetComponent<WorldDataManager>().changeViewPoint(2);
                break;
            case 3:
                if (!isCameraRotStateUp)
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x - 50f, target.localPosition.y + 12f, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler(0f, 90f, 0f), rotateSpeed);
                }
                else
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 50f, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler(90f, 90f, 0f), rotateSpeed);
                }
                look.text = "E";
                world.GetComponent<WorldDataManager>().changeViewPoint(1);
                break;
            default:
                break;
        }

    }
}
