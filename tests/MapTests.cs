/*
 * Checks the total map and the minimap against items posted to the service and the player's world
 * position. WorldTests.Settle runs before each test, and WorldTests.Post and GoTo set up the items
 * and position. Total-map cells are named Cell{quadrant}_{index}, four quadrants of 25, and the
 * selected cell takes the amber highlight.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : SceneTest
{
    static readonly Color Selected = new Color(1f, 0.8f, 0.2f, 1f);

    public MapTests() { WorldTests.Settle(); }

    static UI_Controller Ui { get { return UI_Controller.instance; } }

    static string Text(string name) { return Find(name).GetComponent<Text>().text; }

    static Color Colour(string cell) { return Find(cell).GetComponent<Image>().color; }

    [Fact]
    public void Job25_Maps()
    {
        // Three items near the player, who is then placed at (45,67).
        WorldTests.Post(WorldTests.Item(65, 200, "mill", "ann@example.com"));
        WorldTests.Post(WorldTests.Item(70, 210, "barn", "ann@example.com"));
        WorldTests.Post(WorldTests.Item(80, 200, "shed", "ann@example.com"));
        WorldTests.GoTo(45, 67);
        // Ctrl+N opens the total map, and a second Ctrl+N closes the whole map UI.
        Run("key LeftControl N");
        Assert.NotNull(Find("TotalMap"));
        Run("key LeftControl N");
        Assert.Null(Find("MapUI"));
        Run("click MapAct");
        Assert.NotNull(Find("TotalMap"));
        Assert.Null(Find("MiniMap"));
        // From (45,67) cell 17 of quadrant 0 is selected and the first start label reads (99,0).
        Assert.Equal(Selected, Colour("Cell0_17"));
        Assert.Equal("(99,0)", Text("StartCoordinate1"));

        // Panning up changes the second start label to (0,298) and clears the selection, so a cell
        // is picked before entering the minimap.
        Run("click OnUp");
        Assert.Equal("(0,298)", Text("StartCoordinate2"));
        Assert.Equal(Color.white, Colour("Cell0_17"));
        Run("click Cell0_3");
        Assert.Equal(Selected, Colour("Cell0_3"));
        Run("click EnterMinimap");
        Assert.Null(Find("TotalMap"));
        // Cell0_3 of this view gives a minimap square of 20 units a side, from (60,199) to
        // (79,218).
        Assert.Equal("(60, 199) ~ (79, 218)", Text("MiniMapDetail"));
        Color[] pixels = null;
        // The minimap texture appears later, so the test waits until it exists and captures its
        // pixels.
        Assert.True(WaitFor(() => (pixels = ((Texture2D)Find("MiniMapImage").GetComponent<RawImage>().texture)?.GetPixels()) != null));
        // Black pixels mark items, in rows of 20: (65,200) is 5 and 1 from (60,199), giving
        // 1*20+5; (70,210) gives 11*20+10; (80,200) falls outside the square.
        Assert.Equal(new[] { 1 * 20 + 5, 11 * 20 + 10 }, Enumerable.Range(0, pixels.Length).Where(i => pixels[i] == Color.black));

        // OffMap resets the minimap's index, click start and quadrant to -1, clears its detail
        // text and hides it.
        Run("click OffMap");
        MiniMapUI_Controller mini = Ui.MiniMap.GetComponent<MiniMapUI_Controller>();
        Assert.Equal((-1, -1, -1, -1), (mini.current_index, mini.click_start_position_x, mini.click_start_position_z, mini.click_quadrant));
        Assert.Equal("", Ui.MiniMap.transform.Find("MiniMapDetail").GetComponent<Text>().text);
        Assert.Null(Find("MiniMap"));
        Run("key LeftControl N");
        Assert.Null(Find("MapUI"));
        Assert.Empty(Errors);
    }

    // Each pan draws its own view's items (the test data about the origin), not the previous view's.
    [Fact]
    public void TotalMap_PanDrawsTheNewView()
    {
        Run("click MapAct");
        // From the default position the total map shows 18 black pixels; panning right shows none,
        // and panning back restores all 18.
        Assert.Equal(18, Black());
        Run("click OnRight");
        Assert.Equal(0, Black());
        Run("click OnLeft");
        Assert.Equal(18, Black());
        Assert.Empty(Errors);
    }

    // After a pan the minimap waits for a cell to be clicked.
    [Fact]
    public void TotalMap_EnterMinimapAfterAPanWaitsForACell()
    {
        Run("click MapAct");
        Run("click OnUp");
        Run("click EnterMinimap");
        Assert.NotNull(Find("TotalMap"));
        Assert.Empty(Errors);
    }

    static int Black() { return ((Texture2D)Find("WholeMap").GetComponent<RawImage>().texture).GetPixels().Count(c => c == Color.black); }

    // The centre rounds to a multiple of 199, the quadrant is taken from it (on an axis: the first), the cell index
    // from the distances / 20; EnterMinimap turns the cell into the minimap's start and direction.
    [Theory]
    [InlineData(-45, 67, "Cell1_17", "(99,0)", "(-40, 60) ~ (-59, 79)")]
    [InlineData(-45, -67, "Cell2_17", "(99,0)", "(-40, -60) ~ (-59, -79)")]
    [InlineData(45, -67, "Cell3_17", "(99,0)", "(40, -60) ~ (59, -79)")]
    [InlineData(0, 67, "Cell0_15", "(99,0)", "(0, 60) ~ (19, 79)")]
    [InlineData(150, 30, "Cell1_7", "(298,0)", "(159, 20) ~ (178, 39)")]
    [InlineData(-150, 30, "Cell0_7", "(-100,0)", "(-159, 20) ~ (-178, 39)")]
    [InlineData(250, -260, "Cell3_17", "(298,-199)", "(239, -259) ~ (258, -278)")]
    public void TotalMap_QuadrantAndIndexArithmetic(int x, int z, string cell, string start, string minimap)
    {
        // For (150,30) the centre x rounds to 199, leaving -49 and 30, so quadrant 1; 49/20 = 2
        // and 30/20 = 1 give index 1*5+2 = 7, and the start label shows 199+99 = 298.
        WorldTests.GoTo(x, z);
        Run("click MapAct");
        Assert.Equal(Selected, Colour(cell));
        // Exactly one of the 100 cells is highlighted.
        Assert.Single(Enumerable.Range(0, 4).SelectMany(q => Enumerable.Range(0, 25).Select(i => "Cell" + q + "_" + i)), c => Colour(c) == Selected);
        Assert.Equal(start, Text("StartCoordinate1"));
        Run("click EnterMinimap");
        Assert.Equal(minimap, Text("MiniMapDetail"));
    }

    [Fact]
    public void UI_Controller_DummyDataAndWorldItem()
    {
        // MakeDummyData replaces the minimap data, so the item added first is gone; every dummy
        // item has one owner, and the items cover both negative-z quadrants.
        MapData mine = new MapData("mill", "1", "save", 65, 0, 200);
        Ui.AddMinimapData(mine);
        Ui.MakeDummyData();
        Assert.DoesNotContain(mine, Ui.GetMinimapData());
        Assert.All(Ui.GetMinimapData(), d => Assert.Equal("soltario", d.item_owner));
        Assert.Contains(Ui.GetMinimapData(), d => d.coordinate_x < 0 && d.coordinate_z < 0);
        Assert.Contains(Ui.GetMinimapData(), d => d.coordinate_x > 0 && d.coordinate_z < 0);

        // SetWorldItem stores x and z in IOcontrol.IO and GetWorldItem returns them; once settled,
        // Target sits at 200 times the coordinates (12 to 2400, 34 to 6800).
        Ui.SetWorldItem(12, 0, 34);
        Assert.Equal((12, 34), (IOcontrol.IO.wx, IOcontrol.IO.wz));
        Assert.Equal(new Vector3(12, 0, 34), Ui.GetWorldItem());
        WorldTests.Settle();
        Assert.Equal(new Vector3(2400, 0, 6800), GameObject.Find("Target").transform.localPosition);
        Assert.Empty(Errors);
    }
}
