/*
 * Trigger piece of a placement guide. It tells the MadeGuideParent above it when a block with a
 * matching name and axis-alignment pattern enters, and again when that block leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class MadeGuide : MonoBehaviour
{
    private List<Transform> transforms = new List<Transform>();

    private MadeGuideParent madeGuideParent_script;

    public int chileIndex;

    public string blockName;

    public bool isX90, isY90, isZ90;

    void Start()
    {
        madeGuideParent_script = GetComponentInParent<MadeGuideParent>();

        // The sibling index is used as this piece's slot in MadeGuideParent's lists, which hold
        // one slot per child of that component's object.
        chileIndex = this.transform.GetSiblingIndex();
        // Three ancestors up is the guide root; dropping "(Clone)" lets an instantiated guide
        // match blocks by their base name.
        blockName = transform.parent.parent.parent.gameObject.name.Replace("(Clone)", "");
    }



    void OnTriggerEnter(Collider other)
    {
        // Angles are rounded to whole degrees, so x % 90 lies in (-1, 1) only when it is 0: 89.6
        // rounds to 90 and counts as aligned, while 45.2 does not.
        float x = Mathf.Round(other.transform.localEulerAngles.x);
        float y = Mathf.Round(other.transform.localEulerAngles.y);
        float z = Mathf.Round(other.transform.localEulerAngles.z);

        if (x % 90 > -1 && x % 90 < 1)
        {
            isX90 = true;
        }
        else
        {
            isX90 = false;
        }

        if (y % 90 > -1 && y % 90 < 1)
        {
            isY90 = true;
        }
        else
        {
            isY90 = false;
        }

        if (z % 90 > -1 && z % 90 < 1)
        {
            isZ90 = true;
        }
        else
        {
            isZ90 = false;
        }

        // Only the pattern of aligned axes is compared with the parent, not the angles themselves,
        // and a transform already listed is not reported a second time.
        if (madeGuideParent_script.isX90 == isX90 && madeGuideParent_script.isY90 == isY90 && madeGuideParent_script.isZ90 == isZ90 && !transforms.Contains(other.transform) && other && other.gameObject.name.Contains(blockName))
        {
            transforms.Add(other.transform);
            madeGuideParent_script.TouchOn(chileIndex, other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (transforms.Contains(other.transform))
        {
            transforms.Remove(other.transform);
            madeGuideParent_script.TouchOff(chileIndex);
        }
    }
}
