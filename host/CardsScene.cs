/*
 * Builds the Cards game scene in code by creating game objects, attaching components and wiring
 * their references and listeners. Build makes the input, sound and HUD camera first, then the
 * world with the board and main camera, then each board element and HUD group through private
 * factory methods. Each factory returns the component it made, and Build hands all of them to a
 * GameManager created last. Board parts are placed with BoardController.GetPos columns and rows,
 * while HUD parts are placed in pixels on edge groups. Members are usually filled through the
 * SceneKit helpers, many of them by string name.
 */
using System.Collections.Generic;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.Rendering;
using static SceneKit;

/// <summary>
/// The game scene "Cards": GameManager and everything it holds, laid out on the board grid of
/// BoardController.GetPos. The HUD lies far to the side of the board so that 2D hit tests of the
/// two never meet; its local units are screen pixels from the screen centre, and its edge groups
/// lie under the alignment containers that HUDScaler pins to the screen edges.
/// </summary>
public static class CardsScene
{
    /// <summary>
    /// World x of the HUD camera, and so of everything under the HUD object. It keeps HUD colliders
    /// far from the board's GetPos positions.
    /// </summary>
    public const float HudX = 100000f;

    /// <summary>
    /// Rising values assigned to the Priority of interactive parts, from the main camera's movement
    /// (0) up to the pause buttons (110). Popup and pause buttons are given higher values than the
    /// colliders of the panels that hold them (PopupPriority + 5, and PauseButtonPriority over
    /// PauseMenuPriority). Keep that relation when changing these numbers.
    /// </summary>
    private const int CameraPriority = 0;
    private const int BoardPriority = 1;
    private const int HudPriority = 30;
    private const int PopupPriority = 40;
    private const int MenuButtonPriority = 60;
    private const int TutorialPriority = 99;
    private const int PauseMenuPriority = 100;
    private const int PauseButtonPriority = 110;

    /// <summary>
    /// The index in this array sets the sector's columns: sector i starts at column -6 + 3i.
    /// Industry gets -6..-4, People -3..-1, Science 0..2 and Ecosystems 3..5. Build also passes
    /// sectors[0] to the tutorial as the industry sector, so Industry must stay first.
    /// </summary>
    private static readonly ESectorType[] SectorOrder = { ESectorType.Industry, ESectorType.People, ESectorType.Science, ESectorType.Ecosystems };
    /// <summary>
    /// Resource i sits at column -6 + i on row 2, so Production is at -6, People at -5 and Science
    /// at -4.
    /// </summary>
    private static readonly EResource[] ResourceOrder = { EResource.Production, EResource.People, EResource.Science };

    /// <summary>
    /// The InputManager comes first and the GameManager last, so every other Awake has run when
    /// GameManager.Awake initialises the objects it holds.
    /// </summary>
    public static void Build()
    {
        // InputManager is created first and gets its HUD camera once that camera exists.
        InputManager input = Add<InputManager>("InputManager");
        Sound();
        // The HUD camera has no parent and sits at (HudX, 0, -1000). The HUD object is placed 1000
        // units in front of it at local (0, 0), so HUD local x and y are centred on the camera's
        // axis.
        Camera hudCamera = Camera("HUD Camera", null, HudX, 0, -1000, true, UiLayer);
        input.HudCamera = hudCamera;
        GameObject hud = Obj("HUD", hudCamera.transform, 0, 0, 1000);
        hud.AddComponent<HUDScaler>().Camera = hudCamera;

        // Root for all board content; the main camera, board, cards and tutorial hang under it.
        Transform world = Obj("World").transform;
        BoardController board = Add<BoardController>("Board", world);
        board.Priority = BoardPriority;
        // The main camera is built after the board because its start position and bounds come from
        // board.GetPos.
        Camera mainCamera = MainCamera(world, board);

        // Right-aligned with width 960, the group's origin is x = 960 - 960 = 0, y = 540 - 60 =
        // 480. That is the top centre, 60 px down.
        TimeManager time = TimeControls(Edge("TopRightHud", hud.transform, EAlign.AlignRight, 960, EAlign.AlignTop, 60));
        board.TimeControls = time.TimeButtonsPanel;
        // GetComponentInChildren(true) also searches inactive children and returns the first
        // ButtonWithDownState found. TimeControls adds the hamburger as one, so this finds it only
        // while no earlier child of TimeManager carries that component.
        GameObject hamburger = time.GetComponentInChildren<ButtonWithDownState>(true).gameObject;
        // With no horizontal alignment the group sits at x = 0, y = 540 - 120 = 420.
        GameObject hardcoreIndicator = Loc("HardcoreIndicator", Edge("TopHud", hud.transform, EAlign.None, 0, EAlign.AlignTop, 120), 0, 0, "ui/hardcore_indicator").gameObject;

        List<SectorCard> sectors = new List<SectorCard>();
        foreach (ESectorType type in SectorOrder)
        {
            // sectors.Count equals the loop position in SectorOrder, so each sector gets its own
            // block of three columns.
            sectors.Add(Sector(world, board, type, sectors.Count));
        }

        ResourcesController resources = ResourceCards(world, board, hudCamera);
        RoundCounter roundCounter = RoundCounter(world, board);
        EventArea eventArea = EventArea(world, board);
        EmissionsCard emissions = Emissions(world, board, mainCamera);
        LeftInfoPanel leftInfoPanel = LeftInfoPanel(Edge("LeftHud", hud.transform, EAlign.AlignLeft, 0, EAlign.None, 0), hudCamera);
        // CameraMovement is given the left info panel, which is built after the main camera.
        mainCamera.GetComponent<CameraMovement>().LeftPanel = leftInfoPanel;
        TippingPointPopup tippingPointPopup = TippingPointPopup(hud.transform);
        NewCardNotification newCardNotification = NewCardNotification(hud.transform);
        PauseMenu pauseMenu = PauseMenu(hud.transform, hudCamera, hamburger);
        GameEndManager gameEnd = GameEnd(hud.transform);
        CardSnapshotUtil snapshots = Snapshots(world);
        // sectors[0] is Industry by SectorOrder; the tutorial points its arrow and text at it.
        TutorialManager tutorial = Tutorial(world, hud.transform, mainCamera, time, sectors[0], leftInfoPanel);
        // Bottom group at x = 0, y = 40 - 540 = -500.
        DebugCanvas debug = DebugPanels(Edge("BottomHud", hud.transform, EAlign.None, 0, EAlign.AlignBottom, 40));

        // Every field below must be set in this method, before GameManager.Awake runs.
        GameManager gm = Add<GameManager>("GameManager");
        gm.InitData = Scenes.InitData;
        gm.ColorSchemes = Scenes.Colors;
        gm.EventIcons = Scenes.Icons;
        gm.CardData = Scenes.CardData;
        gm.TimeManager = time;
        gm.TutorialManager = tutorial;
        gm.LeftInfoPanel = leftInfoPanel;
        gm.BoardController = board;
        gm.Resources = resources;
        gm.TippingPointPopup = tippingPointPopup;
        gm.CameraMovement = mainCamera.GetComponent<CameraMovement>();
        gm.EmissionCard = emissions;
        gm.EventArea = eventArea;
        // The material is made from the shader found by name at build time.
        gm.PatternHcMat = new Material(Shader.Find("Pattern HC"));
        // The background pattern's MeshRenderer sits under World at z = 100.
        gm.BgPattern = Add<MeshRenderer>("BackgroundPattern", world, 0, 0, 100);
        gm.HcModeIndicator = hardcoreIndicator;
        gm.RoundCounter = roundCounter;
        gm.Sectors = sectors;
        gm.CardSnapshotUtil = snapshots;
        // The event and upgrade card prefabs come from the same public builders that other scenes
        // use, here with no parent.
        gm.EventCardPrefab = Prefab(EventCardObject(null));
        gm.UpgradeCardPrefab = Prefab(UpgradeCardObject(null));
        gm.NewCardPopUp = newCardNotification;
        gm.PauseMenu = pauseMenu;
        gm.GameEnd = gameEnd;
        gm.HamburgerButton = hamburger;

        // Pressing the hamburger pauses the game through the GameManager. The pause menu also
        // holds the hamburger object (see PauseMenu).
        hamburger.GetComponent<ButtonWithDownState>().OnSelect.AddListener(gm.PauseGame);
        debug.GameManager = gm;
        tutorial.OnEndEvent.AddListener(time.ResumeAfterTutorial);
        // Index 2 of tutorial.Parts is the build step and index 5 is the win step (order set in
        // Tutorial). When build ends, only industry can be used; when win ends, interaction is
        // enabled again. Reordering Parts breaks these two indices.
        tutorial.Parts[2].OnEnd.AddListener(gm.SetOnlyIndustryInteractable);
        tutorial.Parts[5].OnEnd.AddListener(() => gm.SetInteractability(true));
    }

