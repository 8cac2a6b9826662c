/*
 * Tests moving between world plots, the favourite and last positions and their survival across a
 * restart, plots filled from a web service and a local store folder, and taking a plot's design
 * home. GoTo jumps by typed coordinates, and Settle waits for the service's answer about the new
 * plot; the constructor settles so each test starts after the first answer. Seed writes the stored
 * record and design file and also posts the service item, and Built reports whether a plot's
 * design stands.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : SceneTest
{
    static IOcontrol IO { get { return IOcontrol.IO; } }

    public WorldTests() { Settle(); }

    static string Text(string name) { return Find(name).GetComponent<Text>().text; }

    // A jump by the typed coordinates; waits for the web service's answer around the new plot.
    internal static void GoTo(int x, int z)
    {
        Run("type InputNumber " + x);
        Run("type InputNumber2 " + z);
        Run("click InputStr");
        Settle();
    }

    // An answer that comes after the next jump is dropped in BlockHandler, so each jump waits for its own (two: x and z).
    internal static void Settle()
    {
        // The 61 frames come first; the wait then ends only once element 4 of BlockList names the
        // plot now in view, and the short wait after it lets the remaining answer land.
        Run("frames 61");
        Assert.True(WaitFor(() => WorldDataManager_API.Instance.BlockList != null && WorldDataManager_API.Instance.BlockList[4].X == IO.wx
            && WorldDataManager_API.Instance.BlockList[4].Z == IO.wz));
        Run("wait 0.25");
    }

    // Registers an item with the web service, as SaveDataManager_API posts it.
    internal static void Post(WorldDataManager_API.MetaBlock item)
    {
        // The item goes under data, beside apiKey, in the JSON body.
        string body = JsonSerializer.Serialize(new { data = item, apiKey = "test" });
        using (HttpClient client = new HttpClient())
            client.PostAsync(Host.ServiceUrl + "/api/savedbdata", new StringContent(body, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Both URLs are the name plus .xml and the uid equals the email; secret 1 marks a plot that is
    /// not built, as the secret-plot tests show.
    /// </summary>
    internal static WorldDataManager_API.MetaBlock Item(int x, int z, string name, string email, int secret = 0, string preUrl = "", int px = 0, int pz = 0, string buyUrl = "")
    {
        return new WorldDataManager_API.MetaBlock
        {
            item_name = name, item_url = name + ".xml", email = email, item_uid = email, item_owner = "save",
            item_coordinate = new WorldDataManager_API.MetaBlock.Coordinate { coordinate_x = x, coordinate_z = z },
            item_buy_url = new WorldDataManager_API.MetaBlock.BuyPre { item_url = name + ".xml", pre_url = preUrl, px = px, pz = pz, buy_url = buyUrl },
            item_secret = new WorldDataManager_API.MetaBlock.Secret { secret = secret }
        };
    }

    // A saved design on plot (x, z): the Firebase record and file (the house), and the service's item.
    static void Seed(int x, int z, string name, string email, int secret = 0, string preUrl = "", int px = 0, int pz = 0, string buyUrl = "")
    {
        SeedFirebase(x, z, name, email);
        Post(Item(x, z, name, email, secret, preUrl, px, pz, buyUrl));
    }

    static void SeedFirebase(int x, int z, string name, string email)
    {
        Directory.CreateDirectory(Path.Combine(FirebaseDir, "db", "items"));
        Directory.CreateDirectory(Path.Combine(FirebaseDir, "storage"));
        // Overwrite is on, so seeding a name again replaces its design instead of throwing.
        File.Copy(Path.Combine(Streaming, "myblocks", "house.xml"), Path.Combine(FirebaseDir, "storage", name + ".xml"), true);
        MapData data = new MapData { item_name = name, item_url = name + ".xml", email = email, pay = 4, coordinate_x = x, coordinate_z = z };
        // Records are named by plot, for example WX30WZ40.json; pay is written as 4, and Job22
        // expects presentPay 5 once the design is taken.
        File.WriteAllText(Path.Combine(FirebaseDir, "db", "items", "WX" + x + "WZ" + z + ".json"), JsonUtility.ToJson(data));
    }

    /// <summary>
    /// Only a built plot has the displayed child; the plot object itself can exist without it.
    /// </summary>
    static bool Built(int x, int z) { return GameObject.Find("WX" + x + "WZ" + z + "displayed") != null; }

    [Fact]
    public void Job19_WorldNavigation()
    {
        Run("frames 300");
        // A step needs canMove, and taking one clears it.
        Assert.True(WaitFor(() => IO.canMove));
        Run("key UpArrow");
        Assert.Equal((0, 1), (IO.wx, IO.wz));
        Assert.False(IO.canMove);
        Assert.Null(Find("Panel (도형)"));
        Assert.NotNull(Find("wholeLeftPanel"));
        Run("click ClickRight");
        Assert.Equal("W", Text("Look"));
        // Facing W after ClickRight, forward moves to x -1, and Target lands at 200 units per
        // plot, (-200, 0, 200).
        Run("click FowardA");
        Assert.True(WaitFor(() => IO.wx == -1));
        Settle();
        Assert.Equal(1, IO.wz);
        Assert.Equal(new Vector3(-200, 0, 200), GameObject.Find("Target").transform.localPosition);
        Assert.Equal("-1", Text("WXText"));

        GoTo(5, -3);
        Run("click SetmyPositions2");
        Assert.Equal("5,-3", Text("MyP2Text"));
        // Home goes to (0, 0), and Last returns to the plot left, (5, -3); favourite 2 then brings
        // back the same spot from (8, 9).
        Run("click movehome");
        Assert.Equal((0, 0), (IO.wx, IO.wz));
        Settle();
        Assert.NotNull(Find("Panel (도형)"));
        Run("click Last");
        Assert.Equal((5, -3), (IO.wx, IO.wz));
        Settle();
        GoTo(8, 9);
        Run("click GomyPositions2");
        Settle();
        Assert.Equal((5, -3), (IO.wx, IO.wz));
        Assert.Empty(Errors);
    }

    // A jump to a favourite remembers the spot left, so Last goes back there.
    [Fact]
    public void Navigation_LastAfterAFavourite()
    {
        Run("frames 300");
        GoTo(7, 7);
        Run("click SetmyPositions1");
        GoTo(4, 4);
        Run("click GomyPositions1");
        Settle();
        Run("click Last");
        Assert.Equal((4, 4), (IO.wx, IO.wz));
        Assert.Empty(Errors);
    }

    /// <summary>
    /// Each row gives typed coordinates and the plot expected; 10000 and -25000 become 9999 and
    /// -9999, while x 10001 leaves both at 0.
    /// </summary>
    [Theory]
    [InlineData(10000, 0, 9999, 0)]
    [InlineData(-25000, 10000, -9999, 9999)]
    [InlineData(0, -10000, 0, -9999)]
    [InlineData(10001, 4, 0, 0)]
    public void IOcontrol_ClampsToTheWorldEdge(int x, int z, int wx, int wz)
    {
        GoTo(x, z);
        Run("frames 2");
        Assert.Equal((wx, wz), (IO.wx, IO.wz));
        Assert.Equal(wx.ToString(), Text("WXText"));
    }

    [Fact]
    public void Navigation_FavouritesOneAndThree_SetAllText()
    {
        GoTo(3, 4);
        Run("click SetmyPositions1");
        Run("click SetmyPositions3");
        Run("type MyP1Text x");
        Run("click SetAllText");
        // SetAllText rewrites the typed x from the stored spots, and the unset favourite 2 reads
        // 0,0.
        Assert.Equal(new[] { "3,4", "0,0", "3,4" }, new[] { Text("MyP1Text"), Text("MyP2Text"), Text("MyP3Text") });
        GoTo(-6, 2);
        Run("click GomyPositions3");
        Settle();
        Run("click GomyPositions1");
        Assert.Equal((3, 4), (IO.wx, IO.wz));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job20_PositionMemory()
    {
        MinimapManager.instance.SetEmail("mina@example.com");
        GoTo(7, -2);
        Run("click SetmyPositions1");
        GoTo(-4, 11);
        Run("click SetmyPositions3");
        GoTo(13, 21);
        // Quitting writes GalraNexData.json under data, which must hold the email set above.
        Run("quit");
        string json = File.ReadAllText(Path.Combine(Root, "data", "GalraNexData.json"));
        Assert.Contains("mina@example.com", json);

        // After a reset and a fresh load of scene 1, the email, the last plot and both set
        // favourites come back.
        Engine.Reset();
        Engine.LoadScene(1);
        Run("frames 361");
        Assert.Equal("mina@example.com", MinimapManager.instance.GetEmail());
        Assert.Equal((13, 21), (IO.wx, IO.wz));
        Assert.Equal(new[] { "7,-2", "0,0", "-4,11" }, new[] { Text("MyP1Text"), Text("MyP2Text"), Text("MyP3Text") });
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job21_WorldPlots()
    {
        // castle is public, with a previous plot at (2, 3) and a buy link; vault beside it is
        // secret.
        Seed(30, 40, "castle", "ann@example.com", 0, "old.xml", 2, 3, "https://shop.example/castle");
        Seed(31, 40, "vault", "bob@example.com", 1);
        GoTo(30, 40);
        Assert.True(WaitFor(() => Find("Itemname:castle") != null, 10));
        Assert.Equal("Owner:ann@example.com", Text("OwnerNameText"));
        Transform plot = GameObject.Find("WX30WZ40").transform;
        Assert.Equal("World", plot.parent.parent.name);
        // The plot holds house.xml's five blocks, one at (6000, 2, 8000): 200 units per plot times
        // 30 and 40, raised by 2.
        Assert.Equal(5, plot.Cast<Transform>().Count(t => t.name.StartsWith("Cuboid_222")));
        Assert.Contains(plot.Cast<Transform>(), t => t.position == new Vector3(6000, 2, 8000));
        // datas[1, 1] is the plot in view and datas[1, 2] its neighbour at x + 1.
        Assert.Equal("castle", WorldDataManager.instance.datas[1, 1].item_name);
        Assert.Equal("vault", WorldDataManager.instance.datas[1, 2].item_name);

        Assert.NotNull(GameObject.Find("WX31WZ40"));
        Assert.False(Built(31, 40));
        // The secret plot is not built but gets a marker in otherBlocks at x 6200, which is 31
        // times 200.
        Assert.Contains(GameObject.Find("otherBlocks").transform.Cast<Transform>(), t => t.localPosition == new Vector3(6200, 0.5f, 8000));

        Assert.Equal("https://shop.example/castle", Text("BuyText"));
        Assert.NotNull(Find("BuyBTN"));
        Assert.Equal("2,3", Text("PreItemText"));
        Assert.Equal("old.xml", Text("PreUrlText"));
        // Gopre jumps to the previous plot, removing WX30WZ40 and, once the answer arrives, the
        // buy and previous buttons.
        Run("click Gopre");
        Assert.Equal((2, 3), (IO.wx, IO.wz));
        Assert.Null(GameObject.Find("WX30WZ40"));
        Assert.True(WaitFor(() => Find("BuyBTN") == null && Find("Gopre") == null));
        Assert.Empty(Errors);
    }

    [Fact]
    public void WorldPlots_SecretOrUnlistedPlotsAreNotBuiltOrTaken()
    {
        // vault2 is secret, shed exists only in the local store, and kiosk is a public neighbour;
        // only kiosk gets built.
        Seed(-34, -44, "vault2", "cy@example.com", 1);
        SeedFirebase(-33, -44, "shed", "cy@example.com");
        Seed(-35, -45, "kiosk", "cy@example.com");
        GoTo(-34, -44);
        Assert.True(WaitFor(() => Built(-35, -45), 10));
        Assert.False(Built(-34, -44));
        Assert.NotNull(GameObject.Find("WX-33WZ-44"));
        Assert.False(Built(-33, -44));
        Assert.Equal("Itemname: null", Text("ItemNameText"));
        // Taking the design of an unbuilt plot stays in place and loads no blocks.
        Run("click wholeLoadClick");
        Assert.Equal((-34, -44), (IO.wx, IO.wz));
        Assert.Equal(0, GameObject.Find("Blocks").transform.childCount);
        Assert.Null(Find("BuyBTN"));
        Assert.Null(Find("Gopre"));
        Assert.Empty(Errors);
    }

    // An answer for a plot already left changes nothing: the plot's links stay.
    [Fact]
    public void WorldPlots_LateAnswerForAPlotLeft()
    {
        Post(Item(20, 20, "mill", "ann@example.com", 0, "", 0, 0, "https://shop.example/mill"));
        GoTo(20, 20);
        Run("type InputNumber 5");
        Run("type InputNumber2 5");
        Run("click InputStr");
        // Fifty frames is fewer than Settle's 61, so the answer for (5, 5) can arrive after the
        // jump back to (20, 20).
        Run("frames 50");
        Run("type InputNumber 20");
        Run("type InputNumber2 20");
        Run("click InputStr");
        Run("wait 0.5");
        Assert.NotNull(Find("BuyBTN"));
        Assert.Empty(Errors);
    }

    // A secret plot keeps one marker, however many answers name it.
    [Fact]
    public void WorldPlots_OneMarkerForASecretPlot()
    {
        Post(Item(61, 70, "vault3", "bob@example.com", 1));
        // (61, 70) is a neighbour seen from (60, 70) and the centre seen from (61, 70), so two
        // answers name it.
        GoTo(60, 70);
        GoTo(61, 70);
        Assert.Single(GameObject.Find("otherBlocks").transform.Cast<Transform>());
        Assert.Empty(Errors);
    }

    // Back from home to the plot the design was taken from, once it stands there again.
    static void BackTo(int x, int z)
    {
        Settle();
        Run("click Last");
        Settle();
        Assert.True(WaitFor(() => Built(x, z), 10));
    }

    [Fact]
    public void Job22_TakePlotDesign()
    {
        Seed(50, 60, "boat", "dan@example.com");
        Transform blocks = GameObject.Find("Blocks").transform;
        GoTo(50, 60);
        Assert.True(WaitFor(() => Built(50, 60), 10));
        Run("click wholeLoadClick");
        Assert.Equal((0, 0), (IO.wx, IO.wz));
        // Taking the design goes home to (0, 0) and remembers its plot and file; its five blocks
        // stand relative to the home origin, the top one at (0, 2, 0).
        Assert.Equal((5, "boat.xml", 50, 60), (IO.presentPay, IO.preitem_url, IO.px, IO.pz));
        Assert.Equal(5, blocks.childCount);
        Assert.Equal(new Vector3(0, 2, 0), blocks.GetChild(4).position);

        BackTo(50, 60);
        // Step loading places only the first block and opens the step panel.
        Run("click wholeStepLoadClick");
        Assert.Equal(1, blocks.childCount);
        Assert.NotNull(Find("StepPanel"));

        BackTo(50, 60);
        // Step making places no blocks but adds one guide tagged MadeGuide.
        Run("click wholeStepMadeClick");
        Assert.Equal(0, blocks.childCount);
        Assert.Single(GameObject.FindGameObjectsWithTag("MadeGuide"));
        Assert.Equal((0, 0, 5), (IO.wx, IO.wz, IO.presentPay));
        Assert.Empty(Errors);
    }
}
