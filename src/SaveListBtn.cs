/*
 * Entry in the load list. When blocks already exist under Load's blocks_parent, clicking it opens
 * the yes/no dialog and hands it this button so the label can be loaded later; otherwise it loads
 * the label at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveListBtn : MonoBehaviour
{
    Load load_script;
    StepMadeGuide StepMadeGuide_script;

    [HideInInspector]
    public Text saveBlocktext;

    private void Start()
    {
        load_script = GameObject.FindWithTag("GameController").GetComponent<Load>();
        StepMadeGuide_script = GameObject.FindWithTag("GameController").GetComponent<StepMadeGuide>();

        saveBlocktext = GetComponentInChildren<Text>();
    }

    public void SaveListBtnClick()
    {
        if (load_script.blocks_parent.childCount != 0)
        {
            load_script.yesOrNo.SetActive(true);
            load_script.yesOrNo.GetComponent<SaveYesNo>().saveListBtn_script = this;
            load_script.SaveListDelete();
        }
        else
        {
            load_script.XClick();

            // Step-made mode is checked before step loading, and the plain load runs only when
            // neither flag is set; SaveYesNo keeps the same order.
            if (StepMadeGuide_script.isStepMade)
            {
                StepMadeGuide_script.StepMadeCtrl(saveBlocktext.text);
            }
            else if (load_script.isStep)
            {
                load_script.StepLoadCtrl(saveBlocktext.text);
            }
            else
            {
                load_script.LoadCtrl(saveBlocktext.text);
            }
        }
    }
}