    /// <summary>
    /// An edge group of the HUD: HUDScaler pins its origin to the left edge, or width pixels (scaled
    /// as the HUD) from the right edge, and height pixels from the top or bottom edge; at the
    /// reference resolution that is where it is built.
    /// </summary>
    private static Transform Edge(string name, Transform hud, EAlign horizontal, int width, EAlign vertical, int height)
    {
        // Built at the 1920×1080 reference: left alignment puts x at -960, right alignment at 960
        // - width, none at 0. Top gives y = 540 - height and bottom gives height - 540. For
        // example, BottomHud with height 40 gets y = -500.
        float x = horizontal == EAlign.AlignLeft ? -960 : horizontal == EAlign.AlignRight ? 960 - width : 0;
        float y = vertical == EAlign.AlignTop ? 540 - height : vertical == EAlign.AlignBottom ? height - 540 : 0;
        HudAlignContainer edge = Add<HudAlignContainer>(name, hud, x, y);
        edge.Align = horizontal;
        edge.Width = width;
        // Horizontal and vertical alignment live in two components on the same object, each
        // holding its own offset.
        HudAlignVertical edgeVertical = edge.gameObject.AddComponent<HudAlignVertical>();
        edgeVertical.Align = vertical;
        edgeVertical.Height = height;
        return edge.transform;
    }

    /// <summary>
    /// Perspective, looking at the board from in front; it starts shifted so that the board lies
    /// right of the left info panel.
    /// </summary>
    private static Camera MainCamera(Transform world, BoardController board)
    {
        // x is the midpoint between the outermost columns -6 and 5. y is three quarters of row 1's
        // height.
        Vector3 center = new Vector3((board.GetPos(-6, 0).x + board.GetPos(5, 0).x) / 2f, board.GetPos(0, 1).y * 0.75f);
        // The camera starts 500 units left of that centre and 1600 in front, so the board appears
        // right of the left panel.
        Camera camera = Camera("Main Camera", world, center.x - 500, center.y, -1600, false);
        CameraMovement movement = camera.gameObject.AddComponent<CameraMovement>();
        movement.Priority = CameraPriority;
        // CameraMovement members are written by string name, so renaming those fields needs the
        // same change here.
        Set(movement, "zoomSpeed", 50f);
        // Pan limits are ±1200 in x and -1700..+700 in y around the board centre. The zoom range
        // -3000..-1000 contains the start z of -1600.
        Set(movement, "cameraBoundsX", new Vector2(center.x - 1200, center.x + 1200));
        Set(movement, "cameraBoundsY", new Vector2(center.y - 1700, center.y + 700));
        Set(movement, "zoomBounds", new Vector2(-3000, -1000));
        CameraBackground background = camera.gameObject.AddComponent<CameraBackground>();
        // A 4000×3000 sprite as a child of the camera, so it moves with the view.
        background.FadePattern = Sprite("FadePattern", camera.transform, 0, 0, 4000, 3000);
        return camera;
    }

    /// <summary>
    /// One card plus one padding: the size of a grid cell used for the sizes and offsets in this
    /// class.
    /// </summary>
    private static float GridX => Utility.CardWidth + Utility.GridPadding;

    private static float GridY => Utility.CardHeight + Utility.GridPadding;

    /// <summary>
    /// What every card on the board has: the collider that selects it, its name text and the
    /// shadow under it while selected.
    /// </summary>
    private static void CardParts(CardBase card, float width, float height)
    {
        // The selecting collider has the card's full size.
        Box(card.gameObject, width, height);
        card.SortingGroup = card.gameObject.AddComponent<SortingGroup>();
        Sprite("Background", card.transform, 0, 0, width, height);
        // The name text sits 40% of the card height above the centre.
        Set(card, "nameText", Text("Name", card.transform, 0, height * 0.4f));
        Set(card, "shadow", Sprite("Shadow", card.transform, 0, 0, width, height));
    }

