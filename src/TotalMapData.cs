/*
 * Holds one integer position set by the constructor; index is not set there and starts at 0.
 */
using UnityEngine;
#pragma warning disable CS0660
#pragma warning disable CS0661
public class TotalMapData
{
    public int coordinate_x;
    public int coordinate_y;
    public int coordinate_z;

    public int index;

    public TotalMapData(int wx, int wy, int wz)
    {
        coordinate_x = wx;
        coordinate_y = wy;
        coordinate_z = wz;
    }
}
