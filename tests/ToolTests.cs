/*
 * Drives the block-building scene with text commands given to Run and checks the results through
 * Find: side-panel menus, block sorting, the deform board picker, saving scanned blocks to XML,
 * storage permissions, small UI widgets and a two-key dictionary. Blocks, Shown, Message and
 * SortText are helpers shared by several tests. Most tests end by asserting that Errors is empty,
 * so any logged error fails them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;
using SimpleFileBrowser;
using Xunit;
using Color = UnityEngine.Color;

public class ToolTests : SceneTest
{
    /// <summary>
    /// Shown joins the found names in this order, so the expected strings depend on it; with none
    /// found it returns the empty string.
    /// </summary>
    static readonly string[] panels = { "FileSide", "LoadSide", "ModelSide", "BlockSide", "SearchSide" };

    // The names of the side panels that are shown.
    static string Shown() { return string.Join(",", panels.Where(p => Find(p) != null)); }

    static string Message { get { return Find("MessageText").GetComponent<Text>().text; } }

    static string SortText { get { return Find("SortText").GetComponent<TMP_Text>().text; } }

    // Blocks made from the palette, each then placed at its position (x, y, z).
    static List<Transform> Blocks(params int[] xyz)
    {
        Transform parent = Find("Blocks").transform;
        List<Transform> made = new List<Transform>();
        // Positions come in triples: Blocks(0, 0, 0, 2, 0, 0) makes two blocks, and a count not
        // divisible by three reads past the array and throws.
        for (int i = 0; i < xyz.Length; i += 3)
        {
            Run("click Cuboid_222");
            // Each palette click is taken to append its block as the last child of Blocks.
            Transform block = parent.GetChild(parent.childCount - 1);
            block.position = new Vector3(xyz[i], xyz[i + 1], xyz[i + 2]);
            made.Add(block);
        }
        return made;
    }

    [Fact]
    public void Job17_SideMenu()
    {
        // Opening a menu replaces the shown one, and clicking the shown menu again closes it.
        Assert.Equal("", Shown());
        Run("click Btn_FileMenu");
        Assert.Equal("FileSide", Shown());
        Run("click Btn_LoadMenu");
        Assert.Equal("LoadSide", Shown());
        Run("click Btn_FileMenu");
        Assert.Equal("FileSide", Shown());
        Run("click Btn_FileMenu");
        Assert.Equal("", Shown());
        Run("click Btn_SearchMenu");
        Assert.Equal("SearchSide", Shown());
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job18_Sort()
    {
        // Three blocks touch at two-unit spacing; the fourth, at x 8, stands apart.
        List<Transform> b = Blocks(0, 0, 0, 2, 0, 0, 2, 0, 2, 8, 0, 0);
        // The first click only shows the Center chooser and the label center; the second click
        // runs the sort.
        Run("click Sort");
        Assert.NotNull(Find("Center"));
        Assert.Equal("center", SortText);

        Run("click Sort");
        Assert.Null(Find("Center"));
        Assert.Equal("Sort", SortText);
        // The apart block ends at (8, 10, 0), raised by 10, while the connected block at (2, 0, 2)
        // stays where it was.
        Assert.Equal(new Vector3(8, 10, 0), b[3].position);
        Assert.Equal(new Vector3(2, 0, 2), b[2].position);
        Assert.Equal("떨어져 있는 블럭이 있어 정렬을 진행할 수 없습니다.", Message);
        // The first block created moves to the last sibling index, and the other three each shift
        // up by one.
        Assert.Equal(new[] { 1, 2, 3, 0 }, b.Select(t => t.GetSiblingIndex()));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Sort_AllConnected_OffHeightBlockLeft_DuplicateDropped()
    {
        // The fourth block repeats the first one's position, and (4, 4, 4) is off the others'
        // height.
        List<Transform> b = Blocks(0, 0, 0, 0, 0, -2, 4, 4, 4, 0, 0, 0);
        Run("click Sort");
        Run("click Sort");
        Assert.Equal("모든 블럭을 성공적으로 정렬하였습니다.", Message);
        Assert.Equal("Sort", SortText);
        Assert.Equal(new Vector3(4, 4, 4), b[2].position);
        // Unity's overloaded == makes a destroyed object equal null, so this shows one duplicate
        // was removed, leaving three children.
        Assert.True(b[0] == null);
        Assert.Equal(3, Find("Blocks").transform.childCount);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Sort_GenerateCoordinates_IsTheRingAtDistanceX()
    {
        // For (2, 2) the ring is eight points listed clockwise from (0, 2), each with a larger
        // coordinate magnitude of 2.
        Assert.Equal(new[] { new Point(0, 2), new Point(2, 2), new Point(2, 0), new Point(2, -2), new Point(0, -2), new Point(-2, -2), new Point(-2, 0), new Point(-2, 2) },
            BlockSort.GenerateCoordinates(2, 2));
        List<Point> ring = BlockSort.GenerateCoordinates(6, 2);
        // A square at distance 6 sampled every 2 units has 4 sides of 6 points, so 24 distinct
        // points.
        Assert.Equal(24, ring.Distinct().Count());
        Assert.All(ring, p => Assert.Equal(6, System.Math.Max(System.Math.Abs(p.X), System.Math.Abs(p.Y))));
        Assert.All(ring, p => Assert.True(p.X % 2 == 0 && p.Y % 2 == 0));
    }

    [Fact]
    public void Job26_DeformBoard()
    {
        string deformDir = Path.Combine(Streaming, "deform");
        Run("type InputNumber 3");
        Run("click InputStr");
        Run("click doDeform");
        Assert.True(Find("GameController").GetComponent<CameraRotate>().isCameraRotStateUp);
        Assert.Equal(0, IOcontrol.IO.wx);
        Assert.NotNull(Find("saveListPopup"));

        Run("click SetList");
        Assert.Equal("blank.png", Find("Content").transform.GetChild(0).GetComponentInChildren<Text>().text);
        Run("click SetSmall");
        // SetSmall opens a load dialog for image types in the deform folder; GetFullPath and
        // TrimEndingDirectorySeparator let the compare ignore a relative path or a trailing
        // separator.
        Assert.True(FileBrowser.IsOpen && !FileBrowser.IsSaveDialog);
        Assert.Equal(new[] { "png", "jpeg", "jpg" }, FileBrowser.Filters);
        Assert.Equal(deformDir, Path.TrimEndingDirectorySeparator(Path.GetFullPath(FileBrowser.Folder)));

        // The 3x2 image is written before picking, so the size check proves the texture came from
        // this file.
        Texture2D image = new Texture2D(3, 2);
        image.SetPixels(Enumerable.Repeat(Color.white, 6).ToArray());
        File.WriteAllBytes(Path.Combine(deformDir, "board.png"), image.EncodeToPNG());
        Run("pick board.png");
        Texture board = Find("bottomSmall").GetComponent<Renderer>().material.mainTexture;
        Assert.Equal((3, 2), (board.width, board.height));
        // The chosen board goes to y -199 and the other to -299; SetVerySmall in the next test
        // reverses them.
        Assert.Equal(-199, Find("bottomSmall").transform.localPosition.y);
        Assert.Equal(-299, Find("bottomVerySmall").transform.localPosition.y);
        Assert.Null(Find("saveListPopup"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Deform_VerySmallBoard_XClickClearsList()
    {
        Run("click doDeform");
        Run("click SetList");
        // XClick both closes the popup and empties the list content under Save.saveListPopup.
        Run("click deform.XClick");
        Assert.Null(Find("saveListPopup"));
        Assert.Equal(0, Find("GameController").GetComponent<Save>().saveListPopup.GetChild(0).GetChild(0).childCount);
        Run("click SetVerySmall");
        Assert.Equal(-199, Find("bottomVerySmall").transform.localPosition.y);
        Assert.Equal(-299, Find("bottomSmall").transform.localPosition.y);
        Run("cancel");
        Assert.Null(Find("bottomVerySmall").GetComponent<Renderer>().material.mainTexture);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job27_ScanToBlocks()
    {
        string file = Path.Combine(Streaming, "scan");
        Run("frames 2");
        Assert.Equal(new[] { "0.Red", "3.Green", "4.Blue" }, Enumerable.Range(0, 3).Select(i => Find("OverlapBlock" + i).GetComponent<MeshRenderer>().material.name));
        Find("RSlider").GetComponent<Slider>().value = 500;
        Run("frames 1");
        Assert.Equal("1.Orange", Find("OverlapBlock1").GetComponent<OverlapBlock>().closestColor.name);

        Run("click SaveCtrl");
        Run("pick " + file);
        // The save appends .xml to the picked path.
        XElement[] saved = XDocument.Load(file + ".xml").Root.Elements().ToArray();
        Assert.Equal(new[] { "Block0", "Block1", "Block2" }, saved.Select(e => e.Name.LocalName));
        // Sorting the strings pairs each x with its colour without depending on element order.
        Assert.Equal(new[] { "0:0.Red", "2:1.Orange", "4:15.FluorescentPink" },
            saved.Select(e => e.Element("Position_X").Value + ":" + e.Element("Color").Value).OrderBy(s => s));
        Assert.All(saved, e => Assert.Equal("Cuboid_222 0 0 0", string.Join(" ", new[] { "Name", "Position_Y", "Position_Z", "Rotation_Y" }.Select(n => e.Element(n).Value))));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job28_AndroidPermissions()
    {
        // Both storage permissions must be requested, and read must report as granted.
        Assert.Contains(Permission.ExternalStorageWrite, Permission.requested);
        Assert.Contains(Permission.ExternalStorageRead, Permission.requested);
        Assert.True(Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead));
    }

    [Fact]
    public void Job29_SmallUiPieces()
    {
        Find("ScoreElement").GetComponent<ScoreElement>().NewScoreElement("kim", 3, 1, 250);
        Assert.Equal(new[] { "kim", "3", "1", "250" }, Find("ScoreElement").GetComponentsInChildren<TMP_Text>().Select(t => t.text));

        Run("click OnButtonClick");
        Assert.Equal("Error: Please make a selection", Find("DropdownText").GetComponent<TMP_Text>().text);
        Find("DropdownWithoutPlaceholder").GetComponent<TMP_Dropdown>().value = 1;
        Find("DropdownWithPlaceholder").GetComponent<TMP_Dropdown>().value = 2;
        Run("click OnButtonClick");
        Assert.Equal("Selected values:\n1 - 2", Find("DropdownText").GetComponent<TMP_Text>().text);

        Run("click OpenMenu");
        Assert.NotNull(Find("TestMenu"));
        Run("click TestCanvas");
        Assert.Null(Find("TestMenu"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job30_TwoKeyDictionary()
    {
        MultiKeyDictionary<string, int, string> d = new MultiKeyDictionary<string, int, string>();
        Assert.False(d.ContainsKey("a", 1));
        Assert.Empty(d);
        // Reading d["a"] yields an inner dictionary that the assignment fills; the earlier
        // ContainsKey added nothing.
        d["a"][1] = "one";
        Assert.Single(d);
        Assert.Equal("one", d["a"][1]);
        Assert.True(d.ContainsKey("a", 1));
        Assert.False(d.ContainsKey("a", 2));
        // Just reading d["b"] adds an empty inner dictionary, so Count, which counts first keys,
        // is 2 with one value stored.
        Assert.Empty(d["b"]);
        Assert.Equal(2, d.Count);
    }
}