    private static SectorCard Sector(Transform world, BoardController board, ESectorType type, int index)
    {
        // For example, index 2 (Science) gives firstColumn 0, so the sector covers columns 0..2.
        int firstColumn = -6 + 3 * index;
        // The card is centred on its middle column, halfway between rows 0 and 1.
        Vector3 position = (board.GetPos(firstColumn + 1, 0) + board.GetPos(firstColumn + 1, 1)) / 2f;
        SectorCard sector = Add<SectorCard>(type + "Sector", world, position.x, position.y);
        // n cells minus one padding cover n cards and the n - 1 gaps between them. For example,
        // 3·(W+P) - P = 3W + 2P, and the height is 2H + P.
        CardParts(sector, 3 * GridX - Utility.GridPadding, 2 * GridY - Utility.GridPadding);
        sector.Data = Scenes.Sector(type);
        // The bar sits 0.8 of a cell below the card centre and is two cells wide.
        Set(sector, "loadingBar", LoadingBar(sector.transform, 0, -GridY * 0.8f, 2 * GridX));

        // The highlight sprite is parented to the board, not to the sector.
        SpriteRenderer area = Sprite(type + "Area", board.transform);
        sector.ActiveArea.AreaHighlight = area.gameObject.AddComponent<ActiveAreaBackground>();
        Set(sector.ActiveArea.AreaHighlight, "spriteRenderer", area);
        // Places are rows -1 and -2 below the sector, each across the sector's three columns: six
        // places. Industry, for example, gets (-6..-4, -1) and (-6..-4, -2).
        for (int row = -1; row >= -2; row--)
        {
            for (int column = firstColumn; column < firstColumn + 3; column++)
            {
                sector.ActiveArea.Places.Add(new Vector2Int(column, row));
            }
        }
        return sector;
    }

    private static UI.LoadingBar LoadingBar(Transform parent, float x, float y, float width)
    {
        UI.LoadingBar bar = Add<UI.LoadingBar>("LoadingBar", parent, x, y);
        Set(bar, "background", Sprite("BarBackground", bar.transform, 0, 0, width, 16));
        // The fill is placed half the width left of the background's centre; both are 16 high.
        Set(bar, "fill", Sprite("BarFill", bar.transform, -width / 2f, 0, width, 16));
        return bar;
    }

    private static ResourcesController ResourceCards(Transform world, BoardController board, Camera hudCamera)
    {
        ResourcesController controller = Add<ResourcesController>("Resources", world);
        // One particle prefab, built with no parent, is shared by all three resource cards.
        GameObject particle = Prefab(Sprite("ResourceParticle", null, 0, 0, 30, 30)).gameObject;
        for (int i = 0; i < ResourceOrder.Length; i++)
        {
            // Columns -6, -5 and -4 on row 2, in ResourceOrder.
            Vector3 position = board.GetPos(-6 + i, 2);
            ResourceCard card = Add<ResourceCard>(ResourceOrder[i] + "Resource", controller.transform, position.x, position.y);
            CardParts(card, Utility.CardWidth, Utility.CardHeight);
            card.Data = Scenes.Resource(ResourceOrder[i]);
            Set(card, "resourceText", Text("Amount", card.transform, 0, 0, "0"));
            card.Particle = card.gameObject.AddComponent<ResourceCardParticle>();
            card.Particle.ParticlePrefab = particle;
            // A layer mask with only the UI layer's bit set, not the layer index itself.
            card.Particle.UILayer = 1 << UiLayer;
            card.Particle.HUDcam = hudCamera;
            controller.Resources.Add(card);
        }
        return controller;
    }

    private static RoundCounter RoundCounter(Transform world, BoardController board)
    {
        // Column -3 on row 2, two columns right of the last resource card.
        Vector3 position = board.GetPos(-3, 2);
        RoundCounter counter = Add<RoundCounter>("RoundCounter", world, position.x, position.y);
        CardParts(counter, Utility.CardWidth, Utility.CardHeight);
        counter.TimeSinceStart = Text("Rounds", counter.transform, 0, 0, "000");
        counter.FillSprite = Sprite("Fill", counter.transform, 0, 0, 120, 120);
        return counter;
    }

    private static EventArea EventArea(Transform world, BoardController board)
    {
        // Both slot prefabs are built at column -1, row 2 in world units. The area gets 12 slots.
        Vector3 position = board.GetPos(-1, 2);
        EventArea area = Add<EventArea>("EventArea", world);
        area.NumSlots = 12;
        area.EventSlot = Prefab(Sprite("EventSlot", null, position.x, position.y, Utility.CardWidth, Utility.CardHeight));
        area.EventSlotFadeOut = Prefab(Sprite("EventSlotFadeOut", null, position.x, position.y, Utility.CardWidth, Utility.CardHeight));
        return area;
    }

    private static EmissionsCard Emissions(Transform world, BoardController board, Camera mainCamera)
    {
        // The bar is built 4158 units long in local space and then scaled to fit the board.
        const float width = 4158f;
        // The left end is the left edge of the column -6 card, raised half a cell above row 3.
        // Only the right end's x is used.
        Vector3 left = board.GetPos(-6, 3) + new Vector3(-Utility.CardWidth / 2f, GridY * 0.5f);
        Vector3 right = board.GetPos(5, 3) + new Vector3(Utility.CardWidth / 2f, 0);
        EmissionsCard card = Add<EmissionsCard>("EmissionsCard", world, left.x, left.y);
        // scale = (right.x - left.x) / 4158, so the local 0..4158 bar spans from the left edge of
        // column -6 to the right edge of column 5.
        card.transform.localScale = Vector3.one * ((right.x - left.x) / width);
        CardParts(card, width + 200, 160);
        // The collider is 4358 wide, and an offset of 4158/2 - 100 = 1979 moves it to span local x
        // -200..4158. That covers the bar from the card's origin at its left end, plus 200 to the
        // left.
        card.GetComponent<BoxCollider2D>().offset = new Vector2(width / 2f - 100, 0);
        // The bar sprite starts at the card origin and is used as the emissions mask.
        card.EmissionsMask = Sprite("EmissionsBar", card.transform, 0, 0, width, 100).transform;
        card.HighLevelIndicator = Sprite("HighLevelIndicator", card.transform, 0, 0, 10, 120);
        card.CameraBackground = mainCamera.GetComponent<CameraBackground>();

        card.Particles = Add<EmissionParticles>("EmissionParticles", card.transform);
        card.Particles.ParticlePrefab = Prefab(Sprite("EmissionParticle", null, 0, 0, 20, 20)).gameObject;

        // A threshold marker with no parent, turned into a prefab; the card instantiates it.
        ThresholdView threshold = Add<ThresholdView>("Threshold", null);
        threshold.ThresholdRenderer = Sprite("Marker", threshold.transform, 0, 0, 8, 140);
        // The small tipping point card hangs 120 below the marker line.
        threshold.Card = Sprite("TippingPointCard", threshold.transform, 0, -120, 60, 90);
        card.ThresholdPrefab = Prefab(threshold).gameObject;
        return card;
    }

