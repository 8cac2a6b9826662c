using System.Collections;
using System.Text;
using UnityEngine;
using TMPro;
using Firebase.Database;
using Firebase.Storage;
using Firebase.Extensions;

/// <summary>
/// Keeps each plot's record in the Firebase database at "items/WX{x}WZ{z}" and its design file in
/// Firebase storage under the file's name. It saves the current design on the current plot and
/// reads the 3x3 plots around the position into plot objects that Load builds.
/// </summary>
public class FirebaseManager : MonoBehaviour
{
    public static FirebaseManager FS;

    // Plot reads of the last UpdateRead that have not finished; movement waits until none is left.
    int pendingReads;
    // Counts UpdateRead calls. Answers that belong to an older call are dropped.
    int readRound;

    void Awake()
    {
        FS = this;
    }

    string PlotPath(int x, int z)
    {
        return "items/WX" + x.ToString() + "WZ" + z.ToString();
    }

    /// <summary>
    /// Uploads Save.SA.xmlDoc as data.fileName, writes the plot's record at the current wx and wz
    /// and hands the record to DataBaseManager.ClickSave for the web service.
    /// </summary>
    public void SaveOneButton(FileManager.FileSaveData data)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(Save.SA.xmlDoc.OuterXml);
        FirebaseStorage.DefaultInstance.GetReference(data.fileName).PutBytesAsync(bytes).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
                Debug.LogError("upload failed: " + data.fileName + " " + task.Exception.GetBaseException().Message);
            else
                Debug.Log("uploaded: " + data.fileName);
        });

        MapData mapData = new MapData(Save.SA.xmlDoc, IOcontrol.IO.presentPay, 0, IOcontrol.IO.preitem_url);
        mapData.item_name = data.fileName.Replace(".xml", "");
        mapData.item_url = data.fileName;
        mapData.item_category = data.category.ToString();
        mapData.email = MinimapManager.instance.GetEmail();
        mapData.user_uid = MinimapManager.instance.GetEmail();
        mapData.item_owner = "save";
        mapData.coordinate_x = IOcontrol.IO.wx;
        mapData.coordinate_z = IOcontrol.IO.wz;

        string path = PlotPath(mapData.coordinate_x, mapData.coordinate_z);
        // The xml field is not serialised; the design travels as the stored file.
        FirebaseDatabase.DefaultInstance.GetReference(path).SetRawJsonValueAsync(JsonUtility.ToJson(mapData)).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
                Debug.LogError("database write failed: " + path + " " + task.Exception.GetBaseException().Message);
            else
                Debug.Log("database written: " + path);
        });

        DataBaseManager.instance.ClickSave(mapData);
    }

    /// <summary>
    /// Reads the records of the 3x3 plots around IOcontrol's wx and wz. Rows run north to south
    /// (wz + 1 to wz - 1) and columns west to east (wx - 1 to wx + 1), as in WorldDataManager.datas.
    /// </summary>
    public void UpdateRead()
    {
        readRound++;
        pendingReads = 9;
        WorldDataManager.instance.datas = new MapData[3, 3];

        int wx = IOcontrol.IO.wx;
        int wz = IOcontrol.IO.wz;
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 3; col++)
            {
                ReadPlot(readRound, row, col, wx - 1 + col, wz + 1 - row);
            }
        }
    }

    /// <summary>
    /// On the main thread: a found record goes into datas, its file is fetched into
    /// persistentDataPath, and only then are the plot objects made, so Load never reads a file that
    /// is still being written. A plot without a record, or a failed read, only counts as finished.
    /// </summary>
    void ReadPlot(int round, int row, int col, int x, int z)
    {
        string path = PlotPath(x, z);
        FirebaseDatabase.DefaultInstance.GetReference(path).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (round != readRound) return;
            if (task.IsFaulted)
            {
                Debug.LogError("database read failed: " + path + " " + task.Exception.GetBaseException().Message);
                ReadDone(round);
                return;
            }
            if (!task.Result.Exists)
            {
                ReadDone(round);
                return;
            }

            MapData data = JsonUtility.FromJson<MapData>(task.Result.GetRawJsonValue());
            WorldDataManager.instance.datas[row, col] = data;

            string localFile = Application.persistentDataPath + "/" + data.item_url;
            FirebaseStorage.DefaultInstance.GetReference(data.item_url).GetFileAsync(localFile).ContinueWithOnMainThread(fileTask =>
            {
                if (round != readRound) return;
                if (fileTask.IsFaulted)
                    Debug.LogError("file download failed: " + data.item_url + " " + fileTask.Exception.GetBaseException().Message);

                MakePlot(x, z, data);
                ReadDone(round);
            });
        });
    }

    /// <summary>
    /// Makes "WX{x}" under the world object and "WX{x}WZ{z}" under it when missing. The plot holds
    /// three texts in this order: url (item_url), itemname, username (email); Load reads the first
    /// child as the design's file name.
    /// </summary>
    void MakePlot(int x, int z, MapData data)
    {
        string plotName = "WX" + x.ToString() + "WZ" + z.ToString();
        if (GameObject.Find(plotName) != null) return;

        GameObject rowObject = GameObject.Find("WX" + x.ToString());
        if (rowObject == null)
        {
            rowObject = new GameObject("WX" + x.ToString());
            rowObject.transform.SetParent(WorldDataManager.instance.transform);
            rowObject.transform.localPosition = Vector3.zero;
        }

        GameObject plot = new GameObject(plotName);
        plot.transform.SetParent(rowObject.transform);
        plot.transform.localPosition = Vector3.zero;

        MakeText(plot, plotName + "url", data.item_url);
        MakeText(plot, plotName + "itemname", data.item_name);
        MakeText(plot, plotName + "username", data.email);
    }

    void MakeText(GameObject plot, string textName, string text)
    {
        GameObject textObject = new GameObject(textName);
        textObject.transform.SetParent(plot.transform);
        textObject.transform.localPosition = Vector3.zero;
        textObject.AddComponent<TextMeshProUGUI>().text = text;
    }

    void ReadDone(int round)
    {
        if (round == readRound) pendingReads--;
    }

    /// <summary>
    /// Stops movement until every read of the last UpdateRead has finished. Arrow presses made
    /// meanwhile stay pending in IOcontrol and act once canMove is true again.
    /// </summary>
    public void UpdateStatus()
    {
        IOcontrol.IO.canMove = false;
        StartCoroutine(WaitForReads());
    }

    IEnumerator WaitForReads()
    {
        while (pendingReads > 0)
        {
            yield return null;
        }
        IOcontrol.IO.canMove = true;
    }
}
