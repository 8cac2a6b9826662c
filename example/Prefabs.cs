/*
 * Builds the shared colour materials and prefab hierarchies in code and registers each under the
 * path that scripts later pass to Resources.Load. Register first walks the two parallel colour
 * arrays, making a solid material and a half-transparent F copy of each. It then assembles each
 * prefab the same way: Root makes an inactive root, Child and ListButton add the parts, and Asset
 * registers the root and only then activates it. Block loads the red material while it is being
 * built, so the material loop has to run before the prefabs, and Register has to run before any
 * scene loads these paths.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The assets the scripts load with Resources.Load: the 16 colour materials with their focus copies, and the prefabs.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Read together with colorValues: entry i names the material whose colour is colorValues[i],
    /// so both arrays must keep the same length and order. The number prefix is part of the path,
    /// e.g. index 3 registers Materials/3.Green and Materials/3.GreenF.
    /// </summary>
    static readonly string[] colorNames =
    {
        "0.Red", "1.Orange", "2.Yellow", "3.Green", "4.Blue", "5.Purple", "6.White", "7.Black",
        "8.Brown", "9.Pink", "10.LightGreen", "11.Gray", "12.Apricot", "13.Indigo", "14.FluorescentYellow", "15.FluorescentPink"
    };

    static readonly Color[] colorValues =
    {
        new Color(1f, 0f, 0f), new Color(1f, 0.5f, 0f), new Color(1f, 0.92f, 0.016f), new Color(0f, 0.6f, 0f),
        new Color(0f, 0f, 1f), new Color(0.5f, 0f, 0.5f), new Color(1f, 1f, 1f), new Color(0f, 0f, 0f),
        new Color(0.55f, 0.27f, 0.07f), new Color(1f, 0.75f, 0.8f), new Color(0.56f, 0.93f, 0.56f), new Color(0.5f, 0.5f, 0.5f),
        new Color(0.98f, 0.81f, 0.69f), new Color(0.29f, 0f, 0.51f), new Color(0.8f, 1f, 0f), new Color(1f, 0.08f, 0.58f)
    };

    /// <summary>
    /// One guide child per face direction, made in this order under the block's Guides object.
    /// </summary>
    static readonly string[] guideNames = { "Up", "Down", "Right", "Left", "Front", "Back" };

    public static void Register()
    {
        for (int i = 0; i < colorNames.Length; i++)
        {
            Resources.Register("Materials/" + colorNames[i], new Material { name = colorNames[i], color = colorValues[i] });
            // Color is a struct, so focus is a copy and changing its alpha leaves colorValues
            // untouched; the F material is the same hue at half opacity, e.g. 0.Red becomes 0.RedF
            // with alpha 0.5.
            Color focus = colorValues[i];
            focus.a = 0.5f;
            Resources.Register("Materials/" + colorNames[i] + "F", new Material { name = colorNames[i] + "F", color = focus });
        }

        // Both prefabs name their root Cuboid_222, so only the registration path (Block/ versus
        // MadeGuideBlock/) tells them apart.
        Asset("Block/Cuboid_222", Block());
        Asset("MadeGuideBlock/Cuboid_222", MadeGuideBlock());

        // The nameObject prefab is only a root with a TMP_Text, registered beside the block as
        // Block/nameObject.
        GameObject nameObject = Root("nameObject");
        nameObject.AddComponent<TMP_Text>();
        Asset("Block/nameObject", nameObject);

        GameObject saveList = ListButton("SaveListButton");
        SaveListBtn saveListBtn = saveList.AddComponent<SaveListBtn>();
        // The listener is bound to the SaveListBtn just added to this same object, so every copy
        // of the prefab calls its own script.
        saveList.GetComponent<Button>().onClick.AddListener(saveListBtn.SaveListBtnClick);
        Asset("SaveListButton", saveList);

        GameObject folderLoad = ListButton("SaveFolderListButton_Load");
        SaveFolderListBtn folderLoadBtn = folderLoad.AddComponent<SaveFolderListBtn>();
        folderLoad.GetComponent<Button>().onClick.AddListener(folderLoadBtn.SaveFolderListBtnClick_Load);
        Asset("SaveFolderListButton_Load", folderLoad);

        // The Load and Save variants share the SaveFolderListBtn script and differ only in which
        // click method their Button calls.
        GameObject folderSave = ListButton("SaveFolderListButton_Save");
        SaveFolderListBtn folderSaveBtn = folderSave.AddComponent<SaveFolderListBtn>();
        folderSave.GetComponent<Button>().onClick.AddListener(folderSaveBtn.SaveFolderListBtnClick_Save);
        Asset("SaveFolderListButton_Save", folderSave);

        GameObject saveListText = Root("SaveListText");
        saveListText.AddComponent<Text>();
        Asset("SaveListText", saveListText);

        // ImageListBtn gets no script or listener, only the Image, Button and Text child from
        // ListButton.
        Asset("ImageListBtn", ListButton("ImageListBtn"));
    }

    // A prefab is built switched off, so its scripts get no messages, then becomes an asset.
    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static void Asset(string path, GameObject root)
    {
        // Activation happens only here, after registration, so every prefab made with Root stays
        // inactive through all of its AddComponent calls.
        Resources.Register(path, root);
        root.SetActive(true);
    }

    static GameObject Child(Transform parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays false keeps local coordinates; the listed components are added in
        // order, and with no types the child is a bare object, as the three rotation handles are.
        go.transform.SetParent(parent, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    // A list entry: a Button with a Text child (child 0).
    static GameObject ListButton(string name)
    {
        GameObject go = Root(name);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        Child(go.transform, "Text", typeof(Text));
        return go;
    }

    // root -> body (Drag ...) -> structure -> [0] mesh, [1] shaft, [2] guides; root children 1..3 are the rotation handles.
    static GameObject Block()
    {
        GameObject root = Root("Cuboid_222");
        GameObject body = Child(root.transform, "Cuboid_222_Body", typeof(Rigidbody), typeof(BoxCollider), typeof(Drag), typeof(CustomGrid), typeof(BlockRotate));
        body.tag = "Block";
        body.layer = 8;
        // The body collider is 2 units on each side, the same 2-unit block that MadeGuideBlock
        // splits into eight corner parts.
        body.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        Child(root.transform, "Handle_UD");
        Child(root.transform, "Handle_RL");
        Child(root.transform, "Handle_Clock");

        GameObject structure = Child(body.transform, "Structure", typeof(CollisionCtrl));
        GameObject mesh = Child(structure.transform, "Mesh", typeof(MeshRenderer));
        // Every new block starts with the Materials/0.Red material, which the material loop in
        // Register must already have registered.
        mesh.GetComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/0.Red");
        GameObject shaft = Child(structure.transform, "Shaft", typeof(BlockShatf));
        // ShaftLine and each guide's Line and Plane are built inactive, so they stay hidden until
        // something switches them on.
        Child(shaft.transform, "ShaftLine").SetActive(false);
        GameObject guides = Child(structure.transform, "Guides", typeof(GuideLineParent));
        // GuideLineParent is handed the Mesh transform directly, so it does not have to search the
        // hierarchy for it.
        guides.GetComponent<GuideLineParent>().model = mesh.transform;
        foreach (string direction in guideNames)
        {
            // The children come out as GuideCube(Up), GuideCube(Down) and so on, one for each
            // entry of guideNames, in that order.
            GameObject guide = Child(guides.transform, "GuideCube(" + direction + ")", typeof(GuideLine));
            Child(guide.transform, "Line", typeof(LineRenderer)).SetActive(false);
            Child(guide.transform, "Plane", typeof(MeshRenderer)).SetActive(false);
        }
        return root;
    }

    // root (tag MadeGuide) -> body -> MadeGuideParent -> eight trigger parts, one in each corner of the 2-unit block.
    static GameObject MadeGuideBlock()
    {
        GameObject root = Root("Cuboid_222");
        root.tag = "MadeGuide";
        GameObject body = Child(root.transform, "Cuboid_222_Guide");
        GameObject parts = Child(body.transform, "MadeGuideParent", typeof(MadeGuideParent));
        for (int i = 0; i < 8; i++)
        {
            // Each part is a trigger BoxCollider with a MadeGuide script; the default 1-unit
            // collider fills one octant of the 2-unit block.
            GameObject part = Child(parts.transform, "Part" + i, typeof(BoxCollider), typeof(MadeGuide));
            part.layer = 2;
            part.GetComponent<BoxCollider>().isTrigger = true;
            // Bits 0, 1 and 2 of i choose the x, y and z side: i = 5 (binary 101) gives (0.5,
            // -0.5, 0.5), so the eight indices reach each corner exactly once.
            part.transform.localPosition = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
        }
        return root;
    }
}