    /// <summary>
    /// The drawing of one upgrade card from its data, shared by the board cards, the dock cards,
    /// the upgrading dock and the preview scene.
    /// </summary>
    public static UpgradeCardGFX UpgradeCardGfx(Transform parent)
    {
        // Sprite sizes and offsets are fractions of the card size, except the cog and the icons,
        // which use fixed pixel sizes.
        float w = Utility.CardWidth;
        float h = Utility.CardHeight;
        UpgradeCardGFX gfx = Add<UpgradeCardGFX>("CardGfx", parent);
        Set(gfx, "background", Sprite("Background", gfx.transform, 0, 0, w, h));
        Set(gfx, "backgroundDetail1", Sprite("Detail1", gfx.transform, 0, 0, w, h));
        Set(gfx, "backgroundDetail2", Sprite("Detail2", gfx.transform, 0, 0, w, h));
        Set(gfx, "illustration", Sprite("Illustration", gfx.transform, 0, h * 0.1f, w * 0.8f, h * 0.5f));
        Set(gfx, "shine", Sprite("Shine", gfx.transform, 0, h * 0.1f, w * 0.8f, h * 0.5f));
        Set(gfx, "nameText", Text("Name", gfx.transform, 0, -h * 0.25f));
        Set(gfx, "emissionsText", Text("Emissions", gfx.transform, w * 0.35f, h * 0.42f));
        Set(gfx, "loadingBarBackground", Sprite("BarBackground", gfx.transform, 0, -h * 0.45f, w * 0.9f, 16));
        Set(gfx, "loadingBarFill", Sprite("BarFill", gfx.transform, 0, -h * 0.45f, w * 0.9f, 16));
        Set(gfx, "cog", Sprite("Cog", gfx.transform, -107, -95, 60, 60));
        Set(gfx, "star", Sprite("Star", gfx.transform, w * 0.4f, h * 0.42f, 40, 40));
        Set(gfx, "outline", Sprite("Outline", gfx.transform, 0, 0, w, h));
        // Here a blank sprite object of card size is assigned, not a renderer.
        Set(gfx, "outlineWithNoBottom", Blank(w, h));
        SpeedArrows arrows = Add<SpeedArrows>("SpeedArrows", gfx.transform, -w * 0.4f, h * 0.42f);
        // Six arrows 12 apart, running right from the SpeedArrows origin at -0.4 of the card
        // width.
        SpriteRenderer[] arrowSprites = new SpriteRenderer[6];
        for (int i = 0; i < arrowSprites.Length; i++)
        {
            arrowSprites[i] = Sprite("Arrow", arrows.transform, i * 12, 0, 10, 16);
        }
        Set(arrows, "arrows", arrowSprites);
        Set(gfx, "speedArrows", arrows);
        Set(gfx, "greyScaleGroup", gfx.gameObject.AddComponent<GreyScaleGroup>());
        return gfx;
    }

    public static UpgradeCard UpgradeCardObject(Transform parent)
    {
        UpgradeCard card = Add<UpgradeCard>("UpgradeCard", parent);
        CardParts(card, Utility.CardWidth, Utility.CardHeight);
        // This bar matches the gfx bar background at -0.45 h and 0.9 w, so the two overlap.
        Set(card, "loadingBar", LoadingBar(card.transform, 0, -Utility.CardHeight * 0.45f, Utility.CardWidth * 0.9f));
        Set(card, "gfx", UpgradeCardGfx(card.transform));
        Set(card, "endangeredWarning", Sprite("EndangeredWarning", card.transform, 0, Utility.CardHeight * 0.5f, 50, 50));
        return card;
    }

    public static EventCard EventCardObject(Transform parent)
    {
        float w = Utility.CardWidth;
        float h = Utility.CardHeight;
        EventCard card = Add<EventCard>("EventCard", parent);
        CardParts(card, w, h);
        Set(card, "loadingBar", LoadingBar(card.transform, 0, -h * 0.45f, w * 0.9f));
        // The four art sprites share one spot and size in the card's upper half.
        Set(card, "Crisis", Sprite("Crisis", card.transform, 0, h * 0.1f, w * 0.8f, h * 0.5f));
        Set(card, "Opportunity", Sprite("Opportunity", card.transform, 0, h * 0.1f, w * 0.8f, h * 0.5f));
        Set(card, "GameOver", Sprite("GameOverArt", card.transform, 0, h * 0.1f, w * 0.8f, h * 0.5f));
        Set(card, "TippingPoint", Sprite("TippingPointArt", card.transform, 0, h * 0.1f, w * 0.8f, h * 0.5f));
        Set(card, "RepeatIcon", Sprite("RepeatIcon", card.transform, w * 0.35f, h * 0.42f, 40, 40).gameObject);
        Set(card, "SkullIcon", Sprite("SkullIcon", card.transform, -w * 0.35f, h * 0.42f, 40, 40).gameObject);
        Set(card, "Highlight", Sprite("Highlight", card.transform, 0, 0, w, h));
        return card;
    }

    /// <summary>
    /// The time toggles, drawn with a pressed and a raised sprite, and the hamburger; held down
    /// for over a second, fast forward speeds the engine's time up (SpeedupButton).
    /// </summary>
    private static TimeManager TimeControls(Transform edge)
    {
        TimeManager time = Add<TimeManager>("TimeManager", edge);
        time.TimeButtonsPanel = Obj("TimeButtons", time.transform);
        // The three toggles sit at -130, 0 and 130 on the time buttons panel.
        ToggleGroup group = time.TimeButtonsPanel.AddComponent<ToggleGroup>();
        SpriteToggle stop = Button<SpriteToggle>("StopButton", time.TimeButtonsPanel.transform, -130, 0, time.StopTimer, HudPriority);
        SpriteToggle play = Button<SpriteToggle>("PlayButton", time.TimeButtonsPanel.transform, 0, 0, time.StartTimer, HudPriority);
        SpriteToggle fast = Button<SpriteToggle>("FastForwardButton", time.TimeButtonsPanel.transform, 130, 0, time.SpeedUpTimer, HudPriority);
        // The group gets its list and each toggle gets the group; both directions are set by name.
        Set(group, "Toggles", new List<Toggle> { stop, play, fast });
        foreach (SpriteToggle toggle in new[] { stop, play, fast })
        {
            Set(toggle, "ToggleGroup", group);
            // The selected sprite is 4 px shorter (56 against 60) than the deselected one.
            toggle.SelectedSprite = Blank(120, 56);
            toggle.DeselectedSprite = Blank(120, 60);
        }
        // SpeedupButton shares the fast-forward toggle's collider and gets a priority one above
        // the toggle's.
        SpeedupButton speedup = fast.gameObject.AddComponent<SpeedupButton>();
        Set(speedup, "boxCollider", fast.GetComponent<BoxCollider2D>());
        speedup.Priority = HudPriority + 1;
        Set(time, "StopTimeToggle", stop);
        Set(time, "StartTimeToggle", play);
        Set(time, "SpeedUpTimeToggle", fast);
        // The hamburger hangs under TimeManager, not under TimeButtonsPanel, so the panel handed
        // to the board at Build excludes it. It sits 880 px right of screen centre.
        Set(time, "Hamburger", Button<ButtonWithDownState>("HamburgerButton", time.transform, 880, 0, null, HudPriority));
        return time;
    }

