using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scan's palette and the three colour correction sliders OverlapBlock reads.
/// </summary>
public class GridCellScanner : MonoBehaviour
{
    public Material[] colorMaterials;
    public Slider rSlider, gSlider, bSlider;
}
