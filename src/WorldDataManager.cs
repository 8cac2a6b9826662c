using UnityEngine;

/// <summary>
/// On the world object. Holds the records of the 3x3 plots around the position and the plot
/// objects under it: rows "WX{x}", each holding plots "WX{x}WZ{z}".
/// </summary>
public class WorldDataManager : MonoBehaviour
{
    public static WorldDataManager instance;

    // [row, column]: rows run north to south (wz + 1 to wz - 1), columns west to east (wx - 1 to
    // wx + 1), so [1, 1] is the current plot. A plot without a record holds null. FirebaseManager
    // empties it at the start of each UpdateRead.
    public MapData[,] datas = new MapData[3, 3];

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Turns every plot's name marker ("...displayed") to viewPoint * 90 degrees about y, the
    /// camera's heading: 0 north, 1 east, 2 south, 3 west.
    /// </summary>
    public void changeViewPoint(int viewPoint)
    {
        foreach (Transform row in transform)
        {
            foreach (Transform plot in row)
            {
                foreach (Transform child in plot)
                {
                    if (child.name.EndsWith("displayed"))
                    {
                        child.localEulerAngles = new Vector3(0, viewPoint * 90, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the plot objects outside the 3x3 around IOcontrol's new wx and wz: a whole row when
    /// its x is more than one away, else each plot whose z is more than one away.
    /// </summary>
    public void MoveNewCoor()
    {
        int wx = IOcontrol.IO.wx;
        int wz = IOcontrol.IO.wz;

        foreach (Transform row in transform)
        {
            int x;
            if (!row.name.StartsWith("WX") || !int.TryParse(row.name.Substring(2), out x)) continue;

            if (Mathf.Abs(x - wx) > 1)
            {
                Destroy(row.gameObject);
                continue;
            }

            foreach (Transform plot in row)
            {
                int z;
                int at = plot.name.IndexOf("WZ");
                if (at < 0 || !int.TryParse(plot.name.Substring(at + 2), out z)) continue;

                if (Mathf.Abs(z - wz) > 1)
                {
                    Destroy(plot.gameObject);
                }
            }
        }
    }
}