    /// <summary>
    /// The panel's origin is its top-left corner, on its edge group at the screen's left edge; its children hang
    /// below it in pixels.
    /// </summary>
    private static LeftInfoPanel LeftInfoPanel(Transform edge, Camera hudCamera)
    {
        // On the LeftHud group at (-960, 0), local y 540 puts the panel origin at the screen's
        // top-left corner (-960, 540).
        LeftInfoPanel panel = Add<LeftInfoPanel>("LeftInfoPanel", edge, 0, 540);
        Transform t = panel.transform;
        Set(panel, "HudCamera", hudCamera);
        // 600×1080 with offset (300, -540): the collider covers x 0..600 and y 0..-1080 from the
        // origin, the whole screen height.
        Set(panel, "BoxCollider", Box(panel.gameObject, 600, 1080, 300, -540));
        Set(panel, "PanelBackground", Sprite("PanelBackground", t, 300, -540, 600, 1080));
        Set(panel, "SectorTitle", Loc("SectorTitle", t, 300, -40, "ui/sector").gameObject);
        Set(panel, "NameText", Text("NameText", t, 300, -90));
        Set(panel, "FlavorText", Text("FlavorText", t, 300, -200));
        Set(panel, "InfoButton", Button<ButtonWithDownState>("InfoButton", t, 540, -40, null, HudPriority, 60, 60));
        // Each tint is written to the panel field of the same name. The People and Science colours
        // match the coin colours below.
        foreach ((string name, Color color) in new[] { ("DefaultTint", Color.grey), ("IndustryTint", Color.red), ("EcosystemsTint", Color.green), ("PeopleTint", new Color(1, 0.9f, 0.2f)), ("ScienceTint", new Color(0.2f, 0.8f, 1)), ("EventTint", new Color(1, 0.3f, 0.6f)) })
        {
            Set(panel, name, color);
        }

        TimerDock timer = Add<TimerDock>("TimerDock", t, 300, -130);
        Set(timer, "loadingBar", LoadingBar(timer.transform, 0, 0, 500));
        Set(timer, "currentTimeText", Text("TimeText", timer.transform, 0, -30));
        Set(panel, "TimerDock", timer);

        PayResourcesDock pay = Add<PayResourcesDock>("PayResourcesDock", t);
        // One confirm button is shared: PayResourcesDock holds the component and CardUpgradeDock
        // holds its game object.
        ButtonWithDownState confirm = Button<ButtonWithDownState>("ConfirmButton", pay.transform, 300, -960, null, HudPriority, 300, 80);
        Set(pay, "confirmButton", confirm);
        Set(pay, "confirmButtonText", Text("ConfirmLabel", confirm.transform));
        // Coins sit 180 px apart at x 120, 300 and 480; Coin fixes y at -850.
        Set(pay, "productionCoin", Coin("ProductionCoin", pay.transform, 120, Color.red));
        Set(pay, "peopleCoin", Coin("PeopleCoin", pay.transform, 300, new Color(1, 0.9f, 0.2f)));
        Set(pay, "scienceCoin", Coin("ScienceCoin", pay.transform, 480, new Color(0.2f, 0.8f, 1)));
        Set(panel, "PayResourcesDock", pay);

        // The dock's children at x 280 line up with the panel's centre column at 300.
        CardUpgradeDock upgrades = Add<CardUpgradeDock>("CardUpgradeDock", t, 20, -560);
        Set(upgrades, "upgradeHeader", Text("UpgradeHeader", upgrades.transform, 280, 200));
        Set(upgrades, "upgradeDescription", Text("UpgradeDescription", upgrades.transform, 280, -140));
        Set(upgrades, "upgradeBonusText", Text("UpgradeBonus", upgrades.transform, 280, -180));
        Set(upgrades, "noSpaceText", Text("NoSpaceText", upgrades.transform, 280, -220));
        Set(upgrades, "confirmButton", confirm.gameObject);
        Set(upgrades, "confirmButtonWarning", Sprite("ConfirmWarning", upgrades.transform, 280, -260, 300, 40).gameObject);
        // The prefab is built from UpgradeCardUi with no parent.
        Set(upgrades, "upgradeCardUIPrefab", Prefab(UpgradeCardUi()));
        panel.CardUpgradeDock = upgrades;

        UpgradingDock upgrading = Add<UpgradingDock>("UpgradingDock", t, 300, -500);
        Set(upgrading, "header", Text("UpgradingHeader", upgrading.transform, 0, 150));
        Set(upgrading, "upgradeCardGfx", UpgradeCardGfx(upgrading.transform));
        Set(panel, "UpgradingDock", upgrading);

        // The effects dock sits left in the panel at (40, -300). Its rows come from the EffectRow
        // prefab.
        EventEffectsDock effects = Add<EventEffectsDock>("EventEffectsDock", t, 40, -300);
        effects.EffectText = Text("EffectText", effects.transform);
        Set(effects, "Duration", Text("Duration", effects.transform, 0, 60));
        Set(effects, "EventEffectPrefab", Prefab(EffectRow()));
        Set(panel, "EventEffectsDock", effects);
        return panel;
    }

    private static CoinPriceDisplay Coin(string name, Transform parent, float x, Color color)
    {
        // Every coin sits at y -850 of its parent; only x varies.
        CoinPriceDisplay coin = Add<CoinPriceDisplay>(name, parent, x, -850);
        coin.Priority = HudPriority;
        Box(coin.gameObject, 140, 140);
        coin.FillSprite = Sprite("Fill", coin.transform, 0, 0, 140, 140);
        coin.RedSprite = Sprite("Red", coin.transform, 0, 0, 140, 140);
        coin.LineSprite = Sprite("Line", coin.transform, 0, 0, 140, 140);
        coin.MidFillSprite = Sprite("MidFill", coin.transform, 0, 0, 140, 140);
        coin.BackFillSprite = Sprite("BackFill", coin.transform, 0, 0, 140, 140);
        // The partition holds one line from the coin centre to 70 px above it.
        coin.Partition = Obj("Partition", coin.transform);
        Sprite("PartitionLine", coin.Partition.transform, 0, 35, 4, 70);
        coin.Text = Text("Amount", coin.transform);
        coin.Color = color;
        coin.ColorFaded = Color.grey;
        coin.ColorFadedDark = Color.black;
        coin.Particles = Add<CoinParticles>("CoinParticles", coin.transform);
        // The ParticleSystem is added to the CoinParticles object at build time.
        coin.Particles.Particles = coin.Particles.gameObject.AddComponent<ParticleSystem>();
        return coin;
    }

