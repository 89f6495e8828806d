// Stands in for the engine's scene and prefab files, which this repository does not hold: builds in
// code just what the scripts look up, and registers blank placeholder art and silent sounds.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the scenes main, start, gameOver and levelSelect, the prefabs and the placeholder art.
/// Screen points are pixels from the lower left of an 800 x 600 screen.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Each builder runs only when LoadScene is called with its name, after the objects not
        // kept from the previous scene are gone.
        Engine.AddScene("main", MainScene);
        Engine.AddScene("start", StartScene);
        Engine.AddScene("gameOver", GameOverScene);
        Engine.AddScene("levelSelect", LevelSelectScene);

        // Prefabs are built at the root, and AddAsset then takes them out of the roots, so they
        // are neither found nor updated until Instantiate copies them into the scene.
        GameObject number = Make("Number", null, 0, 0, 40, 40);
        number.AddComponent<Text>();
        number.AddComponent<NumberController>();
        Engine.AddAsset("Prefabs/Number", number);
        GameObject sound = Make("SoundEffect", null, 0, 0);
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundEffectController>();
        Engine.AddAsset("Prefabs/SoundEffect", sound);
        for (int i = 0; i <= 5; i++)
        {
            GameObject particle = Make("Particle" + i, null, 0, 0, 20, 20);
            particle.AddComponent<Animator>();
            Engine.AddAsset("Prefabs/Particles/Particle" + i, particle);
        }
        for (int i = 0; i <= 4; i++)
            Engine.AddAsset("Textures/Block" + i, new Sprite { name = "Block" + i });
        // The krul sprites are stored under krul1 to krul3 but are named krul1_0 to krul3_0.
        for (int i = 1; i <= 3; i++)
            Engine.AddAsset("Textures/krul" + i, new Sprite { name = "krul" + i + "_0" });
        // Every clip lasts 0.5 seconds, so a source that plays one without looping stops counting
        // as playing half a second later.
        foreach (string clip in new[] { "Block_Collide", "Block_Pickup", "Block_Place", "GUI_ButtonPress", "Trade_Complete", "Trade_Unlock", "Victory_Cheer", "Menu_Theme" })
            Engine.AddAsset("Sounds/" + clip, new AudioClip { name = clip, length = 0.5f });
        Engine.AddAsset("Materials/Text", new Material { name = "Text" });
    }

    /// <summary>
    /// Level1: one block and one slot a side. Level2: a two-cell cluster over two left slots, two
    /// single blocks on the right, and row y 300 where a block trades each way.
    /// </summary>
    static void MainScene()
    {
        // Camera.main finds the first active object tagged MainCamera, and the controllers live on
        // that same object.
        GameObject camera = Make("Main Camera", null, 0, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<MainController>();
        camera.AddComponent<SoundController>();
        camera.AddComponent<SaveController>();
        // Canvas, Borders, Trade, Levels and the level containers all sit at 0, 0, so positions
        // given under them are world positions, e.g. the Left border at (100, 300).
        Transform canvas = Canvas();
        Transform borders = Make("Borders", canvas, 0, 0).transform;
        Make("Left", borders, 100, 300);
        Make("Middle", borders, 400, 300);
        Make("Right", borders, 700, 300);
        Transform trade = Make("Trade", canvas, 0, 0).transform;
        // The holders are 50 high and centred at x 400, at y 325 and 275: their boxes meet along y
        // 300, the row where Level2's blocks at x 250 and 550 sit.
        Holder(trade, "LeftToRight", Side.LEFT, 325);
        Holder(trade, "RightToLeft", Side.RIGHT, 275);
        Transform levels = Make("Levels", canvas, 0, 0).transform;

        Transform[] level1 = Level(levels, "Level1");
        // With the edge pivot, the left slot's box spans x 100 to 150 and the right slot's x 650
        // to 700; the blocks are centred, so they span 225 to 275 and 525 to 575.
        Slot(level1[0], Side.LEFT, 100, 350);
        Slot(level1[1], Side.RIGHT, 700, 350);
        Block(level1[2], Side.LEFT, 250, 450);
        Block(level1[3], Side.RIGHT, 550, 450);

        Transform[] level2 = Level(levels, "Level2");
        // Level2 starts inactive, so LoadScene does not wake it and GameObject.Find skips it; its
        // scripts get Awake when it is activated.
        level2[0].parent.gameObject.SetActive(false);
        // The two upper left slots lie side by side with centres at 125 and 175, 50 apart like the
        // cluster's cells at 275 and 325.
        Slot(level2[0], Side.LEFT, 100, 400);
        Slot(level2[0], Side.LEFT, 150, 400);
        Slot(level2[0], Side.LEFT, 100, 200);
        Slot(level2[1], Side.RIGHT, 700, 400);
        Slot(level2[1], Side.RIGHT, 700, 200);
        // The cluster has no Graphic or collider of its own, so presses and contacts land on its
        // cells, and a press on a cell without a handler reaches one on the cluster through
        // GetComponentInParent.
        GameObject cluster = Make("Cluster", level2[2], 300, 500, 100, 50);
        cluster.AddComponent<ClusterController>();
        cluster.AddComponent<BlockPhysics>().side = Side.LEFT;
        for (int i = 0; i < 2; i++)
        {
            // Cell local x is -25 or 25 from the cluster's 300, giving boxes from 250 to 300 and
            // from 300 to 350.
            GameObject cell = Make("Cell" + i, cluster.transform, i * 50 - 25, 0, 50, 50, "block");
            cell.AddComponent<ClusterBlockController>();
            cell.AddComponent<Image>();
            cell.AddComponent<Collider2D>();
        }
        Block(level2[2], Side.LEFT, 250, 300);
        Block(level2[3], Side.RIGHT, 550, 300);
        Block(level2[3], Side.RIGHT, 550, 500);

        // LevelWin is built inactive, and it stays out of Find, contacts and frames until
        // something activates it.
        GameObject levelWin = Make("LevelWin", canvas, 0, 0);
        levelWin.SetActive(false);
        foreach (string name in new[] { "KrulLeft", "KrulRight" })
        {
            GameObject krul = Make(name, levelWin.transform, 0, 0, 200, 200);
            krul.AddComponent<Animator>();
            krul.AddComponent<Image>();
            for (int i = 0; i < 3; i++)
                Make("Particle" + i, krul.transform, 0, 0).AddComponent<Animator>();
        }
    }

    /// <summary>
    /// The title scene; it starts the menu theme when it loads.
    /// </summary>
    static void StartScene()
    {
        GameObject camera = Make("Main Camera", null, 0, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        SoundController sounds = camera.AddComponent<SoundController>();
        // Title starts at y -30, below the bottom edge of the screen.
        Make("Title", Canvas(), 400, -30, 400, 100).AddComponent<TitleAnimationController>();
        sounds.PlayMenuTheme();
    }

    /// <summary>
    /// Buttons here have no Graphic, so Press never hits them; the host reaches them by name with
    /// its click command.
    /// </summary>
    static void GameOverScene()
    {
        Transform canvas = Canvas();
        GameObject controller = Make("GameOver", null, 0, 0);
        GameOverController gameOver = controller.AddComponent<GameOverController>();
        SoundController sounds = controller.AddComponent<SoundController>();
        Button(canvas, "Retry", sounds, gameOver.Retry);
        Button(canvas, "Quit", sounds, gameOver.Quit);
    }

    static void LevelSelectScene()
    {
        Transform canvas = Canvas();
        GameObject controller = Make("LevelSelect", null, 0, 0);
        MainLevelSelectController select = controller.AddComponent<MainLevelSelectController>();
        SaveController save = controller.AddComponent<SaveController>();
        SoundController sounds = controller.AddComponent<SoundController>();
        // The selector is a root object of its own; DontDestroyOnLoad in SelectLevel keeps just it
        // when main loads.
        GameObject selector = Make("LevelSelector", null, 0, 0);
        selector.tag = "LevelSelector";
        LevelSelection selection = selector.AddComponent<LevelSelection>();
        Transform buttons = Make("Buttons", canvas, 0, 0).transform;
        for (int i = 1; i <= 2; i++)
        {
            // level copies i on each pass; without it the lambdas would share the one loop
            // variable and all see 3 once the loop ends.
            int level = i;
            Button(buttons, "Level" + i, sounds, () => selection.SelectLevel(level));
        }
        Button(canvas, "Reset", sounds, () => { save.Delete(); select.LoadSaveFile(); });
    }

    static GameObject Make(string name, Transform parent, float x, float y, float width = 0, float height = 0, string tag = "Untagged")
    {
        // The constructor puts the object at the scene root with a RectTransform, so the cast
        // below holds.
        GameObject made = new GameObject(name) { tag = tag };
        RectTransform rect = (RectTransform)made.transform;
        // SetParent makes it the parent's last child, so later siblings draw over earlier ones;
        // the line after then replaces the kept world position with x, y as an offset from the
        // parent.
        if (parent != null)
            rect.SetParent(parent);
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return made;
    }

    static Transform Canvas()
    {
        GameObject canvas = Make("Canvas", null, 0, 0);
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    /// <summary>
    /// A level with its four containers, in the order PlaceholdersLeft, PlaceholdersRight,
    /// BlocksLeft, BlocksRight.
    /// </summary>
    static Transform[] Level(Transform levels, string name)
    {
        Transform level = Make(name, levels, 0, 0).transform;
        return new[]
        {
            Make("PlaceholdersLeft", level, 0, 0).transform, Make("PlaceholdersRight", level, 0, 0).transform,
            Make("BlocksLeft", level, 0, 0).transform, Make("BlocksRight", level, 0, 0).transform
        };
    }

    /// <summary>
    /// A slot has its pivot on the edge that faces its own border.
    /// </summary>
    static void Slot(Transform parent, Side side, float x, float y)
    {
        // The pivot set next puts a left slot's box from x to x + 50 and a right slot's from x -
        // 50 to x, so each slot extends inward from its border.
        GameObject slot = Make("Placeholder", parent, x, y, 50, 50, "placeholder");
        ((RectTransform)slot.transform).pivot = new Vector2(side == Side.LEFT ? 0 : 1, 0.5f);
        slot.AddComponent<PlaceholderController>().side = side;
        slot.AddComponent<RawImage>().uvRect = new Rect(0, 0.5f, 1, 0.5f);
        slot.AddComponent<Collider2D>();
    }

    static void Block(Transform parent, Side side, float x, float y)
    {
        GameObject block = Make("Block", parent, x, y, 50, 50, "block");
        block.AddComponent<BlockController>();
        block.AddComponent<BlockPhysics>().side = side;
        block.AddComponent<Image>();
        block.AddComponent<Collider2D>();
    }

    static void Holder(Transform trade, string name, Side side, float y)
    {
        GameObject holder = Make(name, trade, 400, y, 50, 50, "trader");
        holder.AddComponent<TradeController>().side = side;
        // The holder shows the bottom quarter of its texture, whereas a slot shows the upper half.
        holder.AddComponent<RawImage>().uvRect = new Rect(0, 0, 1, 0.25f);
        holder.AddComponent<Collider2D>();
        // Lock is the holder's last child, so while its RawImage is enabled Press picks it over
        // the holder, and GetComponentInParent then looks for handlers from the lock upward.
        Make("Lock", holder.transform, 0, 0, 50, 50).AddComponent<RawImage>();
    }

    /// <summary>
    /// A button that plays the press sound, then runs what the scene wires to it.
    /// </summary>
    static void Button(Transform parent, string name, SoundController sounds, System.Action action)
    {
        Make(name, parent, 0, 0, 100, 40).AddComponent<Button>().onClick = () =>
        {
            sounds.GUIButtonPress();
            action();
        };
    }
}
