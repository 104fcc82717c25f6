// The host's part of the game: builds the scene that Unity would load (blank placeholders for art,
// the settings from src/Data, the prefabs under an inactive root), runs its frames of 1/60 s, turns
// mouse commands in world units into input, and prints what the screen would show. Not part of the
// game; the tests build their scene with it too.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Rendering;

/// <summary>
/// Build is how a ready scene is made; a Scene made with new has every field null until Populate
/// fills them. The public fields are the handles that Show and the input methods read.
/// </summary>
public class Scene
{
    /// <summary>
    /// One frame's time step. Wait turns seconds into a count of these, so Wait(1) runs 60 frames.
    /// </summary>
    public const float FrameTime = 1f / 60;

    public GameManager gameManager;
    public Grid grid;
    public Camera camera;
    public FlipBoxAnimation flipBoxAnimation;
    /// <summary>
    /// whitePanel and blackPanel are filled through MakeHand's out parameters, and Show prints
    /// their position and scale.
    /// </summary>
    public DockToScreenBounds whitePanel;
    public DockToScreenBounds blackPanel;
    /// <summary>
    /// The Mountain, Forest and Lake pools, in that order, which is also the order Show lists them
    /// in.
    /// </summary>
    public Land[] pools;
    public MoveInACircle orbiter;

    /// <summary>
    /// One material that every buff indicator's text uses as its shared font material, on pools and
    /// prefab templates alike.
    /// </summary>
    private readonly Material indicatorMaterial = new Material();

    /// <summary>
    /// Builds the scene under an inactive root, as a scene file holds it, then wakes it all at once.
    /// </summary>
    public static Scene Build(int seed = 1)
    {
        PlayerLoop.Reset();
        // Seeding here, before any object exists, gives two builds with the same seed the same
        // Random.Range sequence from the start.
        UnityEngine.Random.InitState(seed);
        var scene = new Scene();
        var root = new GameObject("Scene");
        // The root stays inactive while Populate wires every field, so no Awake runs on a
        // half-filled component. SetActive(true) then awakes each behaviour under the root once,
        // taking each object's components before its children.
        root.SetActive(false);
        scene.Populate(root);
        root.SetActive(true);
        return scene;
    }

