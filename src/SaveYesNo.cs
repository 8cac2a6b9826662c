/*
 * Dialog shown before loading over existing blocks. Yes saves first; both answers then clear the
 * blocks under blocks_parent and every MadeGuide-tagged object. They then load the file named by
 * the SaveListBtn that opened the dialog, call CanBtnClick and hide the dialog. The load mode
 * follows the same priority as SaveListBtn.
 */
using UnityEngine;

public class SaveYesNo : MonoBehaviour
{
    public Transform blocks_parent;

    StepMadeGuide StepMadeGuide_script;
    Save save_script;
    Load load_script;

    public SaveListBtn saveListBtn_script;

    void Start()
    {
        // Save, Load and StepMadeGuide are found on this object or its ancestors, so the dialog
        // has to sit under the object that holds them.
        save_script = GetComponentInParent<Save>();
        load_script = GetComponentInParent<Load>();
        StepMadeGuide_script = GetComponentInParent<StepMadeGuide>();
    }

    public void SaveYesClick()
    {
        // Saving runs before any block is destroyed, so SaveCtrl still sees the current blocks.
        save_script.SaveCtrl();

        // Destroy is deferred to the end of the frame, so the old blocks are still children while
        // the load call below runs.
        for (int i = 0; i < blocks_parent.childCount; i++)
        {
            Destroy(blocks_parent.GetChild(i).gameObject);
        }

        if (GameObject.FindWithTag("MadeGuide"))
        {
            GameObject[] madeGuides =
            GameObject.FindGameObjectsWithTag("MadeGuide");

            foreach (GameObject madeGuide in madeGuides)
            {
                Destroy(madeGuide.gameObject);
            }
        }

        if (StepMadeGuide_script.isStepMade)
        {
            StepMadeGuide_script.StepMadeCtrl(saveListBtn_script.saveBlocktext.text);
        }
        else if (load_script.isStep)
        {
            load_script.StepLoadCtrl(saveListBtn_script.saveBlocktext.text);
        }
        else
        {
            load_script.LoadCtrl(saveListBtn_script.saveBlocktext.text);
        }

        load_script.CanBtnClick();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// No drops the current blocks without saving before loading the selected file.
    /// </summary>
    public void SaveNoClick()
    {
        for (int i = 0; i < blocks_parent.childCount; i++)
        {
            Destroy(blocks_parent.GetChild(i).gameObject);
        }

        if (GameObject.FindWithTag("MadeGuide"))
        {
            GameObject[] madeGuides = GameObject.FindGameObjectsWithTag("MadeGuide");

            foreach (GameObject madeGuide in madeGuides)
            {
                Destroy(madeGuide.gameObject);
            }
        }

        if (StepMadeGuide_script.isStepMade)
        {
            StepMadeGuide_script.StepMadeCtrl(saveListBtn_script.saveBlocktext.text);
        }
        else if (load_script.isStep)
        {
            load_script.StepLoadCtrl(saveListBtn_script.saveBlocktext.text);
        }
        else
        {
            load_script.LoadCtrl(saveListBtn_script.saveBlocktext.text);
        }

        load_script.CanBtnClick();
        gameObject.SetActive(false);
    }
}
