using UnityEngine;

/// <summary>
/// When set, scanned blocks show their corrected colour instead of the nearest palette material;
/// false unless set.
/// </summary>
public class ColorToggleSwitch : MonoBehaviour
{
    public static bool showExtractedColor = false;
}
