/*
 * A right click casts a mouse ray from the main camera against layer 8 and destroys the hit
 * collider's parent.
 */
using UnityEngine;

public class DestroyBlock : MonoBehaviour
{
    void Update()
    {
        RaycastHit hit;

        if (Input.GetMouseButtonDown(1))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, 1 << 8))
            {
                Destroy(hit.collider.transform.parent.gameObject);
            }
        }
    }
}
