/*
 * Exercises the camera's view buttons, mouse orbiting, grid planes, detail screenshot mode, floor
 * view and drag guides by driving the scene through Run and reading transforms and UI colours
 * back. The constructor stores GameController in a static field that Grid reads. Camera moves
 * animate over frames, so positions and angles go through the Near helpers' 0.01 tolerance instead
 * of exact equality.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewTests : SceneTest
{
    /// <summary>
    /// The colour a toggle button shows while its mode is on; it returns to white when the mode is
    /// off.
    /// </summary>
    static readonly Color amber = new Color(1f, 0.8f, 0.2f, 1f);

    /// <summary>
    /// xUnit creates a fresh instance for each test, so each constructor run points this at the
    /// current scene's controller.
    /// </summary>
    static GameObject gc;
    static Grid Grid { get { return gc.GetComponent<Grid>(); } }

    public ViewTests() { gc = Find("GameController"); }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-2f, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// Euler angles read back in the range 0 to 360, so a turn of -45 is checked as 315; the range
    /// is inclusive.
    /// </summary>
    static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

    static Transform Yaw { get { return Find("CameraYaw").transform; } }

    // Press 0 at the screen centre (empty floor), then move the pointer by the given steps.
    static void Orbit(float dx, float dy, int steps)
    {
        // The centre of the 1920x1080 screen that the screenshot size checks confirm.
        Run("mouse 960 540");
        Run("press 0");
        // Orbit(10, 0, 5) ends 50 pixels right, at 1010, 540, which turns the yaw to 45.
        for (int i = 1; i <= steps; i++) Run("mouse " + (960 + dx * i) + " " + (540 + dy * i));
        Run("release 0");
    }

    [Fact]
    public void Job08_CameraViews()
    {
        // Builds a World/WX1/WX1WZ1/WX1WZ1displayed chain like a built plot's, so the view buttons
        // turn this marker with the rig.
        Transform marker = new GameObject("WX1WZ1displayed").transform;
        marker.SetParent(new GameObject("WX1WZ1").transform);
        marker.parent.SetParent(new GameObject("WX1").transform);
        marker.parent.parent.SetParent(Find("World").transform);
        Transform rig = Find("CameraRig").transform;

        Run("click ClickRight");
        Run("frames 300");
        Assert.Equal("W", Find("Look").GetComponent<Text>().text);
        Near(new Vector3(50, 12, 0), rig.position);
        Near(270, rig.eulerAngles.y);
        Near(270, marker.localEulerAngles.y);

        Run("click ClickLeft");
        Run("click ClickLeft");
        Run("click ClickUpDown");
        Run("frames 300");
        Assert.Equal("E", Find("Look").GetComponent<Text>().text);
        Near(90, marker.localEulerAngles.y);
        Near(new Vector3(0, 50, 0), rig.position);
        Near(new Vector3(0, -1, 0), rig.forward);
        Near(270, Find("UpDownArrow").transform.eulerAngles.z);

        Run("click ClickPlus");
        Near(-25, Camera.main.transform.localPosition.z);
        // From -25, two Minus clicks reach -35, so each click moves the camera 5 units.
        Run("click ClickMinus");
        Run("click ClickMinus");
        Near(-35, Camera.main.transform.localPosition.z);

        Orbit(10, 0, 5);
        Near(45, Yaw.localEulerAngles.y);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Orbit_ClampsYawAndPitch_ViewButtonResets()
    {
        Orbit(-10, 0, 5);
        Near(315, Yaw.localEulerAngles.y);
        Run("click ClickRight");
        Near(Vector3.zero, new Vector3(Yaw.localEulerAngles.y, Yaw.GetChild(0).localEulerAngles.x, 0));
        Orbit(0, -10, 5);
        // Dragging down 50 pixels pitches to 45; after ClickUpDown, dragging up stops at 335, that
        // is -25.
        Near(45, Yaw.GetChild(0).localEulerAngles.x);
        Run("click ClickUpDown");
        Orbit(0, 10, 5);
        Near(335, Yaw.GetChild(0).localEulerAngles.x);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job09_GridAndDetailModes()
    {
        // Shots go under data/ScreenShot, which must not exist before the first Ctrl+P.
        string shots = Path.Combine(Root, "data", "ScreenShot");
        Run("click GridOnOff");
        Assert.Equal(amber, Find("GridOnOff").GetComponent<Image>().color);
        // Grid on shows xz and xyz; ClickX swaps xz for yz, and ClickZ swaps yz for xy.
        Assert.True(Grid.xz.activeSelf && Grid.xyz.activeSelf && !Grid.yz.activeSelf && !Grid.xy.activeSelf);
        Run("click ClickX");
        Assert.True(Grid.yz.activeSelf && !Grid.xz.activeSelf);
        Run("click ClickZ");
        Assert.True(Grid.xy.activeSelf && !Grid.yz.activeSelf);

        Run("type InputNumber 1");
        Run("click InputStr");
        Run("frames 1");
        // Jumping to plot x 1 puts Target at x 200, and the grid planes follow it there.
        Near(new Vector3(200, 0, 0), Find("Target").transform.position);
        Near(Find("Target").transform.position, Grid.xy.transform.position);
        Near(Find("Target").transform.position, Grid.xz.transform.position);

        Assert.False(Directory.Exists(shots));
        // Ctrl+P enters detail mode: the grid goes off, the camera renders to screen, and one PNG
        // screenshot is written.
        Run("key LeftControl P");
        Assert.False(Grid.isGridOn);
        Assert.False(Grid.xyz.activeSelf);
        Assert.Null(Camera.main.targetTexture);
        Assert.NotNull(Find("DetailCounter"));
        Assert.Equal("complete", Grid.DetailText.text);
        Assert.Equal(amber, Find("GridUp").GetComponent<Image>().color);
        byte[] png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(shots, "*.png")));
        // After the 8-byte PNG signature and the IHDR chunk's 4-byte length and 4-byte type, the
        // big-endian width sits at offset 16 and the height at 20.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        Assert.Equal(1920, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
        Assert.Equal(1080, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));

        Run("key LeftControl P");
        Assert.Equal("Detail", Grid.DetailText.text);
        Assert.Equal(Color.white, Find("GridUp").GetComponent<Image>().color);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job10_FloorView()
    {
        Transform blocks = Find("Blocks").transform, others = Find("NotThisBlocks").transform;
        Transform gridXz = Find("Gridxz").transform;
        Run("click Cuboid_222");
        Run("click ClickX");
        Run("click Cuboid_222");
        // The second block, placed after ClickX, is child 1 and counts as floor 2 in the checks
        // below.
        Transform ground = blocks.GetChild(0), upper = blocks.GetChild(1);

        Run("type FloorInput 2");
        Run("click OnConfirmClicked");
        Near(2, gridXz.position.y);
        Assert.Equal("2", Find("FocusWY").GetComponent<Text>().text);

        // sortDecision hides Blocks and shows the chosen floor's blocks by moving them into
        // NotThisBlocks.
        Run("click sortDecision");
        Run("frames 2");
        Assert.Same(others, upper.parent);
        Assert.Same(blocks, ground.parent);
        Assert.False(blocks.gameObject.activeSelf);
        Assert.Equal(amber, Find("sortDecision").GetComponent<Image>().color);

        // Back steps the floor from 2 to 0, so the two blocks trade parents.
        Run("click OnBckButtonClicked");
        Run("frames 2");
        Assert.Equal("0", Find("FloorInput").GetComponent<InputField>().text);
        Near(0, gridXz.position.y);
        Assert.Same(others, ground.parent);
        Assert.Same(blocks, upper.parent);

        // GridUpDown leaves the floor view, returning every block to Blocks and showing it again.
        Run("click GridUpDown");
        Assert.Null(Find("Detail2Panel"));
        Assert.True(blocks.gameObject.activeSelf);
        Assert.Equal(0, others.childCount);
        Assert.Equal(2, blocks.childCount);
        Assert.Empty(Errors);
    }

    // In the floor view each step shows the new block's floor, and a confirmed floor replaces the shown one.
    [Fact]
    public void FloorView_StepLoadAndConfirmShowOnlyTheirFloor()
    {
        Transform shown = Find("NotThisBlocks").transform;
        Run("frames 1");
        Run("click sortDecision");
        Run("frames 2");
        Run("click StepLoadClick");
        Run("pick house.xml");
        // Step loading house.xml shows only the newest block's floor: one block after the first
        // step and still one after four more, at y 2.
        Assert.Equal(1, shown.childCount);
        for (int i = 0; i < 4; i++) Run("click Load.NextStep");
        Assert.Equal(1, shown.childCount);
        Near(2, shown.GetChild(0).position.y);

        Run("type FloorInput 0");
        Run("click OnConfirmClicked");
        Assert.Equal(4, shown.childCount);
        Assert.Empty(Errors);
    }

    [Fact]
    public void Floor_StepsTwoFromLastGoodValue_OutsideDetailView()
    {
        Transform gridXz = Find("Gridxz").transform;
        Run("type FloorInput 4");
        Run("click OnNextButtonClicked");
        Assert.Equal("6", Find("FloorInput").GetComponent<InputField>().text);
        Near(6, gridXz.position.y);
        Run("type FloorInput x");
        Run("click OnBckButtonClicked");
        // Back from the non-numeric x works from the last good value 6, giving 4, and the grid
        // follows.
        Assert.Equal("4", Find("FloorInput").GetComponent<InputField>().text);
        Near(4, gridXz.position.y);
        Run("click OnConfirmClicked");
        Assert.Null(Find("FocusCoord"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job11_GuidesWhileDragging()
    {
        Run("click GridOnOff");
        Run("click Cuboid_222");
        Transform body = Find("Cuboid_222_Body").transform;
        Transform structure = body.GetChild(0), guides = structure.GetChild(2);
        Transform down = guides.Find("GuideCube(Down)"), up = guides.Find("GuideCube(Up)");
        Run("point Cuboid_222_Body");
        Run("press 0");
        Vector3 m = Input.mousePosition;
        // Moving the pressed pointer 60 pixels up drags the block to y 2 or more within one frame.
        Run("mouse " + m.x + " " + (m.y + 60));
        Run("frames 1");

        Assert.True(structure.position.y >= 2);
        Assert.True(down.GetChild(0).gameObject.activeSelf);
        // The down guide reaches below the floor: its y scale is the block height plus 1.5, and
        // its end sits at y -1.5.
        Near(structure.position.y + 1.5f, down.localScale.y);
        Near(new Vector3(0, -1.5f, 0), down.GetChild(1).position);
        Assert.False(up.GetChild(0).gameObject.activeSelf);
        // The grid-linked child stays on after release and hides only when the grid goes off.
        Assert.True(structure.GetChild(1).GetChild(0).gameObject.activeSelf);

        Run("release 0");
        Run("frames 1");
        Assert.False(down.GetChild(0).gameObject.activeSelf);
        Assert.True(structure.GetChild(1).GetChild(0).gameObject.activeSelf);
        Run("click GridOnOff");
        Assert.False(structure.GetChild(1).GetChild(0).gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void GuideLineRotate_TurnsOnForwardAndRightOnly()
    {
        Run("click Cuboid_222");
        GuideLineParent guides = Find("Guides").GetComponent<GuideLineParent>();
        // A turn about up leaves the guides unrotated, while forward and right turns apply.
        guides.GuideLineRotate(Vector3.up, 90);
        Near(Vector3.zero, guides.transform.eulerAngles);
        guides.GuideLineRotate(Vector3.forward, 90);
        Near(new Vector3(0, 0, 90), guides.transform.eulerAngles);
        guides.GuideLineRotate(Vector3.right, 30);
        Near(30, guides.transform.eulerAngles.x);
        Assert.Empty(Errors);
    }
}
