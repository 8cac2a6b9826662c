/*
 * Switches the Create component's spawnPoint between its X, Y and Z points from three buttons,
 * coloring the chosen button's image (1, 0.8, 0.2) and the other two white. Start colors Y this
 * way without setting spawnPoint. While an object tagged FocusBlock exists, Update checks the axis
 * and the focus block's side, and every branch sets shadowLight to the same (90, 0, 0) angle.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spawn : MonoBehaviour
{
    public Image image_X;
    public Image image_Y;
    public Image image_Z;

    public Transform shadowLight;

    Create createScript;

    Transform focus;
    void Start()
    {
        createScript = GetComponent<Create>();
        image_Y.color = new Vector4(1, 0.8f, 0.2f, 1);
    }

    void Update()
    {
        // The tag lookup runs twice per frame when a focus block exists; with none, the light
        // keeps its last rotation.
        if(GameObject.FindGameObjectWithTag("FocusBlock"))
        {
            focus = GameObject.FindGameObjectWithTag("FocusBlock").transform;
            if(createScript.spawnPoint == createScript.spawnPoint_X)
            {
                if(0 < focus.position.x)
                {
                    shadowLight.eulerAngles = new Vector3(90, 0, 0);
                }
                else
                {
                    shadowLight.eulerAngles = new Vector3(90, 0, 0);
                }
            }
            else if(createScript.spawnPoint == createScript.spawnPoint_Y)
            {
                shadowLight.eulerAngles = new Vector3(90, 0, 0);
            }
            else
            {
                if(0 < focus.position.z)
                {
                    shadowLight.eulerAngles = new Vector3(90, 0, 0);
                }
                else
                {
                    shadowLight.eulerAngles = new Vector3(90, 0, 0);
                }
            }
        }
    }

    public void ClickX()               
    {
        createScript.spawnPoint = createScript.spawnPoint_X;

        image_X.color = new Vector4(1, 0.8f, 0.2f, 1);
        image_Y.color = Color.white;
        image_Z.color = Color.white;
    }
    public void ClickY()             
    {
        createScript.spawnPoint = createScript.spawnPoint_Y;

        image_Y.color = new Vector4(1, 0.8f, 0.2f, 1);
        image_X.color = Color.white;
        image_Z.color = Color.white;
    }
    public void ClickZ()              
    {
        createScript.spawnPoint = createScript.spawnPoint_Z;

        image_Z.color = new Vector4(1, 0.8f, 0.2f, 1);
        image_X.color = Color.white;
        image_Y.color = Color.white;
    }

}                // Spawn 스크립트
