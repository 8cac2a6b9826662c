/*
 * Stretches one of six guide cubes from a dragged object toward the nearest surface on layer 9
 * along one local axis, and places a plane marker where the ray hits. Start reads the axis from
 * the object's name and finds the parent Drag and the Grid on the GameController-tagged object.
 * Each frame, Update shows the guide only while both their isClickinig and isGridOn flags are
 * true. Child 0 is the visible line and child 1 is the hit plane, and both are hidden when the ray
 * misses or the guide is off.
 */
using UnityEngine;

public class GuideLine : MonoBehaviour
{
    private Drag drag_script;
    private Grid grid_script;
    private int guideState; // 0:Up, 1:Down, 2:Right, 3:Left, 4:Front, 5:Back
    /// <summary>
    /// Reused every frame as the raycast's out target, and read only in the frame it was written.
    /// </summary>
    private RaycastHit hit;
    private Transform plane;

    // Start is called before the first frame update
    private void Start()
    {
        drag_script = transform.GetComponentInParent<Drag>();
        grid_script = GameObject.FindWithTag("GameController").GetComponent<Grid>();
        // Fixes the child order: index 1 must be the plane, and Update toggles index 0 as the line
        // itself.
        plane = transform.GetChild(1);

        // Names must match exactly. An unmatched name leaves guideState at its default of 0, so
        // the cube acts as the Up guide.
        switch (gameObject.name)
        {
            case "GuideCube(Up)":
                guideState = 0;
                break;
            case "GuideCube(Down)":
                guideState = 1;
                break;
            case "GuideCube(Right)":
                guideState = 2;
                break;
            case "GuideCube(Left)":
                guideState = 3;
                break;
            case "GuideCube(Front)":
                guideState = 4;
                break;
            case "GuideCube(Back)":
                guideState = 5;
                break;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // click 일 때만 가이드 라인 활성화
        if (drag_script.isClickinig && grid_script.isGridOn)
        {
            switch (guideState)
            {
                case 0:
                    // The mask 1 << 9 limits hits to layer 9, and float.MaxValue sets no distance
                    // limit. Setting the scale along the ray's axis to hit.distance makes the cube
                    // reach the hit point.
                    if (Physics.Raycast(transform.position, transform.up, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        // The scale is set before the plane is placed because scaling this
                        // transform moves its children. Setting plane.position afterwards keeps
                        // the plane exactly on hit.point.
                        transform.localScale = new Vector3(transform.localScale.x, hit.distance, transform.localScale.z);

                        if (grid_script.isGridOn)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // A miss hides both children but keeps the last scale, which the next hit
                        // overwrites.
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 1:
                    if (Physics.Raycast(transform.position, -transform.up, out hit, float.MaxValue, 1 << 9))
                    {
                        // Draws a blue debug line for one frame, and only the Down case draws one.
                        Debug.DrawRay(transform.position, -transform.up * hit.distance, Color.blue);
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(transform.localScale.x, hit.distance, transform.localScale.z);

                        if (grid_script.isGridOn)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 2:
                    // Right and Left measure along local x, so the x scale takes the distance and
                    // y and z keep their values.
                    if (Physics.Raycast(transform.position, transform.right, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(hit.distance, transform.localScale.y, transform.localScale.z);
                        if (grid_script.isGridOn)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 3:
                    if (Physics.Raycast(transform.position, -transform.right, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(hit.distance, transform.localScale.y, transform.localScale.z);
                        if (grid_script.isGridOn)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 4:
                    // Front and Back measure along local z through transform.forward, so the z
                    // scale takes the distance.
                    if (Physics.Raycast(transform.position, transform.forward, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, hit.distance);
                        if (grid_script.isGridOn)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 5:
                    if (Physics.Raycast(transform.position, -transform.forward, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, hit.distance);
                        if (grid_script.isGridOn)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
            }
        }
        else
        {
            // Hidden whenever dragging stops or the grid is off, wherever the ray would hit.
            transform.GetChild(0).gameObject.SetActive(false);
            plane.gameObject.SetActive(false);
        }
    }
}