    private void Populate(GameObject root)
    {
        // Prefabs is a separate root, not under the scene root, and it stays inactive. The
        // templates built under it are never awoken and never returned by FindObjectsOfType; their
        // copies wake once they come under an active parent.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var cameraData = Load<CameraData>("CameraData");
        var gridData = Load<GridData>("GridData");

        // The camera starts at the same point as cameraGamePosition below, with CameraData's
        // maxCameraSize as its size.
        var cameraObject = Child("Main Camera", root, 3.3f, 2.2f, -10);
        camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = cameraData.maxCameraSize;
        var cameraController = cameraObject.AddComponent<CameraController>();
        cameraController.cameraData = cameraData;
        cameraController.cameraTransform = cameraObject.transform;
        cameraController.scrollLerpSpeed = 10;
        cameraController.scrollSpeed = 1;

        var emptyTile = MakeTile<EmptyTile>("EmptyTile", prefabs, 0, 0);
        var emptyTileSprite = Child("Sprite", emptyTile.gameObject);
        emptyTile.spriteRenderer = emptyTileSprite.AddComponent<SpriteRenderer>();
        emptyTile.spriteRenderer.sprite = new Sprite(Vector3.one);
        emptyTile.spriteRendererAnimator = emptyTileSprite.AddComponent<Animator>();
        // The grid's data receives the empty tile template before GenerateGrid runs below.
        gridData.tilePrefab = emptyTile.gameObject;

        grid = Child("Grid", root).AddComponent<Grid>();
        grid.gridData = gridData;
        grid.gridParent = Child("Board", root).transform;
        // A 7 by 5 rectangle plus two single cells at (2, 5) and (4, 5), which lie on either side
        // of the monument's cell (3, 5).
        grid.tileRectangleX = 7;
        grid.tileRectangleY = 5;
        grid.individualTilePositions.Add(new Grid.GridTuple { x = 2, y = 5 });
        grid.individualTilePositions.Add(new Grid.GridTuple { x = 4, y = 5 });
        grid.tileToPlace = MakeTile<Monument>("Monument", prefabs, 0, 0);
        grid.placeTileAt = new Vector2(3, 5);
        // GenerateGrid runs before PlaceTile, and both run while the root is still inactive,
        // before any Awake.
        grid.GenerateGrid();
        grid.PlaceTile();

        // Unlike the templates, the pools are live tiles under the scene root, in a column at
        // local x = -2 with y = 3.3, 2.2 and 1.1.
        pools = new[] { MakePool(Land.LandType.Mountain, root, 3.3f), MakePool(Land.LandType.Forest, root, 2.2f), MakePool(Land.LandType.Lake, root, 1.1f) };
        Child("GrabManager", root).AddComponent<GrabManager>();
        orbiter = Child("Orbiter", root, 9, 0).AddComponent<MoveInACircle>();
        orbiter.speed = 0.5f;
        orbiter.radius = 9;

        var managers = Child("GameManager", root);
        gameManager = managers.AddComponent<GameManager>();
        // GameFlow receives only the manager; the manager's other references are set below, all
        // before the root wakes.
        managers.AddComponent<GameFlow>().gameManager = gameManager;
        gameManager.creatureGenerator = managers.AddComponent<CreatureGenerator>();
        gameManager.creatureGenerator.data = Load<CreatureGeneratorData>("CreatureGeneratorData");
        gameManager.gameData = Load<GameData>("GameData");
        gameManager.cameraData = cameraData;
        gameManager.creaturePrefab = MakeCreature(prefabs);
        // The white hand docks at the bottom with its hidden slots 12 units to the left. The black
        // hand docks at the top with its hidden slots 12 units to the right.
        gameManager.whiteTileHolster = MakeHand("White", DockToScreenBounds.DockAnchor.Bottom, -12, cameraData, root, out whitePanel, out gameManager.whiteDock);
        gameManager.blackTileHolster = MakeHand("Black", DockToScreenBounds.DockAnchor.Top, 12, cameraData, root, out blackPanel, out gameManager.blackDock);
        gameManager.playIntro = true;
        // The menu position looks at y = -12, where the Canvas is placed below, and the game
        // position is where the camera starts.
        gameManager.cameraMenuPosition = new Vector3(3.3f, -12, -10);
        gameManager.cameraGamePosition = new Vector3(3.3f, 2.2f, -10);
        gameManager.introLightTime = 1;
        gameManager.introLightEaseLighten = Ease.InOutQuad;
        gameManager.introLightEaseDarken = Ease.InQuad;
        gameManager.globalLight = Child("Global Light", root).AddComponent<Light2D>();
        gameManager.globalLightIntensity = 1;
        gameManager.overheadLight = Child("Overhead Light", root).AddComponent<Light2D>();
        gameManager.overheadLightIntensity = 0.8f;
        gameManager.whiteUILight = Child("White UI Light", root).AddComponent<Light2D>();
        gameManager.whiteUILightIntensity = 0.6f;
        gameManager.blackUILight = Child("Black UI Light", root).AddComponent<Light2D>();
        gameManager.blackUILightIntensity = 0.6f;
        gameManager.UILightIntensity = 0.6f;

        var canvas = Child("Canvas", root, 3.3f, -12);
        // Passing typeof(RectTransform) gives the menu a RectTransform, which the cast below
        // needs; Child would give it a plain Transform.
        var menu = new GameObject("Menu", typeof(RectTransform));
        // Setting the parent keeps the world position, so the local position becomes (0, 0, 0) -
        // (3.3, -12, 0) = (-3.3, 12, 0). Two lines on, anchoredPosition sets x and y to the hidden
        // (0, -10) and keeps z, which leaves the menu at (3.3, -22) in the world.
        menu.transform.parent = canvas.transform;
        gameManager.canvasRoot = (RectTransform)menu.transform;
        gameManager.canvasHiddenPosition = new Vector2(0, -10);
        gameManager.canvasRoot.anchoredPosition = gameManager.canvasHiddenPosition;
        gameManager.canvasRevealTime = 0.5f;
        gameManager.canvasRevealEase = Ease.OutBack;
        gameManager.canvasHideEase = Ease.InQuad;
        var button = Child("Play Button", menu);
        button.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
        var playButton = button.AddComponent<PlayButton>();
        playButton.animator = button.AddComponent<Animator>();
        // The event is made here with GameManager.GUI_ClickPlay as its listener, so invoking
        // onClickPlay reaches the manager.
        playButton.onClickPlay = new UnityEvent();
        playButton.onClickPlay.AddListener(gameManager.GUI_ClickPlay);

        // The flip box starts at (-12, 0), which is also its own hiddenPosition.
        var box = Child("Flip Box", root, -12, 0);
        gameManager.flipBox = box.AddComponent<FlipBox>();
        gameManager.flipBox.flipBoxAnimator = box.AddComponent<Animator>();
        gameManager.flipBox.tweenTime = 0.5f;
        gameManager.flipBox.tweenIn = Ease.OutQuad;
        gameManager.flipBox.tweenOut = Ease.InQuad;
        gameManager.flipBox.hiddenPosition = new Vector3(-12, 0, 0);
        flipBoxAnimation = box.AddComponent<FlipBoxAnimation>();
        flipBoxAnimation.flipBox = gameManager.flipBox;
        // FlipBoxAnimation drives the same Animator as the FlipBox rather than one of its own.
        flipBoxAnimation.animator = gameManager.flipBox.flipBoxAnimator;
        flipBoxAnimation.clipLength = 1;
    }

