/*
 * Floor view for the block scene: currentValue is the floor height, stepped by 2, and the Gridxz
 * grid follows it. In detail mode, blocks whose world y equals that height are moved under
 * notthisblocks and blocks is deactivated. Leaving detail mode moves them all back and shows
 * blocks again. Confirm also shows the world position of the FocusBlock object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class detail2 : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null until this object's Start has run.
    /// </summary>
    public static detail2 instance; //싱글톤
    public GameObject blocks;
    public GameObject center;

    public GameObject notthisblocks;

    public int size = 2;

    public InputField floorInput;

    public GameObject Gridxz;

    public Image image_Detail;
    public GameObject gridpanel;
    public GameObject sortBtn;
    public InputField sortBtnTxt;

    public int currentValue;

    public bool isDetailOn;
    public GameObject focusCoord;
    public Text focusWX, focusWY, focusWZ;
    public Button thisFloorBTN;

    void Start()
    {
        instance = this;
        isDetailOn = true;
        isDetailOn = false;
    }

    void update()    
    {

    }

    public void thisFloor()
    {        
        // Runs the listeners registered on thisFloorBTN as if it had been clicked.
        thisFloorBTN.onClick.Invoke();
    }

    public void OnConfirmClicked()
    {
        int newValue;
        // Text that is not an integer leaves currentValue at its previous value.
        if (int.TryParse(floorInput.text, out newValue))
        {
            currentValue = newValue;
        }

        // In detail view, the shown floor's blocks go back under blocks and those on the chosen
        // floor are moved under notthisblocks.
        if(isDetailOn == true)
        {
            // Unlike sort, this runs without a frame wait and leaves the active state of blocks
            // unchanged.
            resume();
            ToThisFloor();
        }

        Gridxz.transform.position = new Vector3(Gridxz.transform.position.x, currentValue, Gridxz.transform.position.z);

        //블럭 정보는 여기서
        if(GameObject.FindWithTag("FocusBlock") != null)
        {
            // Only the first object found with the FocusBlock tag is shown.
            Transform tr = GameObject.FindWithTag("FocusBlock").transform;
            focusCoord.SetActive(true);
            focusWX.text = tr.transform.position.x.ToString();
            focusWY.text = tr.transform.position.y.ToString();
            focusWZ.text = tr.transform.position.z.ToString();
        }
        else
        {
            focusCoord.SetActive(false);
        }

    }

    public void OnNextButtonClicked()
    {
        int newValue;
        if (int.TryParse(floorInput.text, out newValue))
        {
            currentValue = newValue;
        }
        // Floors are 2 units apart, so the text "4" becomes 6. Non-numeric text steps from the
        // previous currentValue and is overwritten with the result.
        currentValue = currentValue + 2;
        floorInput.text = currentValue.ToString();

        if (isDetailOn == true)
        {
           sort();
        }
        else
        {
            Gridxz.transform.position = new Vector3(Gridxz.transform.position.x, currentValue, Gridxz.transform.position.z);
        }
    }
    public void OnBckButtonClicked()
    {
        int newValue;
        if (int.TryParse(floorInput.text, out newValue))
        {
            currentValue = newValue;
        }
        currentValue = currentValue - 2;
        floorInput.text = currentValue.ToString();

        if(isDetailOn == true)
        {
            sort();
        }
        else
        {
            Gridxz.transform.position = new Vector3(Gridxz.transform.position.x, currentValue, Gridxz.transform.position.z);
        }
    }

    /// <summary>
    /// Toggles detail mode; the button tint marks the mode, with (1, 0.8, 0.2) for on and (1, 0.4,
    /// 0.8) for off.
    /// </summary>
    public void sortDecision()
    {
        if(isDetailOn == false)
        {
            sort();
            image_Detail.color = new Vector4(1f, 0.8f, 0.2f, 1f);

            isDetailOn = !isDetailOn;
        }
        else if(isDetailOn == true)
        {
            // Children are copied to an array first because SetParent removes them from
            // notthisblocks, which would shift the indices of a live loop.
            Transform[] childs = new Transform[notthisblocks.transform.childCount];

            for (int i = 0; i < childs.Length; i++)
            {
                childs[i] = notthisblocks.transform.GetChild(i);
            }

            foreach (var child in childs)
            {
                child.SetParent(blocks.transform);
            }

            image_Detail.color = new Vector4(1f, 0.4f, 0.8f, 1f);
            blocks.SetActive(true);

            isDetailOn = !isDetailOn;
        }


    }

    public void resume()
    {
        Transform[] childs = new Transform[notthisblocks.transform.childCount];

        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = notthisblocks.transform.GetChild(i);
        }

        foreach (var child in childs)
        {
            child.SetParent(blocks.transform);
        }
    
    }

    public void ToThisFloor()
    {
        Transform[] childs = new Transform[blocks.transform.childCount];

        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = blocks.transform.GetChild(i);
        }

        foreach (var child in childs)
        {
            // currentValue converts to float: a block at y 6.0 matches floor 6, while one at 5.0
            // or 7.0 does not.
            if (Mathf.Approximately(child.transform.position.y, currentValue))
            {
                child.SetParent(notthisblocks.transform);
            }
        }
    }

    public void sort()
    {
        StartCoroutine(sortCoru());
    }

    /// <summary>
    /// All blocks are returned to blocks before the split, so only the new floor's blocks end up
    /// under notthisblocks; the split runs one frame after the return.
    /// </summary>
    IEnumerator sortCoru()
    {
        int newValue;
        if (int.TryParse(floorInput.text, out newValue))
        {
            currentValue = newValue;
        }

        Transform[] childs = new Transform[notthisblocks.transform.childCount];

        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = notthisblocks.transform.GetChild(i);
        }

        foreach (var child in childs)
        {
            child.SetParent(blocks.transform);
        }

        yield return null;

        Transform[] blocksChildren = new Transform[blocks.transform.childCount];

        for (int i = 0; i < blocksChildren.Length; i++)
        {
            blocksChildren[i] = blocks.transform.GetChild(i);
        }

        foreach (var child in blocksChildren)
        {
            if (Mathf.Approximately(child.transform.position.y, currentValue))
            {
                child.SetParent(notthisblocks.transform);
            }
        }

        //격자 이동
        Gridxz.transform.position = new Vector3(Gridxz.transform.position.x, currentValue, Gridxz.transform.position.z);

        // Deactivating blocks hides every block not on the current floor; sortDecision reactivates
        // it.
        blocks.SetActive(false);
    }
}
