/*
 * At Start, caches transforms for later use: the parent, the parent's children 1, 2 and 3 as
 * up-down, right-left and clockwise holders, the first child as shaft holder with its child 1 as
 * shaft, and a GuideLineParent on or below the block.
 */
using UnityEngine;

public class BlockRotate : MonoBehaviour
{
    [HideInInspector]
    public Transform parent;
    [HideInInspector]
    public Transform parent_UD, parent_RL, parent_Clock;
    [HideInInspector]
    public GuideLineParent guideLineParent_script;
    [HideInInspector]
    public Transform shaft;
    [HideInInspector]
    public Transform shaft_parent;

    // Start is called before the first frame update
    void Start()
    {
        parent = transform.parent;
        parent_UD = parent.GetChild(1);
        parent_RL = parent.GetChild(2);
        parent_Clock = parent.GetChild(3);
        shaft = transform.GetChild(0).GetChild(1);
        shaft_parent = transform.GetChild(0);

        guideLineParent_script = GetComponentInChildren<GuideLineParent>();
    }
}
