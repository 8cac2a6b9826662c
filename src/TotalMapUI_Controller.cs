using UnityEngine;

/// <summary>
/// On the TotalMap object beside TotalMapUI_Controller_ex: the selection UI_Controller.OffMap resets.
/// </summary>
public class TotalMapUI_Controller : MonoBehaviour
{
    [HideInInspector]
    public int current_quadrant = -1;   // 현재 사분면 위치 정보
    [HideInInspector]
    public int current_index = -1;      // 현재 인덱스 위치 정보
}
