/*
 * On Start, asks the user on Android for external storage write and then read permission, each
 * only if it has not already been granted.
 */
using UnityEngine;
using UnityEngine.Android;

public class PermissionManager : MonoBehaviour
{
    private void Start()
    {
        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageWrite);
        }

        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageRead);
        }
    }
}
