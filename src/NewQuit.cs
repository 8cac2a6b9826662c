/*
 * Handles the new-scene and quit buttons. ClickNew opens the yesOrNo panel when any block exists
 * under blocks; otherwise it only removes objects tagged MadeGuide. NewYes builds a save snapshot
 * through the Save component on the same object before clearing, and NewNo clears without it. Both
 * then remove every block and guide, hide the panel and reset shared values on IOcontrol.IO.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewQuit : MonoBehaviour
{
    public Transform blocks;
    public GameObject yesOrNo;

    Save save_script;
    void Start()
    {
        save_script = GetComponent<Save>();
    }

    public void ClickNew()
    {
        // With blocks present the user must choose whether to snapshot first; with none, only the
        // guides remain to be removed.
        if(blocks.childCount != 0)
        {
            yesOrNo.SetActive(true);
        }
        else if(GameObject.FindWithTag("MadeGuide"))
        {
            foreach (GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
            {
                Destroy(guide.gameObject);
            }
        }
    }

    public void NewYes()
    {
        save_script.SaveCtrl();

        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and index i reaches every child.
        for (int i = 0; i < blocks.childCount; i++)
        {
            Destroy(blocks.GetChild(i).gameObject);
        }
        if(GameObject.FindWithTag("MadeGuide"))
        {
            foreach (GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
            {
                Destroy(guide.gameObject);
            }
        }
        yesOrNo.SetActive(false);
        clearPreitem();
    }

    public void NewNo()
    {
        for (int i = 0; i < blocks.childCount; i++)
        {
            Destroy(blocks.GetChild(i).gameObject);
        }
        if(GameObject.FindWithTag("MadeGuide"))
        {
            foreach (GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
            {
                Destroy(guide.gameObject);
            }
        }
        yesOrNo.SetActive(false);
        clearPreitem();
    }

    public void clearPreitem()
    {
        // Resets presentPay, px and pz to zero and preitem_url to empty on the shared IOcontrol.IO
        // instance.
        IOcontrol.IO.presentPay = 0;
        IOcontrol.IO.preitem_url = "";
        IOcontrol.IO.px = 0;
        IOcontrol.IO.pz = 0;
    }

    public void ClickQuit()
    {
        Application.Quit();
    }

}
