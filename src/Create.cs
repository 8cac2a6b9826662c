/*
 * Spawns a block prefab under blocks_parent at the current spawn point, choosing the prefab by the
 * name of the clicked UI object. It tints the block with the colour ColorSelect set and hands
 * focus to its Drag component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Create : MonoBehaviour
{
    public Transform spawnPoint_X;
    public Transform spawnPoint_Y;
    public Transform spawnPoint_Z;
    public Transform blocks_parent;
    [HideInInspector]
    public Transform spawnPoint;
    
    [HideInInspector]
    public Material spawnColor;

    void Start()
    {
        // Y is the starting spawn axis; Grid reads spawnPoint to decide which plane to show.
        spawnPoint = spawnPoint_Y;
    }
   

    public void Create_NormalBlock()
    {
        GameObject block = Instantiate(Resources.Load("Block/" + EventSystem.current.currentSelectedGameObject.name), blocks_parent) as GameObject;
        block.transform.localPosition = new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z);
        block.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material = spawnColor;
        block.GetComponentInChildren<Drag>().FocusO();
       
    }
}
