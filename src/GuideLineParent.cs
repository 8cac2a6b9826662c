/*
 * Turns the guide-line rig by adding an angle to one Euler component, chosen by the given
 * direction.
 */
using UnityEngine;

public class GuideLineParent : MonoBehaviour
{
    public Transform model; // 무조건 GuideLineParent가 model을 잡고 있어야 함.

    public void GuideLineRotate(Vector3 rotDirect, float rotFloat)
    {
        // Forward changes z, right changes x, and up or any other direction leaves the rotation as
        // it is.
        if (rotDirect == Vector3.forward)
        {
            transform.eulerAngles += new Vector3(0, 0, rotFloat);
        }
        else if (rotDirect == Vector3.up)
        {
        }
        else if (rotDirect == Vector3.right)
        {
            transform.eulerAngles += new Vector3(rotFloat, 0, 0);
        }
    }
}
