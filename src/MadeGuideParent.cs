/*
 * Tracks which child trigger pieces of a guide are touched, and by which block. MadeGuide children
 * call TouchOn and TouchOff with their sibling index, which indexes lists that Start fills with
 * one slot per child. When every slot holds the same block, it plays the AudioManager's sound,
 * advances StepMadeGuide and destroys the guide root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Android;

public class MadeGuideParent : MonoBehaviour
{
    private StepMadeGuide stepMadeGuide_script;

    private bool isEnd;

    public List<bool> isTouchs = new List<bool>();

    public List<GameObject> touchBlocks = new List<GameObject>();

    public bool isX90, isY90, isZ90;

    private int count;

    void Start()
    {
        float x, y, z;
        stepMadeGuide_script = GameObject.FindWithTag("GameController").GetComponent<StepMadeGuide>();

        for (int i = 0; i < transform.childCount; i++)
        {
            isTouchs.Add(false);
            touchBlocks.Add(null);
        }

        // The alignment flags come from the guide root two levels up, using the same rounding test
        // that MadeGuide applies to incoming blocks.
        x = Mathf.Round(transform.parent.parent.localEulerAngles.x);
        y = Mathf.Round(transform.parent.parent.localEulerAngles.y);
        z = Mathf.Round(transform.parent.parent.localEulerAngles.z);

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
    }

    public void TouchOn(int chileIndex, GameObject block)
    {
        isTouchs[chileIndex] = true;
        touchBlocks[chileIndex] = block;

        count = 0;
        for (int i = 0; i < isTouchs.Count; i++)
        {
            if (isTouchs[i])
                count++;
        }

        if (count == isTouchs.Count)
        {
            count = 0;
            for (int i = 0; i < touchBlocks.Count; i++)
            {
                // Every slot is compared with slot 0: with four pieces, [A, A, A, A] completes,
                // while [A, A, B, A] counts 3 and keeps waiting.
                if (touchBlocks[0] == touchBlocks[i])
                    count++;
            }

            if (count == touchBlocks.Count && !isEnd)
            {
                GameObject.FindWithTag("AudioManager").GetComponent<AudioSource>().Play();
                stepMadeGuide_script.NextStep();
                Destroy(transform.parent.parent.gameObject);
                // Destroy takes effect at the end of the frame, so isEnd stops a second completion
                // from another TouchOn in the same frame.
                isEnd = true;
            }
        }
    }

    public void TouchOff(int chileIndex)
    {
        isTouchs[chileIndex] = false;
        touchBlocks[chileIndex] = null;
    }
}