    private static UpgradeCardUI UpgradeCardUi()
    {
        UpgradeCardUI card = Add<UpgradeCardUI>("UpgradeCardUI", null);
        // Built with no parent, so its layer is set to UiLayer directly, the same layer given to
        // the HUD camera.
        card.gameObject.layer = UiLayer;
        card.Priority = HudPriority;
        Set(card, "boxCollider", Box(card.gameObject, Utility.CardWidth, Utility.CardHeight));
        Set(card, "highlight", Sprite("Highlight", card.transform, 0, 0, Utility.CardWidth + 20, Utility.CardHeight + 20));
        Set(card, "upgradeCardGfx", UpgradeCardGfx(card.transform));
        return card;
    }

    private static EventEffectUI EffectRow()
    {
        EventEffectUI row = Add<EventEffectUI>("EffectRow", null);
        // The row and both of its prefabs are built with no parent, so each is put on UiLayer on
        // its own.
        row.gameObject.layer = UiLayer;
        Set(row, "EffectText", Text("EffectText", row.transform));
        SpriteRenderer icon = Sprite("EffectIcon", null, 0, 0, 50, 50);
        icon.gameObject.layer = UiLayer;
        Set(row, "EffectIconPrefab", Prefab(icon));
        TextMeshPro number = Text("EffectNumber", null);
        number.gameObject.layer = UiLayer;
        Set(row, "NumberTextPrefab", Prefab(number));
        return row;
    }

    private static TippingPointPopup TippingPointPopup(Transform hud)
    {
        TippingPointPopup popup = Add<TippingPointPopup>("TippingPointPopup", hud);
        popup.Priority = PopupPriority;
        // The popup starts at zero scale and, below, inactive.
        popup.transform.localScale = Vector3.zero;
        Set(popup, "BoxCollider", Box(popup.gameObject, 1000, 700));
        Sprite("PopupBackground", popup.transform, 0, 0, 1000, 700);
        Loc("TippingPointTitle", popup.transform, 150, 250, "ui/tipping_point");
        EventCard card = EventCardObject(popup.transform);
        card.transform.localPosition = new Vector3(-300, 0);
        Set(popup, "eventCard", card);
        popup.DescriptionText = Loc("TippingPointText", popup.transform, 150, 100, "tipping_points/tipping_point_0");
        // The popup's buttons use PopupPriority + 5, above the popup's own collider.
        popup.InfoButton = Button<ButtonWithDownState>("TippingPointInfoButton", popup.transform, 150, -150, null, PopupPriority + 5, 200, 60, "ui/encyclopedia");
        Button<ButtonWithDownState>("TippingPointCloseButton", popup.transform, 150, -270, popup.Close, PopupPriority + 5, 200, 60, "ui/close");
        popup.gameObject.SetActive(false);
        return popup;
    }

    private static NewCardNotification NewCardNotification(Transform hud)
    {
        NewCardNotification notification = Add<NewCardNotification>("NewCardNotification", hud, 0, 350);
        Box(notification.gameObject, 500, 100);
        Set(notification, "alphaGroup", notification.gameObject.AddComponent<AlphaGroup>());
        Sprite("NoticeBackground", notification.transform, 0, 0, 500, 100);
        Loc("NoticeText", notification.transform, 0, 0, "ui/new_card");
        notification.gameObject.SetActive(false);
        return notification;
    }

    private static PauseMenu PauseMenu(Transform hud, Camera hudCamera, GameObject hamburger)
    {
        // 600 px wide at x 660, the menu spans 360..960, the right part of a 1920 px screen.
        PauseMenu menu = Add<PauseMenu>("PauseMenu", hud, 660, 0);
        menu.Priority = PauseMenuPriority;
        Transform t = menu.transform;
        Set(menu, "BoxCollider", Box(menu.gameObject, 600, 1080));
        Set(menu, "HudCamera", hudCamera);
        // At -660 from the menu, this 1920×1080 sprite sits on the HUD origin and covers the whole
        // screen.
        Set(menu, "BgBlack", Sprite("BgBlack", t, -660, 0, 1920, 1080));
        menu.HamburgerMenu = hamburger;
        menu.LoadingIcon = Sprite("LoadingIcon", t, 0, -450, 60, 60).gameObject;
        menu.LoadingIcon.SetActive(false);
        menu.ButtonsWrapper = Obj("PauseButtons", t);
        Transform buttons = menu.ButtonsWrapper.transform;
        // Six buttons 120 px apart from y 300 down to -300, all at PauseButtonPriority.
        Button<ButtonWithDownState>("ResumeButton", buttons, 0, 300, menu.BackToGame, PauseButtonPriority, 400, 80, "ui/resume");
        Button<ButtonWithDownState>("RestartButton", buttons, 0, 180, menu.RestartGame, PauseButtonPriority, 400, 80, "ui/restart");
        Button<ButtonWithDownState>("EncyclopediaButton", buttons, 0, 60, menu.ShowEncyclopedia, PauseButtonPriority, 400, 80, "ui/encyclopedia");
        Button<ButtonWithDownState>("HelpButton", buttons, 0, -60, menu.ShowHelp, PauseButtonPriority, 400, 80, "ui/help");
        menu.AchievementsButton = Button<ButtonWithDownState>("AchievementsButton", buttons, 0, -180, menu.ShowAchievements, PauseButtonPriority, 400, 80, "ui/achievements");
        Button<ButtonWithDownState>("MenuButton", buttons, 0, -300, menu.ExitToMenu, PauseButtonPriority, 400, 80, "ui/exit_to_menu");
        return menu;
    }

