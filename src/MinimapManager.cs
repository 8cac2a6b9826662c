using UnityEngine;

/// <summary>
/// Holds the user's email and opens or closes the map UI.
/// </summary>
public class MinimapManager : MonoBehaviour
{
    public static MinimapManager instance;

    [SerializeField] string email;
    public GameObject MapUI;

    void Awake()
    {
        instance = this;
    }

    public string GetEmail()
    {
        return email;
    }

    public void SetEmail(string email)
    {
        this.email = email;
    }

    /// <summary>
    /// A hidden map opens on the total map at UI_Controller's world item; an open one is reset and
    /// hidden. UI_Controller sits on the canvas above MapUI, which stays active.
    /// </summary>
    public void ControlMap()
    {
        UI_Controller ui = MapUI.GetComponentInParent<UI_Controller>(true);
        if (!MapUI.activeSelf)
        {
            MapUI.SetActive(true);
            ui.MoveTotalMap();
            Vector3 worldItem = ui.GetWorldItem();
            ui.TotalMap.GetComponent<TotalMapUI_Controller_ex>().TotalmapSetting((int)worldItem.x, (int)worldItem.z);
        }
        else
        {
            ui.OffMap();
            MapUI.SetActive(false);
        }
    }
}
