/*
 * Drives the builder scene through text commands sent to the host, then checks blocks, tags,
 * materials and button colours. Blocks is the container whose children are spawned block roots, in
 * spawn order, and Body(i) is the first child of root i, which carries the tag and the Drag
 * component. Each test starts from the fresh scene the base class loads, so indices count from
 * zero. Each test ends by requiring that no error or exception was logged.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuilderTests : SceneTest
{
    /// <summary>
    /// Highlight colour of a selected axis button; the other button is checked against white.
    /// </summary>
    static readonly Color amber = new Color(1f, 0.8f, 0.2f, 1f);

    static Transform Blocks { get { return Find("Blocks").transform; } }
    /// <summary>
    /// Position checks for a settled block use the root (body.parent), because after a drag the
    /// root holds the snapped place and the body sits at zero local offset.
    /// </summary>
    static Transform Body(int i) { return Blocks.GetChild(i).GetChild(0); }
    /// <summary>
    /// A focused block shows a material whose name is the original name followed by F, so tests use
    /// StartsWith while it is focused and Equal once it is unfocused.
    /// </summary>
    static string Mat(Transform body) { return body.GetComponentInChildren<MeshRenderer>().material.name; }
    static string Original(Transform body) { return body.GetComponent<Drag>().originalMat.name; }
    static Create Creator { get { return Find("GameController").GetComponent<Create>(); } }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares by distance with a tolerance of 0.001 units instead of exact equality, since
        // positions come from float transforms.
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    // Press on the block, move the pointer by (dx, dy) pixels.
    static void Grab(string name, float dx, float dy)
    {
        Run("point " + name);
        Run("press 0");
        // Pointing at the object sets Input.mousePosition, which is read back so the move is
        // relative to the press point and the button stays held.
        Vector3 m = Input.mousePosition;
        // InvariantCulture keeps a dot as the decimal separator, so the command parser reads the
        // numbers under any current culture.
        Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", m.x + dx, m.y + dy));
    }

    static void PointAt(Transform t)
    {
        // Projects the block's centre to screen space so that a following press hits it; the depth
        // component is dropped.
        Vector3 s = Camera.main.WorldToScreenPoint(t.position);
        Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
    }

    // "mouse 960 100" points at the layer-9 floor, "mouse 960 1000" at empty sky.
    static void ClickAt(string place)
    {
        Run(place);
        Run("press 0");
        Run("release 0");
    }

    [Fact]
    public void Job02_CreateBlock()
    {
        Run("click ClickZ");
        Run("click Cuboid_222");
        Assert.Equal(1, Blocks.childCount);
        Transform body = Body(0);
        Assert.Equal("Cuboid_222(Clone)", body.parent.name);
        // With ClickZ selected, the first block lands at (0,4,0) and is focused at once, so it
        // shows the focus variant of red and the rotate buttons appear.
        Near(new Vector3(0, 4, 0), body.position);
        Assert.Equal("0.Red", Original(body));
        Assert.StartsWith("0.RedF", Mat(body));
        Assert.Equal("FocusBlock", body.tag);
        Assert.NotNull(Find("RotateButtons"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Spawn_AxisButtons_MoveSpawnPointAndHighlight()
    {
        Run("click ClickX");
        Assert.Equal(amber, Find("ClickX").GetComponent<Image>().color);
        Assert.Equal(Color.white, Find("ClickY").GetComponent<Image>().color);
        Run("click Cuboid_222");
        Run("click ClickY");
        Assert.Equal(amber, Find("ClickY").GetComponent<Image>().color);
        Assert.Equal(Color.white, Find("ClickX").GetComponent<Image>().color);
        Run("click Cuboid_222");
        // Each axis button moves the spawn point: the block spawned under ClickX sits at (0,2,0)
        // and the one under ClickY at the origin.
        Near(new Vector3(0, 2, 0), Body(0).position);
        Near(new Vector3(0, 0, 0), Body(1).position);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job03_ChooseColour()
    {
        Run("click Cuboid_222");
        // Picking a colour while a block is focused recolours that block and also sets the spawn
        // colour; the check mark moves from red to yellow.
        Run("click Yellow");
        Transform body = Body(0);
        Assert.Equal("2.Yellow", Mat(body));
        Assert.Equal("2.Yellow", Creator.spawnColor.name);
        Assert.NotNull(Find("YellowCheck"));
        Assert.Null(Find("RedCheck"));
        // The block shows plain yellow even while focused, and it keeps yellow after the floor
        // click unfocuses it.
        ClickAt("mouse 960 100");
        Assert.Equal("2.Yellow", Mat(body));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ColorSelect_BeforeAnyBlock_ChangesSpawnColourAndCheck()
    {
        // With no block in the scene the button only changes the spawn colour, and the next block
        // takes pink as its original and starts with the pink focus variant.
        Run("click Pink");
        Assert.Equal("9.Pink", Creator.spawnColor.name);
        Assert.NotNull(Find("PinkCheck"));
        Assert.Null(Find("RedCheck"));
        Run("click Cuboid_222");
        Assert.Equal("9.Pink", Original(Body(0)));
        Assert.StartsWith("9.PinkF", Mat(Body(0)));
        Assert.NotNull(Find("PinkCheck"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job04_FocusAndUnfocus()
    {
        Run("click Cuboid_222");
        Run("click ClickZ");
        Run("click Cuboid_222");
        // The second spawn takes focus, so the first block is left tagged Block with its plain
        // material.
        Transform a = Body(0), b = Body(1);
        Assert.Equal("Block", a.tag);
        Assert.Equal("0.Red", Mat(a));
        // A press and release without moving focuses the block under the pointer and unfocuses the
        // other one.
        PointAt(a);
        Run("press 0");
        Run("release 0");
        Assert.Equal("FocusBlock", a.tag);
        Assert.StartsWith("0.RedF", Mat(a));
        Assert.Equal("Block", b.tag);
        // A click on the floor clears focus from every block and removes the rotate buttons.
        ClickAt("mouse 960 100");
        Assert.Equal("Block", a.tag);
        Assert.Equal("0.Red", Mat(a));
        Assert.Null(Find("RotateButtons"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job05_DragBlock()
    {
        Run("click Cuboid_222");
        Transform body = Body(0);
        // Presses on the spawned root and moves the pointer 30 px right and 30 px up while the
        // button stays down.
        Grab("Cuboid_222(Clone)", 30, 30);
        // During the drag the body follows the pointer past 2.2 on x and y, while its first child
        // already sits on the grid point (2,2,0).
        Assert.True(body.position.x > 2.2f && body.position.y > 2.2f && body.position.z == 0, body.position.ToString());
        Near(new Vector3(2, 2, 0), body.GetChild(0).position);
        // On release the root moves to the snapped point and the body returns to zero local
        // offset.
        Run("release 0");
        Near(new Vector3(2, 2, 0), body.parent.position);
        Near(Vector3.zero, body.localPosition);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Ctrl_KeyOrToggle_GivesHalfSteps(bool toggle)
    {
        Run("click Cuboid_222");
        // Either the on-screen toggle or a held LeftControl switches to half steps.
        if (toggle) Run("click CtrlClick");
        else Input.keysHeld.Add(KeyCode.LeftControl); // held through the release; the key command holds one frame only
        // The finally removes the key even when an assertion fails, since Input.keysHeld is static
        // and would otherwise carry into later tests.
        try
        {
            Grab("Cuboid_222(Clone)", 30, 30);
            Run("release 0");
            // The same 30 px drag that snaps to (2,2,0) without Ctrl snaps to (2.5,2.5,0) with it,
            // and one wheel notch moves 0.5 in z instead of 2.
            Near(new Vector3(2.5f, 2.5f, 0), Body(0).parent.position);
            Run("wheel 0.1");
            Near(new Vector3(2.5f, 2.5f, 0.5f), Body(0).parent.position);
        }
        finally { Input.keysHeld.Remove(KeyCode.LeftControl); }
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job06_MouseWheel()
    {
        Run("click Cuboid_222");
        // With a block focused, one wheel notch moves it 2 along z; the extra frame lets the move
        // apply.
        Run("wheel 0.1");
        Run("frames 1");
        Near(new Vector3(0, 0, 2), Body(0).position);
        // A click on empty sky unfocuses the block; the wheel then zooms the camera to local z -25
        // and leaves the block where it was.
        ClickAt("mouse 960 1000");
        Run("wheel 0.1");
        Run("frames 1");
        Assert.Equal(-25f, Camera.main.transform.localPosition.z, 3);
        Near(new Vector3(0, 0, 2), Body(0).position);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("ClickRight", -2, 0, 0)]
    [InlineData("ClickLeft", 2, 0, 0)]
    [InlineData("ClickUpDown", 0, -2, 0)]
    public void Wheel_MovesAlongTheViewDepth(string view, float x, float y, float z)
    {
        Run("click Cuboid_222");
        // Each view button changes the world axis the wheel moves along: one notch gives -2 on x
        // for ClickRight, +2 on x for ClickLeft and -2 on y for ClickUpDown.
        Run("click " + view);
        Run("wheel 0.1");
        Near(new Vector3(x, y, z), Body(0).parent.position);
    }

    [Fact]
    public void Job07_DeleteBlock()
    {
        Run("click Cuboid_222");
        Run("click ClickZ");
        Run("click Cuboid_222");
        GameObject first = Blocks.GetChild(0).gameObject;
        // A right-button click over empty sky deletes nothing, so both blocks remain.
        Run("mouse 960 1000");
        Run("press 1");
        Run("release 1");
        Assert.Equal(2, Blocks.childCount);
        // A right-button click on the first block destroys its whole root.
        PointAt(first.transform);
        Run("press 1");
        Run("release 1");
        // Unity's overloaded == makes a destroyed object compare equal to null, which is why this
        // uses == instead of Assert.Null.
        Assert.True(first == null);
        Assert.Equal(1, Blocks.childCount);
        // The block left is the second one, spawned under ClickZ at (0,4,0).
        Near(new Vector3(0, 4, 0), Body(0).position);
        Assert.Empty(Errors);
    }
}
