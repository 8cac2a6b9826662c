using UnityEngine;

public class BlockShatf : MonoBehaviour
{
    Grid grid_script;
    Drag drag_script;
    // Start is called before the first frame update
    void Start()
    {
        grid_script = GameObject.FindWithTag("GameController").GetComponent<Grid>();
        drag_script = GetComponentInParent<Drag>();
    }

    // Update is called once per frame
    void Update()
    {
        // Child 0 is shown only while the grid is on and this block's Drag has focus. The check
        // runs again every frame.
        if(grid_script.isGridOn && drag_script.isFocus) 
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