    /// <summary>
    /// The end screen, which slides in from the left when shown.
    /// </summary>
    private static GameEndManager GameEnd(Transform hud)
    {
        GameEndManager end = Add<GameEndManager>("GameEnd", hud);
        Transform t = end.transform;
        Set(end, "bg", Sprite("GameEndBackground", t, 0, 0, 1920, 1080));
        // The end card's anchor sits 500 left of centre, and the texts are placed in a column at x
        // 200.
        Set(end, "cardTransform", Obj("EndCard", t, -500, 0).transform);
        Set(end, "youWinLose", Text("YouWinLose", t, 200, 400));
        Set(end, "topText", Text("TopText", t, 200, 300));
        Set(end, "divider1", Sprite("Divider1", t, 200, 250, 800, 4));
        Set(end, "bottomText", Text("BottomText", t, 200, 150));
        Set(end, "seasonsText", Text("SeasonsText", t, 200, 50));
        Set(end, "divider2", Sprite("Divider2", t, 200, 0, 800, 4));
        Set(end, "tipTextfield", Text("TipText", t, 200, -100));
        Set(end, "HcModeIndicator", Loc("EndHardcoreIndicator", t, 200, 470, "ui/hardcore_indicator").gameObject);
        Set(end, "WinColor", Color.green);
        Set(end, "LoseColor", Color.red);
        // The eye button's icon alternates between a 60×60 and a 60×40 blank sprite through
        // SpriteSwitcher.
        ButtonWithDownState eye = Button<ButtonWithDownState>("EyeButton", t, 850, 450, end.SwitchToEye, MenuButtonPriority, 80, 80);
        SpriteSwitcher switcher = Sprite("EyeIcon", eye.transform, 0, 0, 60, 60).gameObject.AddComponent<SpriteSwitcher>();
        switcher.Sprite1 = Blank(60, 60);
        switcher.Sprite2 = Blank(60, 40);
        Set(end, "eyeButton", eye);
        Set(end, "share", Button<ButtonWithDownState>("ShareButton", t, 200, -300, end.ShareScreenshot, MenuButtonPriority, 300, 80, "ui/share"));
        Set(end, "leaderboards", Button<ButtonWithDownState>("LeaderboardsButton", t, 550, -300, end.ShowLeaderboards, MenuButtonPriority, 300, 80, "ui/leaderboards"));
        Button<ButtonWithDownState>("PlayAgainButton", t, -150, -420, end.PlayAgain, MenuButtonPriority, 300, 80, "ui/play_again");
        Button<ButtonWithDownState>("BackToMenuButton", t, 200, -420, end.BackToMain, MenuButtonPriority, 300, 80, "ui/main_menu");
        end.gameObject.AddComponent<SlideOnEnable>();
        // The screen starts inactive; it appears only when activated.
        end.gameObject.SetActive(false);
        return end;
    }

    private static CardSnapshotUtil Snapshots(Transform world)
    {
        CardSnapshotUtil snapshots = Add<CardSnapshotUtil>("CardSnapshotUtil", world);
        // The snapshot prefab is sized by the width and height fields of the component itself.
        snapshots.SnapshopPrefab = Prefab(Sprite("Snapshot", null, 0, 0, snapshots.width, snapshots.height)).gameObject;
        // The render camera is on the RenderMe layer. It is disabled, so Unity never renders it by
        // itself each frame.
        snapshots.RenderCamera = Camera("RenderCamera", snapshots.transform, 0, 0, -1, true, LayerMask.NameToLayer("RenderMe"));
        snapshots.RenderCamera.enabled = false;
        return snapshots;
    }

    /// <summary>
    /// One source per clip in the order of SoundManager.GetClipId, plus the music loops.
    /// </summary>
    private static SoundManager Sound()
    {
        SoundManager sound = Add<SoundManager>("SoundManager");
        List<AudioClip> clips = new List<AudioClip>();
        List<AudioSource> sources = new List<AudioSource>();
        // Enum.GetValues returns the members sorted by value. Indexing sources with
        // (int)EAudioClip below works only while the values run 0, 1, 2… without gaps.
        foreach (EAudioClip clip in System.Enum.GetValues(typeof(EAudioClip)))
        {
            // Each source loads the clip named after the enum member; all sources, clips and
            // music, use MusicVolume.
            sources.Add(Source("clip " + clip, sound.transform, clip.ToString(), SoundManager.MusicVolume));
            // sources[^1] is the source just added.
            clips.Add(sources[^1].clip);
        }
        sound.Clips = clips.ToArray();
        sound.Sources = sources.ToArray();
        sound.ChillLoop = Source("ChillLoop", sound.transform, "M_Amb_Loop", SoundManager.MusicVolume);
        sound.IntenseLoop = Source("IntenseLoop", sound.transform, "M_beat_intense_Loop", SoundManager.MusicVolume);
        sound.ChillLoopHC = Source("ChillLoopHC", sound.transform, "M_Amb_Loop_HC", SoundManager.MusicVolume);
        sound.MidLoopHC = Source("MidLoopHC", sound.transform, "M_Mid_Loop_HC", SoundManager.MusicVolume);
        sound.IntenseLoopHC = Source("IntenseLoopHC", sound.transform, "M_beat_intense_Loop_HC", SoundManager.MusicVolume);
        foreach (AudioSource music in new[] { sound.ChillLoop, sound.IntenseLoop, sound.ChillLoopHC, sound.MidLoopHC, sound.IntenseLoopHC })
        {
            music.Play(); // the music loops play on awake
        }
        // This takes G_Money_Spent_01 and the two after it, then G_Money_Spent_04 and the three
        // after it. Those members must stay consecutive in the enum.
        sound.CoinPay = sources.GetRange((int)EAudioClip.G_Money_Spent_01, 3).ToArray();
        sound.CoinPayMore = sources.GetRange((int)EAudioClip.G_Money_Spent_04, 4).ToArray();
        sound.CardSelect = new[] { sources[(int)EAudioClip.I_Select], sources[(int)EAudioClip.I_Select_field_or_card] };
        return sound;
    }

