/*
 * Covers step building. Step load adds a loaded design's blocks one at a time, and step made shows
 * one MadeGuide-tagged guide per block for the user to fill. Also covered are New and Quit. Design
 * writes a small test design of red blocks with zero rotation.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class StepTests : SceneTest
{
    static Transform Blocks { get { return GameObject.Find("Blocks").transform; } }

    static GameObject[] Guides { get { return GameObject.FindGameObjectsWithTag("MadeGuide"); } }

    // A design of red 2-unit blocks at the given places, written under `folder`.
    static void Design(string folder, string name, params Vector3[] places)
    {
        StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><BlockInfo>");
        for (int i = 0; i < places.Length; i++)
        {
            // Each block node is Block{i}, holding the prefab name, colour, position and rotation
            // as child elements.
            xml.Append("<Block" + i + "><Name>Cuboid_222(Clone)</Name><Color>0.Red</Color><Position_X>" + places[i].x
                + "</Position_X><Position_Y>" + places[i].y + "</Position_Y><Position_Z>" + places[i].z
                + "</Position_Z><Rotation_X>0</Rotation_X><Rotation_Y>0</Rotation_Y><Rotation_Z>0</Rotation_Z></Block" + i + ">");
        }
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, name), xml.Append("</BlockInfo>").ToString());
    }

    [Fact]
    public void Job14_StepByStepBuilding()
    {
        Run("click StepLoadClick");
        Run("pick house.xml");
        // Step load starts with the first block, and NextStep adds one more.
        Assert.Equal(1, Blocks.childCount);
        Run("click Load.NextStep");
        Assert.Equal(2, Blocks.childCount);

        // NextAllStep adds a block at once, then another between frame 4 and frame 6.
        Run("click NextAllStep");
        Assert.Equal(3, Blocks.childCount);
        Run("frames 4");
        Assert.Equal(3, Blocks.childCount);
        Run("frames 2");
        Assert.Equal(4, Blocks.childCount);
        // Pause stops the automatic steps: no block is added in 30 frames.
        Run("click PauseStep");
        Run("frames 30");
        Assert.Equal(4, Blocks.childCount);

        // BackStep removes the last block after a frame; Center ends at (0,0,2).
        Run("click BackStep");
        Run("frames 1");
        Assert.Equal(3, Blocks.childCount);
        Assert.Equal(new Vector3(0, 0, 2), GameObject.Find("Center").transform.position);
        Assert.Null(Find("Complete"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void StepLoad_LastStepShowsCompletionForThreeSeconds()
    {
        Run("click StepLoadClick");
        Run("cancel");
        Run("click 2.car");
        Run("click car");
        // Car has four blocks; the third NextStep reaches the fourth, shows Complete, removes
        // StepPanel and Center, and shows MoveObject.
        Run("click Load.NextStep");
        Run("click Load.NextStep");
        Assert.Null(Find("Complete"));
        Run("click Load.NextStep");
        Assert.Equal(4, Blocks.childCount);
        Assert.NotNull(Find("Complete"));
        Assert.Null(Find("StepPanel"));
        Assert.Null(Find("Center"));
        Assert.NotNull(Find("MoveObject"));
        // Complete is gone after 180 frames.
        Run("frames 180");
        Assert.Null(Find("Complete"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job15_GuidedBuilding()
    {
        // Two places 6 apart along z.
        Design(Persistent, "pair.xml", Vector3.zero, new Vector3(0, 0, 6));
        AudioSource sound = GameObject.FindWithTag("AudioManager").GetComponent<AudioSource>();
        Run("click StepMadeClick");
        Run("pick pair.xml");
        // Only one guide exists at a time, at the first place, and no sound has played.
        Assert.Equal(Vector3.zero, Guides.Single().transform.position);
        Assert.Equal(0, sound.playCount);

        // The spawned block completes the first guide; after two frames the sound has played once
        // and the guide has moved to the second place.
        Run("click Cuboid_222");
        Run("frames 2");
        Assert.Equal(1, sound.playCount);
        Assert.Equal(new Vector3(0, 0, 6), Guides.Single().transform.position);
        Assert.Empty(Errors);
    }

    // The blocks dropped on the confirm panel are gone before the first guide's physics step: it is not completed by them.
    [Fact]
    public void StepMade_OverBlocksStartsOnTheFirstGuide()
    {
        AudioSource sound = GameObject.FindWithTag("AudioManager").GetComponent<AudioSource>();
        Run("click Cuboid_222");
        Run("click Cuboid_222");
        Run("click StepMadeClick");
        Run("cancel");
        Run("click 2.car");
        Run("click car");
        Run("click SaveNoClick");
        // Two frames give the physics step its chance; the guide still at the origin and no sound
        // show it was not completed.
        Run("frames 2");
        Assert.Equal(Vector3.zero, Guides.Single().transform.position);
        Assert.Equal(0, sound.playCount);
        Assert.Empty(Errors);
    }

    [Fact]
    public void StepMade_LocalDesignsLastGuideShowsCompletion()
    {
        // A one-block design in the persistent myblocks folder, reachable through LOCAL FOLDER.
        Design(Path.Combine(Persistent, "myblocks"), "one.xml", Vector3.zero);
        Run("click StepMadeClick");
        Run("cancel");
        Run("click LOCAL FOLDER");
        Run("click one.xml");
        Assert.Single(Guides);
        Assert.Null(Find("Complete"));

        // Filling the only guide leaves no guides and shows Complete.
        Run("click Cuboid_222");
        Run("frames 2");
        Assert.Empty(Guides);
        Assert.NotNull(Find("Complete"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void Job16_NewAndQuit()
    {
        Run("click Cuboid_222");
        Run("click Cuboid_222");
        // New with blocks present asks first; Yes stores both blocks in Save.SA.xmlDoc and clears
        // the scene.
        Run("click ClickNew");
        Assert.NotNull(Find("NewYesNo"));
        Assert.Equal(2, Blocks.childCount);
        Run("click NewYes");
        Assert.Equal(2, Save.SA.xmlDoc.SelectSingleNode("BlockInfo").ChildNodes.Count);
        Assert.Equal(0, Blocks.childCount);
        Assert.Null(Find("NewYesNo"));

        // No also clears the scene but leaves the stored document at its two earlier blocks.
        Run("click Cuboid_222");
        Run("click ClickNew");
        Run("click NewNo");
        Assert.Equal(0, Blocks.childCount);
        Assert.Equal(2, Save.SA.xmlDoc.SelectSingleNode("BlockInfo").ChildNodes.Count);

        // ClickQuit asks the engine to quit.
        Run("click ClickQuit");
        Assert.True(Engine.quitRequested);
        Assert.Empty(Errors);
    }

    [Fact]
    public void New_WithoutBlocksClearsGuidesWithoutAsking()
    {
        Design(Persistent, "pair.xml", Vector3.zero, new Vector3(0, 0, 6));
        Run("click StepMadeClick");
        Run("pick pair.xml");
        Assert.Single(Guides);
        // With guides but no blocks, New clears the guides without asking.
        Run("click ClickNew");
        Assert.Empty(Guides);
        Assert.Null(Find("NewYesNo"));
        Assert.Empty(Errors);
    }
}
