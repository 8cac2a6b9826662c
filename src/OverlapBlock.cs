/*
 * Each frame, this component shifts extractedColor by the scanner's RGB slider offsets. When the
 * result changes, it picks the nearest of the scanner's color materials. A static flag on
 * ColorToggleSwitch decides whether the renderer shows the corrected color or that nearest
 * material.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlapBlock : MonoBehaviour
{
    public GridCellScanner gridCellScanner;
    public Color extractedColor;
    private Color correctedColor;
    private Color lastCorrectedColor;
    public Material closestColor;
    private MeshRenderer meshRenderer;

    void Awake()
    {

        meshRenderer = GetComponent<MeshRenderer>();

        meshRenderer.enabled = true;
    }


    // Update is called once per frame
    void Update()
    {


        correctedColor = CorrectColor(extractedColor);
        // The search runs only on change. On the first frame the previous value is all zeros, so
        // the search runs unless the corrected color is too.
        if (correctedColor != lastCorrectedColor)
        {

            OnChange();
        }

        lastCorrectedColor = correctedColor;


        if (ColorToggleSwitch.showExtractedColor)
        {
            meshRenderer.material.color = correctedColor;
        } else {
            meshRenderer.material = closestColor;
        }
    }
    public void OnChange()
    {
        Material[] materials = gridCellScanner.colorMaterials;

        closestColor = materials[0];
        float minDifference = float.MaxValue;

        for (int i = 0; i < materials.Length; i++)
        {

            Color legoColor = materials[i].color;


            // Sum of absolute RGB differences, ignoring alpha. Strict < keeps the earliest
            // material on ties, and materials[0] needs a non-empty array.
            float difference = Mathf.Abs(correctedColor.r - legoColor.r) +
                               Mathf.Abs(correctedColor.g - legoColor.g) +
                               Mathf.Abs(correctedColor.b - legoColor.b);

            if (difference < minDifference)
            {
                minDifference = difference;
                closestColor = materials[i];
            }
        }

    }

    private Color CorrectColor(Color color)
    {
        // A slider value of 255 adds 5/255, about 0.02, to the channel, and 250 adds nothing.
        float newR = color.r + (gridCellScanner.rSlider.value - 250f) / 255f;
        float newG = color.g + (gridCellScanner.gSlider.value - 250f) / 255f;
        float newB = color.b + (gridCellScanner.bSlider.value - 250f) / 255f;

        // Clamp the values between 0 and 1
        newR = Mathf.Clamp01(newR);
        newG = Mathf.Clamp01(newG);
        newB = Mathf.Clamp01(newB);

        return new Color(newR, newG, newB, color.a);
    }
}
