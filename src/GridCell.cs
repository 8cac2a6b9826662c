using UnityEngine;

/// <summary>
/// One scanned cell: a block entering it takes the cell's colour as its extracted colour.
/// </summary>
public class GridCell : MonoBehaviour
{
    public Color color;

    public void OnOverlap(GameObject block)
    {
        if (block.TryGetComponent(out OverlapBlock overlapBlock))
        {
            overlapBlock.extractedColor = color;
        }
    }
}
