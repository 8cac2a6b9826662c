/*
 * Tracks the x and z coordinates typed into two text fields and, on each change, posts a 3x3 grid
 * of positions centred there to the map service. The reply is flattened into nine Items, each
 * holding a cell's block or, for an empty cell, the requested coordinates. BlockHandler accepts a
 * reply only if its centre still matches the typed position. It then sets the pre-item and buy
 * buttons for the centre cell and places a marker on each secret cell. Requests run independently,
 * or one after another through apiQueue when QueueSystem is true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class WorldDataManager_API : MonoBehaviour
{
    /// <summary>
    /// Waiting request coroutines; each finished request's callback starts the next one in arrival
    /// order.
    /// </summary>
    private Queue<IEnumerator> apiQueue = new Queue<IEnumerator>();

    public static WorldDataManager_API Instance;
    public string url = "https://map-service.example";
    public List<Items> BlockList;
    bool QueueSystem = false;

    /// <summary>
    /// Prefab instantiated under otherBlocks as the marker for a secret cell.
    /// </summary>
    public GameObject secretObject;
    public Transform otherBlocks;

    public Text preItemTXT;
    public Text buyTXT;
    public Text preUrlTXT;
    public Text secret;

    public GameObject preItemBTN;
    public GameObject buyBTN;

    #region 블럭 정보 받아오기

    [Header("필수 입력값")]
    public Text xText;
    public Text zText;

    /// <summary>
    /// The cell from the last accepted reply whose coordinates equal Wx and Wz, or null if none
    /// matched.
    /// </summary>
    public Items selBlock;
    /// <summary>
    /// Raised by the Wx and Wz setters; Awake subscribes SendPositions to it.
    /// </summary>
    public event EventHandler PositionChange;
    /// <summary>
    /// These hold the last accepted text and are compared against the fields each frame.
    /// </summary>
    public string wx = "0";
    public string wz = "0";

    /// <summary>
    /// Raises PositionChange only when the text differs and is not empty or a lone minus sign. Such
    /// a field keeps the last coordinate and sends no request.
    /// </summary>
    private String Wx
    {
        get => wx;
        set
        {
            if (wx == value || value == "" || value == "-")
                return;
            wx = value;
            PositionChange?.Invoke(this, EventArgs.Empty);
        }
    }
    private String Wz
    {
        get => wz;
        set
        {
            if (wz == value || value == "" || value == "-")
                return;
            wz = value;
            PositionChange?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Copying the text every frame is cheap because the setters ignore unchanged values, so a
    /// request goes out only when a coordinate actually changes.
    /// </summary>
    private void Update()
    {
        Wx = xText.text;
        Wz = zText.text;
    }

    /// <summary>
    /// The first request is sent here directly, because wx and wz already equal "0" and a field
    /// showing 0 would never trigger the setters. As with every request, both fields must hold text
    /// that int.Parse accepts, or it throws.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        PositionChange += SendPositions;
        SendPositions(null, null);
    }

    IEnumerator runningCoroutine;

    /// <summary>
    /// Coordinates are read from the text fields when this runs, not when the coroutine later sends
    /// them.
    /// </summary>
    private void SendPositions(object sender, EventArgs e)
    {
        if (QueueSystem)
        {
            if (runningCoroutine == null)
            {
                // The wrapped callback clears runningCoroutine and starts the next queued request,
                // so at most one request is in flight.
                runningCoroutine =
                    SendPositionsCoroutine(int.Parse(xText.text), int.Parse(zText.text), 3,
                        callbackBlocks =>
                        {
                            BlockHandler(callbackBlocks);
                            runningCoroutine = null;

                            if (apiQueue.Count > 0)
                            {
                                runningCoroutine = apiQueue.Dequeue();
                                StartCoroutine(runningCoroutine);
                            }
                        });
                StartCoroutine(runningCoroutine);
            }
            else
                apiQueue.Enqueue(
                    SendPositionsCoroutine(int.Parse(xText.text), int.Parse(zText.text), 3,
                        callbackBlocks =>
                        {
                            BlockHandler(callbackBlocks);
                            runningCoroutine = null;

                            if (apiQueue.Count > 0)
                            {
                                runningCoroutine = apiQueue.Dequeue();
                                StartCoroutine(runningCoroutine);
                            }
                        }));
        }
        else
        {
            // Without the queue, every change starts its own request, and replies may arrive out
            // of order; BlockHandler's centre check discards stale ones.
            StartCoroutine(
                SendPositionsCoroutine(int.Parse(xText.text), int.Parse(zText.text), 3, BlockHandler));
        }
    }

    /// <summary>
    /// Replaces BlockList with a response for the position at Wx/Wz and shows the links for its
    /// cell. It then adds markers for every cell whose secret is 1.
    /// </summary>
    private void BlockHandler(List<Items> itemList)
    {
        // The middle of the 3x3 answer is the position it was asked for; an answer for a position
        // already left is dropped.
        if (itemList[4].X != int.Parse(Wx) || itemList[4].Z != int.Parse(Wz))
            return;
        // The whole list is replaced, so cells from the previous position are no longer held.
        BlockList = itemList;
        // Because of the centre check, this always finds the middle cell itself.
        selBlock = BlockList.Find(block => block.X == int.Parse(Wx) && block.Z == int.Parse(Wz));
        // The buttons are hidden, with text "0" and an empty link, when the cell is empty, has no
        // link table, or has an empty link.
        if (selBlock?.Block != null)
        {
            if (selBlock.Block.item_buy_url != null)
            {
                Debug.Log("dev buy=" + selBlock.Block.item_buy_url?.buy_url);
                if (!string.IsNullOrEmpty(selBlock.Block.item_buy_url.pre_url))
                {
                    preItemBTN.SetActive(true);
                    preUrlTXT.text = (selBlock.Block.item_buy_url.pre_url != null) ? selBlock.Block.item_buy_url.pre_url : "";
                    // Shows the previous item's cell as "px,pz", for example "3,-2".
                    preItemTXT.text = selBlock.Block.item_buy_url.px.ToString() + "," + selBlock.Block.item_buy_url.pz.ToString();
                }
                else
                {
                    preItemTXT.text = "0";
                    preUrlTXT.text = "";
                    preItemBTN.SetActive(false);
                }
                if (!string.IsNullOrEmpty(selBlock.Block.item_buy_url.buy_url))
                {
                    buyBTN.SetActive(true);
                    buyTXT.text = (selBlock.Block.item_buy_url.buy_url != null) ? selBlock.Block.item_buy_url.buy_url : "";
                }
                else
                {
                    buyTXT.text = "0";
                    buyBTN.SetActive(false);
                }

            }
            else
            {
                Debug.Log("dev no table=");
                preUrlTXT.text = "";
                preItemTXT.text = "0";
                preItemBTN.SetActive(false);
                buyTXT.text = "0";
                buyBTN.SetActive(false);
            }
        }
        else
        {
            preUrlTXT.text = "";
            preItemTXT.text = "0";
            preItemBTN.SetActive(false);
            buyTXT.text = "0";
            buyBTN.SetActive(false);
        }

        foreach (var item in BlockList)
        {
            if (item.Block != null)
            {
                var map = item.Block;
                // A block without a secret entry counts as secret 0 and gets no marker.
                int secret = map.item_secret?.secret ?? 0;
                Debug.Log($"[WorldDataManagerDev] WX: {item.X} : WZ: {item.Z} : Secret: {secret}");
                // A cell that already has its marker gets no second one.
                if (secret == 1 && !otherBlocks.Cast<Transform>().Any(t => t.localPosition == new Vector3(item.X * 200, 0.5f, item.Z * 200)))
                {
                    var marker = Instantiate(secretObject, otherBlocks);
                    // Cells are 200 units apart: cell (2, -1) gets its marker at (400, 0.5, -200)
                    // in otherBlocks' space.
                    marker.transform.localPosition = new Vector3(item.X * 200, 0.5f, item.Z * 200);
                }
                if (map.item_buy_url != null)
                {
                    Debug.Log($"[WorldDataManagerDev] buy_id: {map.item_buy_url.item_id}\nbuy_url: {map.item_buy_url.buy_url}\nitem_url: {map.item_buy_url.item_url}\npre_id: {map.item_buy_url.pre_id}\npre_url: {map.item_buy_url.pre_url}");
                    Debug.Log($"devpx:{map.item_buy_url.px}\ndevpz:{map.item_buy_url.pz}");
                }
            }
        }
    }

    /// <summary>
    /// Builds a square of rows around (x, z), with centre = floor(range / 2). For x = 5, z = 7 and
    /// range 3, the rows are z = 6, 7, 8, then reversed so the first row is z = 8: (4,8)(5,8)(6,8),
    /// (4,7)(5,7)(6,7), (4,6)(5,6)(6,6). Flattened, index 4 is (5,7), the cell BlockHandler checks.
    /// An even range gives range + 1 cells per side, since centre is rounded down.
    /// </summary>
    private List<List<Position>> CreatePosition(int x,int z,int range)
    {
        var output = new List<List<Position>>();
        var center = Mathf.FloorToInt(range / 2f);
        for (int i = -center; i <= center; i++)
        {
            var horizontal = new List<Position>();
            for (int j = -center; j <= center; j++)
            {
                horizontal.Add(new Position()
                { x = x + j, z = z + i });
            }
            output.Add(horizontal);
        }
        output.Reverse();
        return output;
    }

    private IEnumerator SendPositionsCoroutine(int x, int z, int range, Action<List<Items>> callback)
    {
        // Waits one second before sending, though the coordinates were already fixed when the
        // coroutine was created.
        yield return new WaitForSeconds(1f);

        var callbackBlocks = new List<Items>(); // 콜백 함수로 넘길 데이터
        List<List<Position>> positions = CreatePosition(x, z, range);
        // The body is {"positions": [[{"x":..,"z":..}, ...], ...]}, using the Position property
        // names as keys.
        string jsonData = System.Text.Json.JsonSerializer.Serialize(new { positions }); // JSON 데이터 구조화
        using (UnityWebRequest request = new UnityWebRequest(url + "/api/getdata", "POST"))
        {
            byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                // The reply must have the same rows and columns as the request, with null where a
                // cell has no block.
                var deserializeData = System.Text.Json.JsonSerializer.Deserialize<List<List<MetaBlock>>>(request.downloadHandler.text);
                // Rows are flattened in order, so list positions follow the request grid. A
                // present block takes its own item_coordinate, and a null cell takes the requested
                // position at the same row and column.
                callbackBlocks.AddRange(deserializeData.Select((value, index) => new { value, index })
                    .SelectMany(blocks => blocks.value.Select((value, index) => new { value, index }),
                    (blocks, block) => new
                    {
                        value = block.value != null ? new Items()
                        {
                            X = blocks.value[block.index].item_coordinate.coordinate_x,
                            Z = blocks.value[block.index].item_coordinate.coordinate_z,
                            Block = block.value
                        } : new Items() 
                        {
                            X = positions[blocks.index][block.index].x,
                            Z = positions[blocks.index][block.index].z,
                            Block = null
                        },
                        index = (blocks.index, block.index)
                    })
                    .Select(block => block.value));
                Debug.Log("성공적으로 데이터를 불러왔습니다.");
                // The callback runs only on success; a failed request just logs an error.
                callback.Invoke(callbackBlocks);
            }
            else
                Debug.LogError("전송 실패: " + request.error);
        }
    }

    /// <summary>
    /// Shape of one block in the service's JSON; property names must match the reply's keys, since
    /// deserialization uses the default, case-sensitive options.
    /// </summary>
    public class MetaBlock
    {
        public int data_id { get; set; }
        public int item_category { get; set; }
        public string item_uid { get; set; }
        public string item_owner { get; set; }
        public string email { get; set; }
        public string item_name { get; set; }
        public string item_url { get; set; }
        public int pay{ get; set; }
        public int wx { get; set; }
        public int wy { get; set; }
        public int wz { get; set; }
        public int coordinate { get; set; }
        public string img_url { get; set; }
        public Coordinate item_coordinate { get; set; }
        /// <summary>
        /// May be null; BlockHandler checks for it before reading any link.
        /// </summary>
        [CanBeNull] public BuyPre item_buy_url { get; set; }
        [CanBeNull] public Secret item_secret { get; set; }

        public class Coordinate
        {
            public int coordinate_id { get; set; }
            public int coordinate_x { get; set; }
            public int coordinate_y { get; set; }
            public int coordinate_z { get; set; }
        }

        public class BuyPre
        {
            public int item_id { get; set; }
            public string buy_url { get; set; }
            public string item_url { get; set; }
            public int pre_id { get; set; }
            public string pre_url { get; set; }
            public int px { get; set; }
            public int pz { get; set; }
        }

        public class Secret
        {
            public int id { get; set; }
            public int secret { get; set; }
        }
    }

    /// <summary>
    /// One grid cell of a reply; Block is null when the cell is empty.
    /// </summary>
    public class Items
    {
        public int X { get; set; }
        public int Z { get; set; }
        [CanBeNull] public MetaBlock Block { get; set; }
    }

    /// <summary>
    /// One requested cell; x and z become the keys of the request JSON.
    /// </summary>
    public class Position
    {
        public int x { get; set; }
        public int z { get; set; }
    }
    #endregion
}
