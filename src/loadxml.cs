using UnityEngine;

/// <summary>
/// The SQL-mode loader. Nothing turns SQL mode on, so it only holds the counters IOcontrol resets.
/// </summary>
public class loadxml : MonoBehaviour
{
    public static loadxml instance;
    public int timei;
    public int timej;

    void Awake()
    {
        instance = this;
    }
}
