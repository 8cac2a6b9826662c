using UnityEngine;

/// <summary>
/// SQL mode switch; false unless set.
/// </summary>
public class ToggleSwitch : MonoBehaviour
{
    public static bool isSQL = false;
}
