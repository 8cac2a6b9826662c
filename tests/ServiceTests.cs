/*
 * Exercises the local web service held by Host.Server: registering a saved design, modifying items
 * by owner, map queries by square, and a user's daily count. Stored looks up a stored item by its
 * coordinates. Data builds a MapData whose uid and email are the same string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : SceneTest
{
    public ServiceTests() { WorldTests.Settle(); }

    static JsonObject Stored(int x, int z)
    {
        // Find returns null while no item matches, which the WaitFor loops poll on.
        return Host.Server.GetItems().Find(i => (int)i["item_coordinate"]["coordinate_x"] == x && (int)i["item_coordinate"]["coordinate_z"] == z);
    }

    static MapData Data(string name, string uid, int x, int z)
    {
        return new MapData(name, "1", "save", x, 0, z) { user_uid = uid, email = uid, item_url = name + ".xml" };
    }

    [Fact]
    public void Job23_RegisterWithService()
    {
        MinimapManager.instance.SetEmail("kim@example.com");
        Run("frames 130");
        Run("click Cuboid_222");
        // The player's world position becomes the item's coordinates.
        WorldTests.GoTo(70, -80);
        Run("click SaveClick");
        Run("click MovePosion");
        Run("click InputFilename");
        Run("pick kite");
        Assert.True(WaitFor(() => Stored(70, -80) != null));
        JsonObject item = Stored(70, -80);
        // The item's uid and email both come from the email that was set, and the category is 1.
        Assert.Equal(("kite", "kite.xml", "kim@example.com", "kim@example.com", "save", 1),
            ((string)item["item_name"], (string)item["item_url"], (string)item["email"], (string)item["item_uid"], (string)item["item_owner"], (int)item["item_category"]));
        Assert.Equal(0, (int)item["item_secret"]["secret"]);
        Assert.Equal("kite.xml", (string)item["item_buy_url"]["item_url"]);
        // The image is sent as base64 and checked by the PNG signature bytes.
        byte[] png = Convert.FromBase64String((string)item["img_url"]);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.Empty(Errors);
    }

    /// <summary>
    /// At x 71 the uid matches the posted item's owner; at 72 no item exists; a different uid does
    /// not own it.
    /// </summary>
    [Theory]
    [InlineData(71, "kim@example.com", "수정 성공")]
    [InlineData(72, "kim@example.com", "아이템이 존재하지 않습니다")]
    [InlineData(71, "lee@example.com", "본인 소유의 아이템이 아닙니다")]
    public void DataBaseManager_ModifyAnswersByTheServiceCode(int x, string uid, string message)
    {
        WorldTests.Post(WorldTests.Item(71, -81, "raft", "kim@example.com"));
        List<string> logs = new List<string>();
        // A temporary listener records each log message and is removed in the finally, so it does
        // not outlive the test.
        Application.LogCallback collect = (condition, stack, type) => logs.Add(condition);
        Application.logMessageReceived += collect;
        try
        {
            DataBaseManager.instance.Modify(Data("raft2", uid, x, -81));
            Assert.True(WaitFor(() => logs.Contains(message)));
        }
        finally
        {
            Application.logMessageReceived -= collect;
        }
        // Only a successful modify renames the item and sets img_url to base64 PNG, which begins
        // with iVBOR.
        bool updated = message == "수정 성공";
        Assert.Equal(updated ? "raft2" : "raft", (string)Stored(71, -81)["item_name"]);
        Assert.Equal(updated, ((string)Stored(71, -81)["img_url"] ?? "").StartsWith("iVBOR"));
    }

    [Fact]
    public void DataBaseManager_MapQueriesReturnTheItemsOfTheirSquare()
    {
        (int, int)[] plots = { (300, 300), (319, 319), (320, 305), (499, 350), (500, 300), (300, 500) };
        // CheckDB with true registers each plot; the six plots straddle the square edges.
        foreach ((int x, int z) in plots) DataBaseManager.instance.CheckDB(Data("sq" + x + "_" + z, "sq@example.com", x, z), true);
        Assert.True(WaitFor(() => plots.All(p => Stored(p.Item1, p.Item2) != null)));

        string total = null, mini = null;
        DataBaseManager.instance.StartCoroutine(DataBaseManager.instance.getTotalmap(300, 300, r => total = r.downloadHandler.text));
        DataBaseManager.instance.StartCoroutine(DataBaseManager.instance.getMinimap(300, 300, r => mini = r.downloadHandler.text));
        Assert.True(WaitFor(() => total != null && mini != null));
        // A response holds one item per line with ';' between fields and the name third; only the
        // items named sq are kept.
        Func<string, string[]> names = text => text.Split('\n').Where(l => l.Contains(";sq")).Select(l => l.Split(';')[2]).OrderBy(n => n).ToArray();
        // The total map from (300,300) includes 499 and excludes 500 on each axis, while the
        // minimap includes 319 and excludes 320 on x.
        Assert.Equal(new[] { "sq300_300", "sq319_319", "sq320_305", "sq499_350" }, names(total));
        Assert.Equal(new[] { "sq300_300", "sq319_319" }, names(mini));
        Assert.Contains("319;319;sq319_319;save;sq319_319.xml", mini);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job24_TodaysCount()
    {
        // Of three items posted, two belong to the typed user, so the count shown is 2.
        WorldTests.Post(WorldTests.Item(600, 600, "c1", "cnt@example.com"));
        WorldTests.Post(WorldTests.Item(601, 600, "c2", "cnt@example.com"));
        WorldTests.Post(WorldTests.Item(602, 600, "c3", "other@example.com"));
        Run("type EmailInput cnt@example.com");
        Run("click FuncGetCount");
        Assert.True(WaitFor(() => Find("TodayCount").GetComponent<Text>().text == "2"));
        Assert.Equal(2, getCountScript.instance.count);
        Assert.Empty(Errors);
    }
}
