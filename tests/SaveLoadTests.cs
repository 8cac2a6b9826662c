/*
 * Saves designs as XML in the streaming myblocks folder and to the local service, then loads them
 * back through the file browser, the local-folder list and the built-in car design. House.xml is
 * the only design the base class copies in. Load tests compare colours with the palette materials
 * loaded from Resources.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveLoadTests : SceneTest
{
    static Transform Blocks { get { return GameObject.Find("Blocks").transform; } }

    static string Text(string name) { return Find(name).GetComponent<Text>().text; }

    static XmlDocument Xml(string file)
    {
        XmlDocument xml = new XmlDocument();
        xml.Load(file);
        return xml;
    }

    static Color ColourOf(int block) { return Blocks.GetChild(block).GetComponentInChildren<MeshRenderer>().material.color; }

    static Color Palette(string name) { return Resources.Load<Material>("Materials/" + name).color; }

    [Fact]
    public void Job12_SaveDesign()
    {
        // With no blocks, saving shows a message and offers no MovePosion button.
        Run("click SaveClick");
        Assert.Equal("저장할 블록이 없습니다", Text("MessageText"));
        Assert.Null(Find("MovePosion"));

        Run("frames 130"); // the message keeps the save buttons off for 2 s
        Run("click Cuboid_222");
        Run("click SaveClick");
        // SaveClick, MovePosion and InputFilename open the save dialog, and "pick tower" answers
        // it with a file name.
        Run("click MovePosion");
        Run("click InputFilename");
        Assert.True(FileBrowser.IsSaveDialog);
        Run("pick tower");

        // The file holds one block node, Block0, with the original colour name rather than the
        // focus material.
        XmlNode block = Xml(Path.Combine(Streaming, "myblocks", "tower.xml")).SelectSingleNode("BlockInfo");
        Assert.Single(block.ChildNodes);
        Assert.Equal("0.Red", block.SelectSingleNode("Block0/Color").InnerText);
        // The save also registers an item on the service and uploads the file, and the item record
        // stored under WX0WZ0 (the world position) points at tower.xml.
        Assert.True(WaitFor(() => Host.Server.GetItems().Any(i => (string)i["item_name"] == "tower")));
        Assert.True(WaitFor(() => File.Exists(Path.Combine(FirebaseDir, "storage", "tower.xml"))));
        Assert.Contains("\"item_url\":\"tower.xml\"", File.ReadAllText(Path.Combine(FirebaseDir, "db", "items", "WX0WZ0.json")));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Save_CancelledDialogWritesNothing_NameFieldSaves()
    {
        Run("click Cuboid_222");
        Run("click SaveClick");
        Run("click MovePosion");
        Run("click InputFilename");
        // Cancelling the dialog writes no file and creates no Firebase folder.
        Run("cancel");
        Assert.Equal(new[] { "house.xml" }, Directory.GetFiles(Path.Combine(Streaming, "myblocks")).Select(Path.GetFileName));
        Assert.False(Directory.Exists(FirebaseDir));

        // The first NameSaveClick opens the name panel and hides UserDataUI; the second, after a
        // name is typed, writes barn.xml, closes the panel and shows the name.
        Run("click NameSaveClick");
        Assert.NotNull(Find("SaveNamePanel"));
        Assert.Null(Find("UserDataUI"));
        Run("type NameInput barn");
        Run("click NameSaveClick");
        Assert.True(File.Exists(Path.Combine(Streaming, "myblocks", "barn.xml")));
        Assert.Null(Find("SaveNamePanel"));
        Assert.Equal("barn", Text("SavedNameText"));
        Assert.Empty(Errors);
    }

    // A design saved where the culture writes another minus sign is read the same elsewhere.
    [Fact]
    public void Save_UnderAnotherCultureLoadsElsewhere()
    {
        CultureInfo own = CultureInfo.CurrentCulture;
        // The culture is switched only around the save and restored before loading, so the file is
        // read under a different culture from the one that wrote it.
        CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
        Run("click Cuboid_222");
        // A negative x makes the minus sign appear in the saved text.
        Blocks.GetChild(0).position = new Vector3(-2, 0, 4);
        Run("click SaveClick");
        Run("click MovePosion");
        Run("click InputFilename");
        Run("pick tower");
        CultureInfo.CurrentCulture = own;

        Run("frames 130");
        Run("click LoadClick");
        Run("pick tower.xml");
        // The loaded block is the second child, after the block still in the scene.
        Assert.Equal(new Vector3(-2, 0, 4), Blocks.GetChild(1).position);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job13_LoadDesign()
    {
        Run("click LoadClick");
        Assert.False(FileBrowser.IsSaveDialog);
        Run("pick house.xml");
        // house.xml holds five blocks; the fifth lands at (0,2,0), the first is white and the
        // fifth red.
        Assert.Equal(5, Blocks.childCount);
        Assert.Equal(new Vector3(0, 2, 0), Blocks.GetChild(4).position);
        Assert.Equal(Palette("6.White"), ColourOf(0));
        Assert.Equal(Palette("0.Red"), ColourOf(4));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Load_LocalFolderListsAndLoadsItsDesigns()
    {
        Run("click LoadClick");
        Run("cancel");
        // The local-folder list shows the persistent myblocks folder, which is empty at first.
        Run("click LOCAL FOLDER");
        Assert.Equal(0, Find("Content").transform.childCount);
        Assert.Empty(Errors);

        // A design copied into the persistent folder appears in the list, and after the switch
        // 2.car is no longer found.
        File.Copy(Path.Combine(Streaming, "myblocks", "house.xml"), Path.Combine(Persistent, "myblocks", "shed.xml"));
        Run("click LoadClick");
        Run("cancel");
        Run("click LOCAL FOLDER");
        Assert.Null(Find("2.car"));
        Run("click shed.xml");
        Assert.Equal(5, Blocks.childCount);
        Assert.Null(Find("saveListPopup"));
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("SaveYesClick", 5)]
    [InlineData("SaveNoClick", 0)]
    public void Load_OverBlocksConfirmsThenReplacesThem(string answer, int saved)
    {
        Run("click LoadClick");
        Run("pick house.xml");
        Run("click LoadClick");
        Run("cancel");
        // Loading car over five blocks first asks SaveYesNo, and nothing changes until it is
        // answered.
        Run("click 2.car");
        Run("click car");
        Assert.Equal(5, Blocks.childCount);
        Assert.NotNull(Find("SaveYesNo"));

        // Either answer replaces the scene with car's four blocks; Yes stores the five old blocks
        // in Save.SA.xmlDoc, while No leaves none stored (counted as 0).
        Run("click " + answer);
        Assert.Null(Find("SaveYesNo"));
        Assert.Equal(4, Blocks.childCount);
        Assert.Equal(Palette("4.Blue"), ColourOf(3));
        Assert.Equal(saved, Save.SA.xmlDoc == null ? 0 : Save.SA.xmlDoc.SelectSingleNode("BlockInfo").ChildNodes.Count);
        Assert.Empty(Errors);
    }
}