    /// <summary>
    /// The intro: welcome and coins; then only industry can be picked and the tutorial waits while
    /// the player buys its first card (until the info panel closes); then the build, the
    /// emissions bar and the goal. Build wires the parts that call the GameManager.
    /// </summary>
    private static TutorialManager Tutorial(Transform world, Transform hud, Camera mainCamera, TimeManager time,
        SectorCard industry, LeftInfoPanel leftInfoPanel)
    {
        TutorialManager tutorial = Add<TutorialManager>("TutorialManager", world);
        // The tutorial gets priority 99, just below the pause menu's 100.
        tutorial.Priority = TutorialPriority;
        Transform t = tutorial.transform;
        tutorial.CameraMovement = mainCamera.GetComponent<CameraMovement>();
        tutorial.TimeManager = time;
        // A 20000-unit square overlay covers the whole board area.
        tutorial.WorldOverlay = Sprite("WorldOverlay", t, 0, 0, 20000, 20000).gameObject;
        // The masks are built at 1×1 units.
        tutorial.Mask = Sprite("Mask", t, 0, 0, 1, 1).gameObject;
        tutorial.Mask2 = Sprite("Mask2", t, 0, 0, 1, 1).gameObject;
        tutorial.Bee = Bee("Bee", t);
        // A full 1920×1080 overlay on the HUD, hidden at start, with its mask as a child.
        tutorial.HudOverlay = Sprite("HudOverlay", hud, 0, 0, 1920, 1080).gameObject;
        tutorial.HudOverlay.SetActive(false);
        tutorial.MaskHud = Sprite("MaskHud", tutorial.HudOverlay.transform, 0, 0, 1, 1).gameObject;
        tutorial.BeeHud = Bee("BeeHud", hud);
        tutorial.BeeHud.SetActive(false);
        // The arrow sits one grid cell above the industry sector.
        tutorial.IndustryArrow = Sprite("IndustryArrow", t, industry.transform.position.x, industry.transform.position.y + GridY, 80, 120);

        Vector3 cardSize = new Vector3(Utility.CardWidth, Utility.CardHeight, 1);
        // Every step's text and mask are placed one cell above the industry sector.
        Vector3 top = industry.transform.position + Vector3.up * GridY;
        TutorialPart welcome = Part(t, "tutorial/intro_1", top, cardSize * 3f);
        TutorialPart coins = Part(t, "tutorial/intro_3", top, cardSize * 3f);
        // Only the coins step sets a camera target, the industry sector.
        coins.TargetCam = industry.transform;
        TutorialPart build = Part(t, "tutorial/intro_4", top, cardSize * 3f);
        // The build step shows the arrow, pauses the tutorial and starts the timer. Opening the
        // info panel hides the arrow, and closing it resumes the tutorial. These panel listeners
        // are never removed here, so they fire on every open and close.
        build.OnEnd.AddListener(tutorial.ShowIndustryArrow);
        build.OnEnd.AddListener(tutorial.PauseTutorials);
        build.OnEnd.AddListener(time.StartTimer);
        leftInfoPanel.OnOpenEvent.AddListener(tutorial.HideIndustryArrow);
        leftInfoPanel.OnHideEvent.AddListener(tutorial.ResumeTutorials);
        // Steps run in the order of the Parts array, not by the number in their terms, so intro_2
        // comes fourth.
        TutorialPart building = Part(t, "tutorial/intro_2", top, cardSize * 3f);
        // This mask is 4158 × 200, the emissions bar's built width.
        TutorialPart emissionsBar = Part(t, "tutorial/intro_5", top, new Vector3(4158, 200, 1));
        TutorialPart win = Part(t, "tutorial/intro_6", top, cardSize * 3f);
        tutorial.Parts = new[] { welcome, coins, build, building, emissionsBar, win };

        // The extra step sets use a one-card mask, except the hardcore intro, which uses three
        // times the card size.
        tutorial.EventParts = new[] { Part(t, "tutorial/event_1", top, cardSize), Part(t, "tutorial/event_2", top, cardSize) };
        tutorial.PplParts = new[] { Part(t, "tutorial/starving_1", top, cardSize) };
        tutorial.DestroyParts = new[] { Part(t, "tutorial/destroy_1", top, cardSize), Part(t, "tutorial/destroy_2", top, cardSize) };
        tutorial.WinParts = new[] { Part(t, "tutorial/win_1", top, cardSize) };
        tutorial.HCIntroParts = new[] { Part(t, "tutorial/hc_intro_1", top, cardSize * 3f), Part(t, "tutorial/hc_intro_2", top, cardSize * 3f) };
        tutorial.HCDestroyParts = new[] { Part(t, "tutorial/hc_destroy_1", top, cardSize) };
        return tutorial;
    }

    /// <summary>
    /// The tutorial's bee: its wings flap (a looping sprite animation) and its eyes blink now and
    /// then to an extra frame.
    /// </summary>
    private static GameObject Bee(string name, Transform parent)
    {
        SpriteRenderer bee = Sprite(name, parent, 0, 0, 80, 80);
        // The wing animation alternates an 80×80 and an 80×70 frame.
        bee.gameObject.AddComponent<SpriteAnim>().Sprites = new[] { Blank(80, 80), Blank(80, 70) };
        SpriteRenderer eyes = Sprite(name + "Eyes", bee.transform, 10, 10, 30, 12);
        SimpleAnimator blink = eyes.gameObject.AddComponent<SimpleAnimator>();
        Set(blink, "SpriteRenderer", eyes);
        Set(blink, "DefaultFrame", Blank(30, 12));
        // The blink's extra frame is 2 px high against the 12 px default.
        Set(blink, "ExtraFrame", Blank(30, 2));
        return bee.gameObject;
    }

    /// <summary>
    /// A tutorial step: its text, named TutorialText like all of them, is clicked (OnMouseUp
    /// through its collider) to go on.
    /// </summary>
    private static TutorialPart Part(Transform parent, string term, Vector3 position, Vector3 maskScale)
    {
        // The text sits at z -100 under the given parent.
        TutorialText text = Add<TutorialText>("TutorialText", parent, position.x, position.y, -100);
        text.Term = term;
        // The TextMeshPro component is added here, and Localize is added after it.
        text.gameObject.AddComponent<TextMeshPro>();
        text.Localize = text.gameObject.AddComponent<I2.Loc.Localize>();
        // A 900×200 collider takes the click.
        Box(text.gameObject, 900, 200);
        // Each step's text starts inactive.
        text.gameObject.SetActive(false);
        // Each step gets its own new OnEnd event, so Build and Tutorial can add listeners to it.
        return new TutorialPart
        {
            Text = text,
            MaskPos = position,
            MaskScale1 = maskScale,
            OnEnd = new UnityEngine.Events.UnityEvent(),
        };
    }

    private static DebugCanvas DebugPanels(Transform hud)
    {
        // On the BottomHud group at (0, -500), the debug canvas sits 900 px left of centre.
        DebugCanvas canvas = Add<DebugCanvas>("DebugCanvas", hud, -900, 0);
        UiButton("DebugToggleButton", canvas.transform, canvas.ShowHide);
        canvas.DebugPanel = Obj("DebugPanel", canvas.transform);
        Transform panel = canvas.DebugPanel.transform;
        TMP_InputField cardId = Add<TMP_InputField>("CardIdInput", panel);
        TMP_InputField eventId = Add<TMP_InputField>("EventIdInput", panel);
        // The lambdas capture the input fields, so the spawn calls read them when clicked.
        UiButton("SpawnCardButton", panel, () => canvas.SpawnCard(cardId));
        UiButton("SpawnEventButton", panel, () => canvas.SpawnEvent(eventId));
        UiButton("AddResourcesButton", panel, canvas.AddResources);
        // The debug panel is hidden until the toggle button shows it.
        canvas.DebugPanel.SetActive(false);

        // The achievements debug canvas sits at the bottom group's origin.
        DebugAchievementsCanvas achievements = Add<DebugAchievementsCanvas>("DebugAchievementsCanvas", hud, 0, 0);
        achievements.CanvasGroup = achievements.gameObject.AddComponent<CanvasGroup>();
        achievements.DebugText = Add<TextMeshProUGUI>("DebugAchievementsText", achievements.transform);
        return canvas;
    }
}
