/*
 * Builds scene 1 entirely in code: the 3D world objects, a GameController canvas carrying most
 * builder scripts, the UI panels and buttons, and then every script's fields. Obj, Ui, Btn, Txt,
 * Field, Slide and Rig make the objects, and Set fills private fields by reflection. Materials
 * come from the paths Prefabs registers, and every service URL comes from Host.ServiceUrl, so
 * Host.Setup must run before Build. Panels are filled with their children first and switched off
 * afterwards, and the wiring of fields comes after all objects exist.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene 1, the builder and the world: every script that is not a prefab's, wired as the Inspector would.
/// Objects are made in the order their Start messages must run (Grid before hanNextPanelScript, IOcontrol
/// before DataController). A button of a script's public method is named after the method; where two
/// scripts share a method name the button is named Class.Method (Load.XClick, Save.XClick, deform.XClick,
/// Load.CanBtnClick, StepMadeGuide.CanBtnClick, Load.NextStep, StepMadeGuide.NextStep).
/// </summary>
public static class Scene1
{
    /// <summary>
    /// These names plus their index rebuild the Prefabs material paths, e.g. index 10 loads
    /// Materials/10.LightGreen, so their order and count must match Prefabs' list.
    /// </summary>
    static readonly string[] colorNames =
    {
        "Red", "Orange", "Yellow", "Green", "Blue", "Purple", "White", "Black",
        "Brown", "Pink", "LightGreen", "Gray", "Apricot", "Indigo", "FluorescentYellow", "FluorescentPink"
    };

    /// <summary>
    /// amber colours the Center marker and is the total map's select colour.
    /// </summary>
    static readonly Color amber = new Color(1f, 0.8f, 0.2f, 1f);

    public static void Build()
    {
        string url = Host.ServiceUrl;
        Material[] colors = new Material[colorNames.Length];
        // colors[i] is the solid material for index i; ColorSelect and GridCellScanner get this
        // same array, and the scan's overlap blocks use colors[6].
        for (int i = 0; i < colors.Length; i++) colors[i] = Resources.Load<Material>("Materials/" + i + "." + colorNames[i]);

        // ---- the 3D world: plots, floor, target, camera rigs, light, spawn points, block parents ----
        GameObject world = Obj("World", null);
        world.AddComponent<WorldDataManager>();
        GameObject target = Obj("Target", null);
        // The floor lies 2 below the origin on layer 9, with a collider 100000 wide, and is handed
        // to IOcontrol as its plane.
        GameObject floor = Obj("Floor", null, 0, -2, 0);
        floor.layer = 9;
        floor.AddComponent<BoxCollider>().size = new Vector3(100000, 1, 100000);
        floor.AddComponent<MeshRenderer>().material = new Material { name = "Floor", color = Color.white };

        Camera mainCamera;
        // Rig returns the outer rig, whose child 0 is the yaw object that CameraRotateAlt turns
        // around target; the MainCamera tag lets Camera.main find the camera at the bottom.
        GameObject rig = Rig("CameraRig", "CameraYaw", "CameraPitch", "Main Camera", out mainCamera);
        mainCamera.gameObject.tag = "MainCamera";
        Zoom zoom = mainCamera.gameObject.AddComponent<Zoom>();
        CameraRotateAlt orbit = rig.transform.GetChild(0).gameObject.AddComponent<CameraRotateAlt>();
        orbit.target = target.transform;
        Camera captureCamera;
        // The capture rig repeats the same hierarchy; its Camera goes to CaptureUploadScript and
        // the rig object to Save.
        GameObject captureRig = Rig("CaptureRig", "CaptureYaw", "CapturePitch", "CaptureCamera", out captureCamera);

        GameObject light = Obj("Directional Light", null, 0, 30, 0);
        light.transform.eulerAngles = new Vector3(90, 0, 0);
        // The three spawn points differ only in height (2, 0 and 4) and are assigned to Create
        // below.
        Transform spawnX = Obj("SpawnPoint_X", null, 0, 2, 0).transform;
        Transform spawnY = Obj("SpawnPoint_Y", null, 0, 0, 0).transform;
        Transform spawnZ = Obj("SpawnPoint_Z", null, 0, 4, 0).transform;
        // Blocks is the shared parent of placed blocks: Create, Save, Load, NewQuit, SaveYesNo,
        // BlockSort and detail2 all receive it.
        Transform blocks = Obj("Blocks", null).transform;
        Transform notThisBlocks = Obj("NotThisBlocks", null).transform;
        Transform otherBlocks = Obj("otherBlocks", null).transform;
        GameObject center = Obj("Center", null);
        center.AddComponent<MeshRenderer>().material = new Material { name = "Center", color = amber };
        // Center starts hidden; BlockSort, Load and detail2 each receive it.
        center.SetActive(false);

        // Grid planes: children 0..3 are xy, xz, yz and xyz; Grid fills them with copies of the line asset.
        GameObject gridCanvas = Obj("GridCanvas", null);
        // The planes are added in this order, which fixes their child indices at xy 0, xz 1, yz 2
        // and xyz 3, and each starts inactive.
        foreach (string plane in new[] { "xy", "xz", "yz", "xyz" }) Obj(plane, gridCanvas.transform).SetActive(false);
        GameObject gridXz = Obj("Gridxz", null);
        GameObject line = new GameObject("GridLine");
        line.AddComponent<LineRenderer>();
        // The same GridLine object is registered as Scene1/GridLine and assigned to grid.line, so
        // it is reachable by path and by field.
        Resources.Register("Scene1/GridLine", line);
        GameObject secretMarker = new GameObject("SecretMarker");
        secretMarker.AddComponent<MeshRenderer>().material = new Material { name = "Secret", color = Color.black };
        // SecretMarker is registered as Scene1/SecretMarker and also handed to
        // WorldDataManager_API as secretObject.
        Resources.Register("Scene1/SecretMarker", secretMarker);

        // The deform board and the scale marker.
        GameObject board = Obj("DeformBoard", null, 0, 0, 0);
        // Both board pieces sit 299 below the board and are handed to Save; they differ only in
        // their material names.
        GameObject bottomSmall = Obj("bottomSmall", board.transform, 0, -299, 0);
        bottomSmall.AddComponent<MeshRenderer>().material = new Material { name = "bottomSmall" };
        GameObject bottomVerySmall = Obj("bottomVerySmall", board.transform, 0, -299, 0);
        bottomVerySmall.AddComponent<MeshRenderer>().material = new Material { name = "bottomVerySmall" };
        Obj("BlockScale", null, 0, -1.4f, 0).AddComponent<BlockScale>();

        GameObject audio = Obj("AudioManager", null);
        audio.tag = "AudioManager";
        audio.AddComponent<AudioSource>();

        // ---- GameController: the canvas holding the builder's scripts and the UI ----
        GameObject gc = Ui("GameController", null);
        // GameController is a UI root tagged GameController; its transform ui is the parent of
        // most of the UI below.
        gc.tag = "GameController";
        Create create = gc.AddComponent<Create>();
        Spawn spawn = gc.AddComponent<Spawn>();
        ColorSelect colorSelect = gc.AddComponent<ColorSelect>();
        Grid grid = gc.AddComponent<Grid>();
        CameraRotate cameraRotate = gc.AddComponent<CameraRotate>();
        BlockRotaeButton rotaeButton = gc.AddComponent<BlockRotaeButton>();
        Save save = gc.AddComponent<Save>();
        Load load = gc.AddComponent<Load>();
        StepMadeGuide stepMade = gc.AddComponent<StepMadeGuide>();
        NewQuit newQuit = gc.AddComponent<NewQuit>();
        gc.AddComponent<FocusCancel>();
        gc.AddComponent<WheelCtrl>();
        gc.AddComponent<DestroyBlock>();
        // AsyncDemo is given the very canvas it sits on.
        gc.AddComponent<AsyncDemo>().canvas = gc;
        Transform ui = gc.transform;

        // IOcontrol starts before DataController (which reads IOcontrol.IO).
        GameObject ioObject = Obj("IOcontrol", null);
        IOcontrol io = ioObject.AddComponent<IOcontrol>();

        // Shared UI: compass, coordinate texts, the four save/load buttons, message popup, list popup.
        Text look = Txt("Look", ui, "N");
        Text wxText = Txt("WXText", ui, "0");
        Text wzText = Txt("WZText", ui, "0");
        Button saveButton = Btn("SaveClick", ui, save.SaveClick);
        GameObject listPopup = Ui("saveListPopup", ui);
        // Load, StepLoad and StepMade first show the list popup and then call their script method,
        // since a UnityEvent calls its listeners in the order they were added.
        Button loadButton = Btn("LoadClick", ui, () => listPopup.SetActive(true));
        loadButton.onClick.AddListener(load.LoadClick);
        Button stepLoadButton = Btn("StepLoadClick", ui, () => listPopup.SetActive(true));
        stepLoadButton.onClick.AddListener(load.StepLoadClick);
        Button stepMadeButton = Btn("StepMadeClick", ui, () => listPopup.SetActive(true));
        stepMadeButton.onClick.AddListener(stepMade.StepMadeClick);
        GameObject content = Ui("Content", Ui("Scroll View", listPopup.transform).transform);
        Btn("Load.XClick", listPopup.transform, load.XClick);
        Btn("Load.CanBtnClick", listPopup.transform, load.CanBtnClick);
        Btn("StepMadeGuide.CanBtnClick", listPopup.transform, stepMade.CanBtnClick);
        // The popup is switched off only after all of its buttons exist.
        listPopup.SetActive(false);
        GameObject messagePopup = Ui("MessagePopup", ui);
        messagePopup.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        Text messageText = Txt("MessageText", messagePopup.transform, "");
        // The message image and text both start fully transparent and the popup starts inactive;
        // the text goes to Save as messagePopupText.
        messageText.color = new Color(1, 1, 1, 0);
        messagePopup.SetActive(false);

        // The left panels: the shape palette at home, the plot panel elsewhere.
        Transform shapes = Ui("Panel (도형)", ui).transform;
        Btn("Cuboid_222", shapes, create.Create_NormalBlock);
        GameObject[] checks = new GameObject[colorNames.Length];
        for (int i = 0; i < colorNames.Length; i++)
        {
            // Every colour button calls the same ClickColor, so they differ only by name and by
            // the Image colour copied from that material.
            Button colorButton = Btn(colorNames[i], shapes, colorSelect.ClickColor);
            colorButton.GetComponent<Image>().color = colors[i].color;
            checks[i] = Ui(colorNames[i] + "Check", colorButton.transform);
            checks[i].AddComponent<Image>();
            // Only the first check, Red, starts shown, the same colour the block prefab starts
            // with.
            checks[i].SetActive(i == 0);
        }
        // Only the Images of the spawn buttons are kept, for Spawn's image_X, image_Y and image_Z.
        Image imageX = Btn("ClickX", shapes, spawn.ClickX).GetComponent<Image>();
        Image imageY = Btn("ClickY", shapes, spawn.ClickY).GetComponent<Image>();
        Image imageZ = Btn("ClickZ", shapes, spawn.ClickZ).GetComponent<Image>();

        Transform plotPanel = Ui("wholeLeftPanel", ui).transform;
        // The Itemname and Owner texts go to Load; the pre-item, URL, buy and secret texts go to
        // WorldDataManager_API.
        Text itemName = Txt("ItemNameText", plotPanel, "Itemname: null");
        Text ownerName = Txt("OwnerNameText", plotPanel, "Owner: null");
        Btn("wholeLoadClick", plotPanel, load.wholeLoadClick);
        Btn("wholeStepLoadClick", plotPanel, load.wholeStepLoadClick);
        Btn("wholeStepMadeClick", plotPanel, load.wholeStepMadeClick);
        Text preItemText = Txt("PreItemText", plotPanel, "0");
        Text preUrlText = Txt("PreUrlText", plotPanel, "");
        Text buyText = Txt("BuyText", plotPanel, "0");
        Text secretText = Txt("SecretText", plotPanel, "");
        // Gopre and BuyBTN start hidden and are handed to WorldDataManager_API; BuyBTN gets no
        // listener here.
        GameObject preItemButton = Btn("Gopre", plotPanel, io.Gopre).gameObject;
        preItemButton.SetActive(false);
        GameObject buyButton = Btn("BuyBTN", plotPanel, null).gameObject;
        buyButton.SetActive(false);

        // Grid and camera buttons.
        Image imageGrid = Btn("GridOnOff", ui, grid.GridOnOff).GetComponent<Image>();
        Button gridUp = Btn("GridUp", ui, grid.GridUp);
        Text detailText = Txt("DetailText", gridUp.transform, "Detail");
        Button gridUpDown = Btn("GridUpDown", ui, grid.GridUpDown);
        Text detailText2 = Txt("DetailText2", gridUpDown.transform, "Detail");
        Btn("myClickScreenShot", ui, grid.myClickScreenShot);
        GameObject detailCounter = Ui("DetailCounter", ui);
        detailCounter.SetActive(false);
        Btn("ClickRight", ui, cameraRotate.ClickRight);
        Btn("ClickLeft", ui, cameraRotate.ClickLeft);
        Button upDown = Btn("ClickUpDown", ui, cameraRotate.ClickUpDown);
        Image upDownImage = Ui("UpDownArrow", upDown.transform).AddComponent<Image>();
        // The arrow image is turned 90 degrees about z and handed to CameraRotate as upDownImage.
        upDownImage.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        Btn("ClickPlus", ui, zoom.ClickPlus);
        Btn("ClickMinus", ui, zoom.ClickMinus);
        Btn("CtrlClick", ui, rotaeButton.CtrlClick);
        GameObject rotateButtons = Ui("RotateButtons", ui);
        rotateButtons.SetActive(false);

        // Save steps and panels.
        GameObject cameraConfirm = Btn("MovePosion", ui, save.MovePosion).gameObject;
        cameraConfirm.SetActive(false);
        GameObject positionConfirm = Btn("InputFilename", ui, save.InputFilename).gameObject;
        positionConfirm.SetActive(false);
        GameObject saveNamePanel = Ui("SaveNamePanel", ui);
        // Field adds a Text child holding the same text, and that child, not the InputField,
        // becomes Save's inputNameTxt.
        InputField nameInput = Field("NameInput", saveNamePanel.transform, "");
        Btn("NameSaveClick", saveNamePanel.transform, save.NameSaveClick);
        Btn("oldcallsaveOneButton", saveNamePanel.transform, save.oldcallsaveOneButton);
        Btn("Save.XClick", saveNamePanel.transform, save.XClick);
        GameObject userDataUI = Ui("UserDataUI", ui);
        Text savedName = Txt("SavedNameText", userDataUI.transform, "");
        userDataUI.SetActive(false);
        GameObject findUI = Ui("FindUI", ui);
        findUI.SetActive(false);
        GameObject side2 = Ui("Side2", ui);
        // Side2 gets four Image children named Side2N, Side2W, Side2S and Side2E.
        foreach (string side in new[] { "N", "W", "S", "E" }) Ui("Side2" + side, side2.transform).AddComponent<Image>();

        // Step building, completion notice, help.
        GameObject next = Ui("StepPanel", ui);
        Btn("Load.NextStep", next.transform, load.NextStep);
        Btn("NextAllStep", next.transform, load.NextAllStep);
        Btn("PauseStep", next.transform, load.PauseStep);
        Btn("BackStep", next.transform, load.BackStep);
        Text stepNo = Txt("StepNO", next.transform, "");
        Text stepColor = Txt("StepColor", next.transform, "");
        Text coordWX = Txt("CoordWX", next.transform, "");
        Text coordWZ = Txt("CoordWZ", next.transform, "");
        next.SetActive(false);
        GameObject moveObject = Ui("MoveObject", ui);
        GameObject complete = Ui("Complete", ui);
        Txt("CompleteText", complete.transform, "complete");
        complete.SetActive(false);
        GameObject helpText = Ui("HelpText", ui);
        helpText.SetActive(false);
        // StepMadeGuide.NextStep sits directly on the canvas, outside StepPanel.
        Btn("StepMadeGuide.NextStep", ui, stepMade.NextStep);

        // New and quit, and the two confirm panels (children of GameController).
        Btn("ClickNew", ui, newQuit.ClickNew);
        Btn("ClickQuit", ui, newQuit.ClickQuit);
        GameObject newYesNo = Ui("NewYesNo", ui);
        Btn("NewYes", newYesNo.transform, newQuit.NewYes);
        Btn("NewNo", newYesNo.transform, newQuit.NewNo);
        newYesNo.SetActive(false);
        GameObject saveYesNoPanel = Ui("SaveYesNo", ui);
        // SaveYesNo sits on its own panel, which Load and StepMadeGuide both receive as yesOrNo.
        SaveYesNo saveYesNo = saveYesNoPanel.AddComponent<SaveYesNo>();
        saveYesNo.blocks_parent = blocks;
        Btn("SaveYesClick", saveYesNoPanel.transform, saveYesNo.SaveYesClick);
        Btn("SaveNoClick", saveYesNoPanel.transform, saveYesNo.SaveNoClick);
        saveYesNoPanel.SetActive(false);

        // The floor view panel (detail2), shown by hanNextPanelScript's click of GridUpDown at start.
        GameObject detailPanel = Ui("Detail2Panel", ui);
        detail2 floors = detailPanel.AddComponent<detail2>();
        // The floor input starts at 0; the three focus texts go straight to detail2, and their
        // parent FocusCoord starts hidden.
        InputField floorInput = Field("FloorInput", detailPanel.transform, "0");
        Btn("OnConfirmClicked", detailPanel.transform, floors.OnConfirmClicked);
        Btn("OnNextButtonClicked", detailPanel.transform, floors.OnNextButtonClicked);
        Btn("OnBckButtonClicked", detailPanel.transform, floors.OnBckButtonClicked);
        // The sortDecision button serves detail2 twice: as thisFloorBTN and as the source of
        // image_Detail.
        Button thisFloor = Btn("sortDecision", detailPanel.transform, floors.sortDecision);
        GameObject focusCoord = Ui("FocusCoord", detailPanel.transform);
        floors.focusWX = Txt("FocusWX", focusCoord.transform, "");
        floors.focusWY = Txt("FocusWY", focusCoord.transform, "");
        floors.focusWZ = Txt("FocusWZ", focusCoord.transform, "");
        focusCoord.SetActive(false);
        detailPanel.SetActive(false);

        // Navigation (IOcontrol) and the map opener.
        Transform nav = Ui("NavPanel", ui).transform;
        // InputNumber and InputNumber2 both start at 0 and reach IOcontrol's private inputNumber
        // and inputNumber2 through Set.
        InputField inputX = Field("InputNumber", nav, "0");
        InputField inputZ = Field("InputNumber2", nav, "0");
        Btn("InputStr", nav, io.InputStr);
        Btn("LeftA", nav, io.LeftA);
        Btn("RightA", nav, io.RightA);
        Btn("FowardA", nav, io.FowardA);
        Btn("BackA", nav, io.BackA);
        Btn("movehome", nav, io.movehome);
        Btn("Last", nav, io.Last);
        Btn("SetmyPositions1", nav, io.SetmyPositions1);
        Btn("SetmyPositions2", nav, io.SetmyPositions2);
        Btn("SetmyPositions3", nav, io.SetmyPositions3);
        Btn("GomyPositions1", nav, io.GomyPositions1);
        Btn("GomyPositions2", nav, io.GomyPositions2);
        Btn("GomyPositions3", nav, io.GomyPositions3);
        Btn("SetAllText", nav, io.SetAllText);
        Text myP1 = Txt("MyP1Text", nav, "");
        Text myP2 = Txt("MyP2Text", nav, "");
        Text myP3 = Txt("MyP3Text", nav, "");

        // Side menu.
        MenuManagement menu = Obj("MenuManagement", null).AddComponent<MenuManagement>();
        menu.fileSide = Ui("FileSide", ui);
        menu.loadSide = Ui("LoadSide", ui);
        menu.modelSide = Ui("ModelSide", ui);
        menu.blockSide = Ui("BlockSide", ui);
        menu.searchSide = Ui("SearchSide", ui);
        foreach (string item in new[] { "Btn_FileMenu", "Btn_LoadMenu", "Btn_ModelMenu", "Btn_BlockMenu", "Btn_SearchMenu" })
        {
            GameObject menuButton = null;
            // menuButton is declared inside the loop body, so each lambda captures its own
            // variable, which holds this button once Btn returns; each button therefore passes
            // itself to ButtonAction.
            menuButton = Btn(item, ui, () => menu.ButtonAction(menuButton)).gameObject;
        }

        // Sort.
        BlockSort sort = Obj("BlockSort", null).AddComponent<BlockSort>();
        // BlockSort gets Blocks, Center, its own Sort button and a TextMeshProUGUI label reading
        // Sort.
        Button sortButton = Btn("Sort", ui, sort.Sort);
        sort.blocks = blocks.gameObject;
        sort.center = center;
        sort.sortBtn = sortButton.gameObject;
        sort.sortBtnTxt = Ui("SortText", sortButton.transform).AddComponent<TextMeshProUGUI>();
        sort.sortBtnTxt.text = "Sort";

        // Deform.
        deform deformer = Obj("deform", null).AddComponent<deform>();
        // canbas and position are private, so Set fills them with the GameController object and
        // the IOcontrol object.
        Set(deformer, "canbas", gc);
        Set(deformer, "position", ioObject);
        deformer.saveListPopup = listPopup.transform;
        Transform deformPanel = Ui("DeformPanel", ui).transform;
        Btn("doDeform", deformPanel, deformer.doDeform);
        Btn("SetSmall", deformPanel, deformer.SetSmall);
        Btn("SetVerySmall", deformPanel, deformer.SetVerySmall);
        Btn("SetList", deformPanel, deformer.SetList);
        Btn("deform.XClick", deformPanel, deformer.XClick);

        // Maps: UI_Controller on the canvas (it stays active for Ctrl+N); MapUI, the panel with the total map, the
        // minimap and the test panel, hidden until opened.
        GameObject mapUI = Ui("MapUI", ui);
        // UI_Controller sits on gc, not on MapUI, so it stays active while MapUI is hidden.
        UI_Controller mapController = gc.AddComponent<UI_Controller>();
        Set(mapController, "myIO", ioObject);
        mapController.TotalMap = Ui("TotalMap", mapUI.transform);
        mapController.MiniMap = Ui("MiniMap", mapUI.transform);
        mapController.TestPanel = Ui("TestPanel", mapUI.transform);
        Btn("MakeDummyData", mapController.TestPanel.transform, mapController.MakeDummyData);
        Btn("MoveTotalMap", mapUI.transform, mapController.MoveTotalMap);
        Btn("MoveMiniMap", mapUI.transform, mapController.MoveMiniMap);
        Btn("OffMap", mapUI.transform, mapController.OffMap);
        // Both TotalMapUI_Controller_ex and TotalMapUI_Controller go on TotalMap; only the _ex one
        // is given fields here.
        TotalMapUI_Controller_ex totalMap = mapController.TotalMap.AddComponent<TotalMapUI_Controller_ex>();
        mapController.TotalMap.AddComponent<TotalMapUI_Controller>();
        Transform total = mapController.TotalMap.transform;
        Set(totalMap, "canvas", gc);
        Set(totalMap, "wholeMap", Ui("WholeMap", total).AddComponent<RawImage>());
        // Each of the four quadrants gets a panel of 25 cell buttons with no listener, stored as
        // items1 to items4, plus a start coordinate text. For example, quadrant 2 fills items3
        // with Cell2_0 to Cell2_24 and sets start_coordinate_3.
        for (int quadrant = 0; quadrant < 4; quadrant++)
        {
            Transform panel = Ui("Quadrant" + quadrant, total).transform;
            GameObject[] cells = new GameObject[25];
            for (int i = 0; i < cells.Length; i++) cells[i] = Btn("Cell" + quadrant + "_" + i, panel, null).gameObject;
            Set(totalMap, "items" + (quadrant + 1), cells);
            Set(totalMap, "start_coordinate_" + (quadrant + 1), Txt("StartCoordinate" + (quadrant + 1), total, ""));
        }
        Set(totalMap, "current_coordinate_txt", Txt("CurrentCoordinate", total, ""));
        // Unselected cells use white and the selected one amber.
        Set(totalMap, "unselect_color", Color.white);
        Set(totalMap, "select_color", amber);
        Btn("EnterMinimap", total, totalMap.EnterMinimap);
        Btn("OnUp", total, totalMap.OnUp);
        Btn("OnDown", total, totalMap.OnDown);
        Btn("OnLeft", total, totalMap.OnLeft);
        Btn("OnRight", total, totalMap.OnRight);
        MiniMapUI_Controller miniMap = mapController.MiniMap.AddComponent<MiniMapUI_Controller>();
        Set(miniMap, "miniMap", Ui("MiniMapImage", mapController.MiniMap.transform).AddComponent<RawImage>());
        Set(miniMap, "detail_txt", Txt("MiniMapDetail", mapController.MiniMap.transform, ""));
        // All three map panels and MapUI start hidden; MapAct is added to the nav panel, while
        // ControlMap sits inside MapUI.
        mapController.TotalMap.SetActive(false);
        mapController.MiniMap.SetActive(false);
        mapController.TestPanel.SetActive(false);
        mapUI.SetActive(false);
        MinimapManager minimap = Obj("MinimapManager", null).AddComponent<MinimapManager>();
        minimap.MapUI = mapUI;
        Btn("MapAct", nav, mapController.MapAct);
        Btn("ControlMap", mapUI.transform, minimap.ControlMap);

        // Web service, Firebase and the other world scripts.
        Obj("FirebaseManager", null).AddComponent<FirebaseManager>();
        Obj("loadxml", null).AddComponent<loadxml>();
        DataBaseManager database = Obj("DataBaseManager", null).AddComponent<DataBaseManager>();
        // Every service URL here derives from Host.ServiceUrl; the main, image and xml URLs end
        // with a slash, the upload URL does not.
        database.setMainUrl(url + "/");
        database.setImageUrl(url + "/image/");
        database.setXmlUrl(url + "/xml/");
        database.setuploadPHP(url + "/upload.php");
        Obj("SaveDataManager_API", null).AddComponent<SaveDataManager_API>().apiUrl = url;
        WorldDataManager_API worldApi = Obj("WorldDataManager_API", null).AddComponent<WorldDataManager_API>();
        worldApi.url = url;
        worldApi.secretObject = secretMarker;
        worldApi.otherBlocks = otherBlocks;
        worldApi.preItemTXT = preItemText;
        worldApi.buyTXT = buyText;
        worldApi.preUrlTXT = preUrlText;
        worldApi.secret = secretText;
        worldApi.preItemBTN = preItemButton;
        worldApi.buyBTN = buyButton;
        worldApi.xText = wxText;
        worldApi.zText = wzText;
        getCountScript counter = Obj("getCountScript", null).AddComponent<getCountScript>();
        counter.apiUrl = url;
        // getCountScript's email is the Text child of EmailInput, not the InputField itself.
        counter.email = Field("EmailInput", ui, "").GetComponentInChildren<Text>();
        counter.todayCount = Txt("TodayCount", ui, "0");
        Btn("FuncGetCount", ui, counter.FuncGetCount);
        CaptureUploadScript capture = Obj("CaptureUploadScript", null).AddComponent<CaptureUploadScript>();
        // The capture camera is the Camera component at the bottom of the capture rig.
        capture._camera = captureCamera;
        Obj("PermissionManager", null).AddComponent<PermissionManager>();
        Obj("ToggleSwitch", null).AddComponent<ToggleSwitch>();
        Obj("ColorToggleSwitch", null).AddComponent<ColorToggleSwitch>();
        Obj("DataManager", null).AddComponent<DataManager>();

        // The scan: a palette with correction sliders, cells under the board and blocks over them (away from the builder).
        GridCellScanner scanner = Obj("GridCellScanner", null).AddComponent<GridCellScanner>();
        scanner.colorMaterials = colors;
        // The scanner gets the same colour materials and three sliders set by Slide.
        scanner.rSlider = Slide("RSlider", ui);
        scanner.gSlider = Slide("GSlider", ui);
        scanner.bSlider = Slide("BSlider", ui);
        // The scan board lies 50 below the origin. Each of three pairs puts a solid 2-unit cell at
        // x = 1, 3 and 5 and a 2-unit trigger block one unit above it, so the two overlap by one
        // unit.
        Transform scanBoard = Obj("ScanBoard", null, 0, -50, 0).transform;
        Color[] cellColors = { new Color(0.9f, 0.1f, 0.1f), new Color(0.1f, 0.6f, 0.1f), new Color(0.1f, 0.1f, 0.9f) };
        for (int i = 0; i < cellColors.Length; i++)
        {
            GameObject cell = Obj("GridCell" + i, scanBoard, 1 + 2 * i, 0, 1);
            cell.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            cell.AddComponent<GridCell>().color = cellColors[i];
            GameObject scanBlock = Obj("OverlapBlock" + i, scanBoard, 1 + 2 * i, 1, 1);
            // Every overlap block starts white (colors[6]) and is given the scanner.
            scanBlock.AddComponent<MeshRenderer>().material = colors[6];
            BoxCollider trigger = scanBlock.AddComponent<BoxCollider>();
            trigger.size = new Vector3(2, 2, 2);
            trigger.isTrigger = true;
            scanBlock.AddComponent<OverlapObject>();
            scanBlock.AddComponent<OverlapBlock>().gridCellScanner = scanner;
        }
        Obj("OverlapSave", null).AddComponent<OverlapSave>();
        // SaveCtrl is a static method of OverlapSave, bound without an instance.
        Btn("SaveCtrl", ui, OverlapSave.SaveCtrl);

        // Small UI pieces.
        ScoreElement score = Ui("ScoreElement", ui).AddComponent<ScoreElement>();
        score.usernameText = Ui("UsernameText", score.transform).AddComponent<TextMeshProUGUI>();
        score.killsText = Ui("KillsText", score.transform).AddComponent<TextMeshProUGUI>();
        score.deathsText = Ui("DeathsText", score.transform).AddComponent<TextMeshProUGUI>();
        score.xpText = Ui("XpText", score.transform).AddComponent<TextMeshProUGUI>();
        DropdownSample dropdowns = Ui("DropdownSample", ui).AddComponent<DropdownSample>();
        Set(dropdowns, "text", Ui("DropdownText", dropdowns.transform).AddComponent<TextMeshProUGUI>());
        Set(dropdowns, "dropdownWithoutPlaceholder", Ui("DropdownWithoutPlaceholder", dropdowns.transform).AddComponent<TMP_Dropdown>());
        TMP_Dropdown withPlaceholder = Ui("DropdownWithPlaceholder", dropdowns.transform).AddComponent<TMP_Dropdown>();
        // The placeholder dropdown is given value -1 before it is handed over, while the other
        // dropdown keeps its default.
        withPlaceholder.value = -1;
        Set(dropdowns, "dropdownWithPlaceholder", withPlaceholder);
        Btn("OnButtonClick", dropdowns.transform, dropdowns.OnButtonClick);
        // TestCanvas is a second UI root outside GameController, and its TestMenu starts hidden.
        GameObject testCanvas = Ui("TestCanvas", null);
        Test test = testCanvas.AddComponent<Test>();
        Btn("OpenMenu", testCanvas.transform, test.OpenMenu);
        test.btn = Ui("TestMenu", testCanvas.transform);
        test.btn.SetActive(false);

        // ---- wiring the builder's fields ----
        create.spawnPoint_X = spawnX;
        create.spawnPoint_Y = spawnY;
        create.spawnPoint_Z = spawnZ;
        create.blocks_parent = blocks;
        spawn.image_X = imageX;
        spawn.image_Y = imageY;
        spawn.image_Z = imageZ;
        spawn.shadowLight = light.transform;
        colorSelect.checks = checks;
        colorSelect.colors = colors;

        // Grid's WXT and WZT are private, hence Set.
        Set(grid, "WXT", wxText);
        Set(grid, "WZT", wzText);
        grid.target = target;
        grid.Gridxz = gridXz;
        // detailcounter2 is the detail2 panel, while detailCounterObject is the separate
        // DetailCounter object.
        grid.detailcounter2 = detailPanel;
        grid.image_Grid = imageGrid;
        grid.image_Detail = gridUp.GetComponent<Image>();
        grid.gridCanvas = gridCanvas;
        grid.line = line;
        grid.detailCounterObject = detailCounter;
        grid.DetailText = detailText;
        grid.DetailText2 = detailText2;
        grid._camera = mainCamera;

        cameraRotate.world = world;
        cameraRotate.look = look;
        // CameraRotate turns the whole rig through cameraP, while CameraRotateAlt turns the rig's
        // yaw child.
        cameraRotate.cameraP = rig.transform;
        cameraRotate.upDownImage = upDownImage;
        cameraRotate.target = target.transform;
        rotaeButton.rotateButtons = rotateButtons;

        save.blocks_parent = blocks;
        save.messagePopupText = messageText;
        save.save = saveButton;
        save.load = loadButton;
        save.stepLoad = stepLoadButton;
        save.stepMade = stepMadeButton;
        // These four Save fields are private; mainCamera and captureCamera receive the rig
        // objects, not the Camera components.
        Set(save, "cameraConfirmBTN", cameraConfirm);
        Set(save, "MovePositionConfirmBTN", positionConfirm);
        Set(save, "mainCamera", rig);
        Set(save, "captureCamera", captureRig);
        save.saveNamePanel = saveNamePanel;
        save.inputNameTxt = nameInput.GetComponentInChildren<Text>();
        save.saveListPopup = listPopup.transform;
        save.userDataUI = userDataUI;
        save.itemnameTXT = savedName;
        save.findUI = findUI;
        save.side2 = side2;
        save.bottomSmall = bottomSmall;
        save.bottomVerySmall = bottomVerySmall;
        save.look = look;

        // Load receives the same save, load, stepLoad and stepMade buttons as Save and
        // StepMadeGuide.
        load.WX = wxText;
        load.WZ = wzText;
        load.blocks_parent = blocks;
        load.otherblocks_parent = otherBlocks;
        load.save = saveButton;
        load.load = loadButton;
        load.stepLoad = stepLoadButton;
        load.stepMade = stepMadeButton;
        load.next = next;
        load.moveObject = moveObject;
        load.complete = complete;
        load.helpText = helpText;
        load.detail2Object = detailPanel;
        load.centerObject = center;
        load.stepNO = stepNo;
        load.stepColor = stepColor;
        load.coordWX = coordWX;
        load.coordWZ = coordWZ;
        load.saveListPopup = listPopup.transform;
        load.yesOrNo = saveYesNoPanel;
        load.itemnameTXT = itemName;
        load.ownernameTXT = ownerName;

        stepMade.save = saveButton;
        stepMade.load = loadButton;
        stepMade.stepLoad = stepLoadButton;
        stepMade.stepMade = stepMadeButton;
        stepMade.complete = complete;
        stepMade.saveListPopup = listPopup.transform;
        stepMade.yesOrNo = saveYesNoPanel;

        newQuit.blocks = blocks;
        newQuit.yesOrNo = newYesNo;

        // IOcontrol's inputNumber, inputNumber2 and plane are private, so Set fills them.
        Set(io, "inputNumber", inputX);
        Set(io, "inputNumber2", inputZ);
        Set(io, "plane", floor);
        io.world = world;
        io.target = target.transform;
        io.cameraObj = rig.transform;
        io.look = look;
        io.WXT = wxText;
        io.WZT = wzText;
        io.myP1TXT = myP1;
        io.myP2TXT = myP2;
        io.myP3TXT = myP3;

        // detail2 gets Gridxz twice, as Gridxz and as gridpanel.
        floors.blocks = blocks.gameObject;
        floors.center = center;
        floors.notthisblocks = notThisBlocks.gameObject;
        floors.floorInput = floorInput;
        floors.Gridxz = gridXz;
        floors.image_Detail = thisFloor.GetComponent<Image>();
        floors.gridpanel = gridXz;
        floors.sortBtn = sortButton.gameObject;
        floors.focusCoord = focusCoord;
        floors.thisFloorBTN = thisFloor;

        // Last, so their Start runs after the scripts they use have started.
        Set(Obj("DataController", null).AddComponent<DataController>(), "myIOdata", ioObject);
        // hanNextPanelScript gets the GridUpDown button as Detail2BTN.
        Obj("hanNextPanelScript", null).AddComponent<hanNextPanelScript>().Detail2BTN = gridUpDown;
    }

    // A scene object under `parent` (null: a root) at a local position.
    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // A null parent makes a root; the position is set after parenting, so it is local, e.g.
        // bottomSmall's -299 is relative to DeformBoard.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // A UI object (RectTransform) under `parent`.
    static GameObject Ui(string name, Transform parent)
    {
        // Creating it with a RectTransform gives UI layout instead of a plain Transform; a null
        // parent makes a UI root such as GameController or TestCanvas.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    // A button (Image + Button) whose click calls `action` (none when null).
    static Button Btn(string name, Transform parent, UnityAction action)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (action != null) button.onClick.AddListener(action);
        // The Button is returned so callers can add more listeners, as LoadClick does.
        return button;
    }

    static Text Txt(string name, Transform parent, string text)
    {
        // The Text goes on a new UI child named name, and its text is set at once.
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // An InputField with its Text child (child 0), both holding `text`.
    static InputField Field(string name, Transform parent, string text)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        // The field and its Text child both start with text, so reading either gives the same
        // value before anything is typed.
        InputField field = go.AddComponent<InputField>();
        field.text = text;
        Txt("Text", go.transform, text);
        return field;
    }

    // A colour correction slider at its neutral value 250 (range 0..500).
    static Slider Slide(string name, Transform parent)
    {
        Slider slider = Ui(name, parent).AddComponent<Slider>();
        slider.value = 250;
        return slider;
    }

    // rig -> yaw -> pitch -> camera, the rig at the north view's place (12 above, 50 back), the camera 30 behind (Zoom).
    static GameObject Rig(string name, string yaw, string pitch, string cameraName, out Camera camera)
    {
        GameObject rig = Obj(name, null, 0, 12, -50);
        // The nested calls run innermost first: the yaw object is made under the rig first, so
        // rig.GetChild(0) is the yaw object, then pitch under yaw and the camera under pitch.
        GameObject cameraObject = Obj(cameraName, Obj(pitch, Obj(yaw, rig.transform).transform).transform, 0, 0, -30);
        camera = cameraObject.AddComponent<Camera>();
        return rig;
    }

    // An Inspector field that is private ([SerializeField]).
    static void Set(object target, string field, object value)
    {
        // Instance fields of any visibility are found on the runtime type, so public fields work
        // too. A wrong name leaves info null and SetValue throws NullReferenceException, and a
        // value of the wrong type throws ArgumentException.
        FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        info.SetValue(target, value);
    }
}
