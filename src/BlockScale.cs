using UnityEngine;

/// <summary>
/// The scale marker: its own transform is put at the plot position it is given.
/// </summary>
public class BlockScale : MonoBehaviour
{
    public static BlockScale BSC;

    public bool isDraw = false;
    public GameObject focusBlock;

    void Awake()
    {
        BSC = this;
    }

    public void draw2(float x, float z)
    {
        transform.position = new Vector3(x, transform.position.y, z);
    }

    public void draw3(float x, float z)
    {
        draw2(x, z);
    }
}