    /// <summary>
    /// Reads Data/&lt;name&gt;.json next to the running program into a fresh instance. A missing
    /// file throws from File.ReadAllText, and FromJsonOverwrite leaves any field the JSON does not
    /// name at its default.
    /// </summary>
    private static T Load<T>(string name) where T : ScriptableObject, new()
    {
        var data = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".json")), data);
        return data;
    }

    /// <summary>
    /// The parent is set first and localPosition after it. Setting parent keeps the world position,
    /// so this order makes the local position exactly (x, y, z) wherever the parent stands.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent.transform;
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>
    /// Every kind of tile (Land, Creature, EmptyTile, Monument) gets the same parts here: a click
    /// collider, a sorting group on "Tiles", a border animator, a soft border and a buff indicator
    /// with its light and text.
    /// </summary>
    private T MakeTile<T>(string name, GameObject parent, float x, float y) where T : Tile
    {
        var gameObject = Child(name, parent, x, y);
        var tile = gameObject.AddComponent<T>();
        tile.clickCollider = gameObject.AddComponent<BoxCollider2D>();
        tile.sortingGroup = gameObject.AddComponent<SortingGroup>();
        tile.tileSortingLayerName = tile.sortingGroup.sortingLayerName = "Tiles";
        tile.grabbingSortingLayerName = "Grabbing";
        tile.borderLightAnimator = Child("Border", gameObject).AddComponent<Animator>();
        tile.softBorder = Child("Soft Border", gameObject);

        var indicator = Child("Buff Indicator", gameObject);
        tile.buffIndicator = indicator.AddComponent<BuffIndicator>();
        tile.buffIndicator.hoverLight = indicator.AddComponent<Light2D>();
        tile.buffIndicator.textMeshPro = Child("Text", indicator).AddComponent<TextMeshPro>();
        tile.buffIndicator.textMeshPro.fontSharedMaterial = indicatorMaterial;
        tile.buffIndicator.showHideTweenDuration = 0.2f;
        tile.buffIndicator.targetLightIntensity = 1;
        tile.buffIndicator.showEase = Ease.OutBack;
        tile.buffIndicator.hideEase = Ease.InQuad;
        return tile;
    }

    private Land MakePool(Land.LandType landType, GameObject root, float y)
    {
        // Pool names read "Mountain Pool" and so on, since the enum value prints as its name.
        var pool = MakeTile<Land>(landType + " Pool", root, -2, y);
        pool.landType = landType;
        pool.isPool = true;
        pool.levelTwoGold = Child("Level Two Gold", pool.gameObject);
        pool.levelThreeGold = Child("Level Three Gold", pool.gameObject);
        pool.iconGold = Child("Icon Gold", pool.gameObject);
        // All three gold children start inactive, so Describe reads a fresh pool as level 1 with
        // no gold: 1 + 0 + 0.
        pool.levelTwoGold.SetActive(false);
        pool.levelThreeGold.SetActive(false);
        pool.iconGold.SetActive(false);
        return pool;
    }

    private Creature MakeCreature(GameObject prefabs)
    {
        var creature = MakeTile<Creature>("Creature", prefabs, 0, 0);
        creature.canBeGrabbed = true;
        creature.creatureAnimator = creature.gameObject.AddComponent<Animator>();
        creature.gameObject.AddComponent<CreatureAnimation>().animator = creature.creatureAnimator;
        creature.UISortingLayerName = "UI";
        creature.blackRotation = 180;
        // The template's own scale is set to dockedScale as well. Instantiate copies public fields
        // such as localScale, so creatures made from it start at 0.8 by 0.8.
        creature.dockedScale = creature.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        // The six land icons and eight power texts all hang under Flip, the transform kept in
        // flipTransform. Describe reads only the four white-side power texts.
        var flip = Child("Flip", creature.gameObject);
        creature.flipTransform = flip.transform;
        creature.mountainIconBlackSide = Child("Mountain Icon Black", flip);
        creature.forestIconBlackSide = Child("Forest Icon Black", flip);
        creature.lakeIconBlackSide = Child("Lake Icon Black", flip);
        creature.mountainIconWhiteSide = Child("Mountain Icon White", flip);
        creature.forestIconWhiteSide = Child("Forest Icon White", flip);
        creature.lakeIconWhiteSide = Child("Lake Icon White", flip);
        creature.topPowerTextWhite = Child("Top White", flip).AddComponent<TextMeshPro>();
        creature.topPowerTextBlack = Child("Top Black", flip).AddComponent<TextMeshPro>();
        creature.bottomPowerTextWhite = Child("Bottom White", flip).AddComponent<TextMeshPro>();
        creature.bottomPowerTextBlack = Child("Bottom Black", flip).AddComponent<TextMeshPro>();
        creature.leftPowerTextWhite = Child("Left White", flip).AddComponent<TextMeshPro>();
        creature.leftPowerTextBlack = Child("Left Black", flip).AddComponent<TextMeshPro>();
        creature.rightPowerTextWhite = Child("Right White", flip).AddComponent<TextMeshPro>();
        creature.rightPowerTextBlack = Child("Right Black", flip).AddComponent<TextMeshPro>();
        return creature;
    }

    /// <summary>
    /// A screen-docked panel holding a side's hand, five slots side by side, and its dock lid.
    /// </summary>
    private TileHolster MakeHand(string side, DockToScreenBounds.DockAnchor anchor, float hiddenOffset, CameraData cameraData,
                                 GameObject root, out DockToScreenBounds panel, out Dock dock)
    {
        var panelObject = Child(side + " Panel", root, 0, 0, -1);
        panel = panelObject.AddComponent<DockToScreenBounds>();
        panel.cameraData = cameraData;
        panel.dockingTransform = panelObject.transform;
        panel.dockAnchor = anchor;
        panel.dockingSprite = Child("Background", panelObject).AddComponent<SpriteRenderer>();
        panel.dockingSprite.sprite = new Sprite(new Vector3(20, 1.6f, 0));

        var holster = Child(side + " Holster", panelObject).AddComponent<TileHolster>();
        var tiles = Child("Tiles", holster.gameObject);
        holster.tileParent = tiles.transform;
        // Slot i sits at local x = -2.4 + 1.2 i, so the five docked slots are at -2.4, -1.2, 0,
        // 1.2 and 2.4. Each hidden slot is shifted by hiddenOffset, so the white hand's hidden
        // slots run from -14.4 to -9.6.
        for (int i = 0; i < 5; i++)
        {
            holster.dockedCardPositions.Add(Child("Slot " + i, tiles, -2.4f + 1.2f * i).transform);
            holster.hiddenCardPositions.Add(Child("Hidden Slot " + i, tiles, -2.4f + 1.2f * i + hiddenOffset).transform);
        }
        holster.showTilesEase = Ease.OutBack;
        holster.showHideTime = 0.5f;
        holster.startDelay = 0.1f;

        var dockObject = Child(side + " Dock", panelObject);
        dock = dockObject.AddComponent<Dock>();
        dock.lidTransform = Child("Lid", dockObject).transform;
        // The lid's hidden point is hiddenOffset along x and its shown point is 0. Show's lid x
        // therefore reads 0 when the lid is shown and -12 or 12 when it is fully hidden.
        dock.lidHiddenPosition = Child("Lid Hidden", dockObject, hiddenOffset).transform;
        dock.lidShownPosition = Child("Lid Shown", dockObject).transform;
        dock.lidShowHideTime = 0.3f;
        dock.lidShowEase = Ease.OutQuad;
        dock.lidHideEase = Ease.InQuad;
        return holster;
    }

    /* --- The frames and the mouse --- */
    public void Frame()
    {
        // Every change of time in the scene passes through this one call, always with the fixed
        // step.
        PlayerLoop.RunFrame(FrameTime);
    }

    public void Wait(float seconds)
    {
        // The frame count is seconds / FrameTime rounded by Math.Round. Wait(0.5) runs 30 frames,
        // Wait(0.01) runs 1 because 0.6 rounds up, and Wait(0.008) or any negative time runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Frame();
        }
    }

    public void Move(float x, float y)
    {
        // The world point is turned into screen space by the camera as it stands now, so the same
        // world point can land somewhere else once the camera has moved.
        Input.mousePosition = camera.WorldToScreenPoint(new Vector3(x, y, 0));
        Frame();
    }

    public void Click(float x, float y)
    {
        // A click spans three frames: the pointer arrives, the button is held for one frame, then
        // it is released for one.
        Move(x, y);
        Input.mouseButtonHeld = true;
        Frame();
        Input.mouseButtonHeld = false;
        Frame();
    }

    /// <summary>
    /// Press, ten frames of motion, release, and one frame more, as Unity draws the next frame after
    /// the drop; both points are taken in the view at the start.
    /// </summary>
    public void Drag(float x1, float y1, float x2, float y2)
    {
        Vector3 from = camera.WorldToScreenPoint(new Vector3(x1, y1, 0));
        Vector3 to = camera.WorldToScreenPoint(new Vector3(x2, y2, 0));
        // The pointer first rests on the start point for a frame, and the button goes down on the
        // next frame, before any motion.
        Input.mousePosition = from;
        Frame();
        Input.mouseButtonHeld = true;
        Frame();
        // Step i moves the pointer i tenths of the way and reaches the end point on the tenth
        // step. Counting the frames before and after, a drag takes 14 frames.
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = from + (to - from) * (i / 10f);
            Frame();
        }
        Input.mouseButtonHeld = false;
        Frame();
        Frame();
    }

    public void Scroll(float delta)
    {
        Input.mouseScrollDelta = new Vector2(0, delta);
        Frame();
    }

    /// <summary>
    /// Runs one command line and returns what it prints.
    /// </summary>
    public string Command(string line)
    {
        // Splitting on spaces with empty entries dropped makes runs of spaces harmless. A blank
        // line, or one whose first word starts with #, prints nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return "";
        }
        // n holds the numbers after the command word. All stops at the first word that does not
        // parse, so n is fully filled only when every argument is a number.
        var n = new float[words.Length - 1];
        bool numbers = Enumerable.Range(1, n.Length).All(i => float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]));
        // When every argument is a number, the key is the word plus the argument count, so "drag 1
        // 2 3 4" gives "drag 4". Otherwise the key is the bare word, which matches no case.
        // Matching is case-sensitive, so "Move 1 2" is an unknown command.
        switch (numbers ? words[0] + " " + n.Length : words[0])
        {
            case "move 2": Move(n[0], n[1]); return "";
            case "click 2": Click(n[0], n[1]); return "";
            case "drag 4": Drag(n[0], n[1], n[2], n[3]); return "";
            case "scroll 1": Scroll(n[0]); return "";
            case "wait 1": Wait(n[0]); return "";
            case "show 0": return Show();
        }
        // A known word with a wrong count or a non-number, such as "move 1" or "move a b", is
        // reported as malformed; any other word is unknown. Only these error lines and Show's text
        // are non-empty.
        bool known = new[] { "move", "click", "drag", "scroll", "wait", "show" }.Contains(words[0]);
        return (known ? "malformed command: " : "unknown command: ") + line + Environment.NewLine;
    }

    /* --- What the screen shows --- */
    public string Show()
    {
        var text = new StringBuilder();
        // F gives two decimals and V drops z, so a camera at (3.3, 2.2, -10) prints as (3.30,
        // 2.20).
        text.AppendLine($"camera {V(camera.transform.position)} size {F(camera.orthographicSize)}");
        text.AppendLine($"lights: global {F(gameManager.globalLight.intensity)}, overhead {F(gameManager.overheadLight.intensity)}, " +
                        $"white UI {F(gameManager.whiteUILight.intensity)}, black UI {F(gameManager.blackUILight.intensity)}");
        text.AppendLine($"menu canvas {V(gameManager.canvasRoot.anchoredPosition)}");
        // A null openedSide prints as undecided.
        text.AppendLine($"flip box {V(gameManager.flipBox.transform.position)}, player one {flipBoxAnimation.openedSide ?? "undecided"}");
        text.AppendLine($"dock lids x: white {F(gameManager.whiteDock.lidTransform.localPosition.x)}, black {F(gameManager.blackDock.lidTransform.localPosition.x)}");
        text.AppendLine($"panels: white {V(whitePanel.transform.position)} scale {F(whitePanel.transform.localScale.x)}, " +
                        $"black {V(blackPanel.transform.position)} scale {F(blackPanel.transform.localScale.x)}");
        text.AppendLine($"orbiter {V(orbiter.transform.position)}");
        text.AppendLine("board:");
        // Rows print from the highest y down, and within a row by rising x, so the top of the
        // board comes first.
        foreach (var tile in BoardTiles().OrderByDescending(t => t.GetGridPosition().y).ThenBy(t => t.GetGridPosition().x))
        {
            text.AppendLine($"  {Cell(tile)} {Describe(tile)}{(tile.borderLightAnimator.GetBool("IsHovering") ? ", border lit" : "")}");
        }
        foreach (var holster in new[] { gameManager.whiteTileHolster, gameManager.blackTileHolster })
        {
            text.AppendLine(holster == gameManager.whiteTileHolster ? "white hand:" : "black hand:");
            foreach (var creature in Hand(holster))
            {
                text.AppendLine($"  {Describe(creature)} at {V(creature.transform.position)}");
            }
        }
        text.AppendLine("pools:");
        foreach (var pool in pools)
        {
            text.AppendLine($"  {pool.landType} at {V(pool.transform.position)}");
        }
        text.AppendLine("buff indicators shown:");
        foreach (var indicator in ShownIndicators())
        {
            Color color = indicator.textMeshPro.color;
            // The indicator's parent is the tile that MakeTile hung it on, so GetComponent<Tile>
            // finds that tile. Each colour channel is truncated to 0-255, not rounded, and alpha
            // is left out, so 0.5 prints as 7F and 1 as FF.
            text.AppendLine($"  {indicator.textMeshPro.text} on {Cell(indicator.transform.parent.GetComponent<Tile>())} " +
                            $"#{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2}");
        }
        return text.ToString();
    }

    public static Tile[] BoardTiles()
    {
        // FindObjectsOfType skips inactive objects, so the templates under Prefabs never appear.
        // Of the rest, only tiles for which Grid.TryGetAdjacentTiles succeeds count as on the
        // board.
        return UnityEngine.Object.FindObjectsOfType<Tile>().Where(t => Grid.TryGetAdjacentTiles(t, out _)).ToArray();
    }

    public static Creature[] Hand(TileHolster holster)
    {
        // Only creatures whose direct parent is the holster's tileParent count. They come in the
        // order FindObjectsOfType returns them, not in slot order.
        return UnityEngine.Object.FindObjectsOfType<Creature>().Where(c => c.transform.parent == holster.tileParent).ToArray();
    }

    public static BuffIndicator[] ShownIndicators()
    {
        // An indicator counts as shown while its text's x scale is above 0.01.
        return UnityEngine.Object.FindObjectsOfType<BuffIndicator>().Where(i => i.textMeshPro.transform.localScale.x > 0.01f).ToArray();
    }

    public static string Describe(Tile tile)
    {
        switch (tile)
        {
            case EmptyTile emptyTile:
                return (emptyTile.GetIsAvailable() ? "open" : "hidden") + (emptyTile.spriteRendererAnimator.GetBool("IsHovering") ? ", highlighted" : "");
            case Land land:
                // The level counts the active gold children, so with both on it is 1 + 1 + 1 = 3.
                int level = 1 + (land.levelTwoGold.activeSelf ? 1 : 0) + (land.levelThreeGold.activeSelf ? 1 : 0);
                return $"{land.landType} land level {level}{(land.iconGold.activeSelf ? " gold" : "")}";
            case Creature creature:
                // The colour comes from the animator's IsWhite flag, and the four powers are read
                // from the white-side texts only.
                return $"{(creature.creatureAnimator.GetBool("IsWhite") ? "White" : "Black")} {creature.landType} creature " +
                       $"T{creature.topPowerTextWhite.text} B{creature.bottomPowerTextWhite.text} L{creature.leftPowerTextWhite.text} R{creature.rightPowerTextWhite.text}";
            default:
                // Any other kind of tile, the Monument among them, prints as monument.
                return "monument";
        }
    }

    private static string Cell(Tile tile) => $"({tile.GetGridPosition().x}, {tile.GetGridPosition().y})";
    /// <summary>
    /// Uses two decimals and the invariant culture, so 2.2 prints as 2.20 whatever the machine's
    /// locale.
    /// </summary>
    private static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);
    private static string V(Vector3 value) => $"({F(value.x)}, {F(value.y)})";
}
