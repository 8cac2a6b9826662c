/*
 * Each LateUpdate puts local z at -distance: starting from 30, one ClickPlus with zoomSize 5 gives
 * z = -25, and ClickMinus moves it back out.
 */
using UnityEngine;

public class Zoom : MonoBehaviour
{
    public float zoomSize = 5f;

    public float distance = 30.0f;

    private void LateUpdate()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -distance);
    }

    public void ClickPlus()
    {
        distance -= zoomSize;
    }

    public void ClickMinus()
    {
        distance += zoomSize;
    }
}
