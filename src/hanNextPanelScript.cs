using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fires the Detail2 button's click handlers once at start.
/// </summary>
public class hanNextPanelScript : MonoBehaviour
{
    public Button Detail2BTN;


    void Start()
    {
        // Runs whatever is hooked to the button as though it had been clicked.
        Detail2BTN.onClick.Invoke();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
}
