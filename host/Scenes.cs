// The project's scenes, in build order, as the Unity scenes hold them: each builder makes the
// scene's objects with their components, references and settings. A public field that a scene
// sets gets an object named after the field.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("SplashScreen", SplashScreen);
        Engine.RegisterScene("StartScreen", () => new GameObject("StartScreen").AddComponent<StartScreen>());
        Engine.RegisterScene("LoadingStartScreen", LoadingStartScreen);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("WrestlerSelection", WrestlerSelection);
        Engine.RegisterScene("VersusScreen", VersusScreen);
        foreach (Stage stage in Content.stages) Engine.RegisterScene(stage.SceneName, StageScene);
    }

    private static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    private static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    private static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A button whose onClick the scene wires to a handler.</summary>
    private static Button WiredButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    private static void SplashScreen()
    {
        Database database = Add<Database>("Database");
        database.wrestlers = Content.wrestlers;
        database.gameModes = Content.gameModes;
        database.stages = Content.stages;
        database.items = Content.items;
        database.titles = Content.titles;
        database.particles = Content.particles;
        database.soundEffects = Content.soundEffects;
        database.backgroundPieces = Content.backgroundPieces;
        Add<SoundManager>("SoundManager");
        Add<SaveManager>("SaveManager");
        SelectionManager selection = Add<SelectionManager>("SelectionManager");
        selection.PlayerWrestlerMode = PlayerMode.Player;
        selection.OpponentWrestlerMode = PlayerMode.AI;
        Add<FightManager>("FightManager");
        GameObject splash = Obj("SplashScreen");
        splash.AddComponent<Animator>();
        splash.AddComponent<SplashScreen>();
    }

    private static void LoadingStartScreen()
    {
        LoadingStartScreen screen = Add<LoadingStartScreen>("LoadingStartScreen");
        screen.loading = Obj("loading");
        Label("loadingText", screen.loading.transform, "Loading...");
        screen.nameInput = Obj("nameInput", null, false);
        Label("namePrompt", screen.nameInput.transform, "Enter your name");
        screen.username = Label("username", screen.nameInput.transform);
    }

    private static void MainMenu()
    {
        PlayerProfiler profiler = Add<PlayerProfiler>("PlayerProfiler");
        Transform header = Obj("header", profiler.transform).transform;
        profiler.headerUsername = Label("headerUsername", header);
        profiler.headerProgress = Label("headerProgress", header);
        profiler.headerMoney = Label("headerMoney", header);
        profiler.headerTitle = Label("headerTitle", header);
        profiler.fistIcon = Add<Image>("fistIcon", header);
        Transform panel = Obj("profile", profiler.transform).transform;
        profiler.username = Label("username", panel);
        profiler.money = Label("money", panel);
        profiler.title = Label("title", panel);
        profiler.fist = Add<Image>("fist", panel);
        profiler.wins = Label("wins", panel);
        profiler.losses = Label("losses", panel);
        profiler.draws = Label("draws", panel);
        profiler.knockouts = Label("knockouts", panel);
        profiler.knockdowns = Label("knockdowns", panel);
        profiler.knockoutsReceived = Label("knockoutsReceived", panel);
        profiler.knockdownsReceived = Label("knockdownsReceived", panel);

        // Shop.Awake shows the selected item at once, so its fields are set before it wakes.
        Shop shop = Add<Shop>("Shop");
        shop.items = new List<int> { 0, 1, 2 };
        shop.itemName = Label("itemName", shop.transform);
        shop.itemDescription = Label("itemDescription", shop.transform);
        shop.itemCost = Label("itemCost", shop.transform);
        shop.itemSprite = Add<Image>("itemSprite", shop.transform);

        ModeSelection modes = Add<ModeSelection>("ModeSelection");
        modes.currentMode = Content.gameModes.Find(m => m is OfflineMode);
        modes.networkMode = NetworkMode.Offline;
        modes.modeTitle = Label("modeTitle", modes.transform);
        modes.modeDescription = Label("modeDescription", modes.transform);
        modes.modeSprite = Add<Image>("modeSprite", modes.transform);
        modes.offlineButton = Add<Image>("offlineButton", modes.transform);
        modes.onlineButton = Add<Image>("onlineButton", modes.transform);

        SettingsSelection settings = Add<SettingsSelection>("SettingsSelection");
        settings.matchSlider = Add<Slider>("matchSlider", settings.transform);
        settings.matchSlider.onValueChanged.AddListener(value => settings.SetMatchTime());
        settings.matchTime = Label("matchTime", settings.transform);
        settings.quality = Label("quality", settings.transform);
        settings.easy = WiredButton("easy", settings.transform, () => settings.SetDifficulty(1));
        settings.normal = WiredButton("normal", settings.transform, () => settings.SetDifficulty(2));
        settings.hard = WiredButton("hard", settings.transform, () => settings.SetDifficulty(3));
        settings.firstRound = WiredButton("firstRound", settings.transform, () => settings.SetRounds(2));
        settings.secondRound = WiredButton("secondRound", settings.transform, () => settings.SetRounds(3));
    }

    private static void WrestlerSelection()
    {
        GameObject go = Obj("WrestlerSelection");
        Transform t = go.transform;
        WrestlerSelection selection = go.AddComponent<WrestlerSelection>();
        selection.firstPlayerAvatarHolder = Add<Image>("firstPlayerAvatarHolder", t, false).gameObject;
        selection.secondPlayerAvatarHolder = Add<Image>("secondPlayerAvatarHolder", t, false).gameObject;
        selection.firstNameHolder = Obj("firstNameHolder", t);
        Label("firstWrestlerName", selection.firstNameHolder.transform, "???");
        selection.secondNameHolder = Obj("secondNameHolder", t);
        Label("secondWrestlerName", selection.secondNameHolder.transform, "???");
        selection.stageOverlayHolder = Obj("stageOverlayHolder", t, false);
        selection.stageHolder = Obj("stageHolder", t, false);
        selection.stageName = Label("stageName", selection.stageHolder.transform);
        selection.stageSprite = Add<Image>("stageSprite", selection.stageHolder.transform);
        selection.selectName = Label("selectName", t, "Choisir lutteur");
        selection.selectButtonName = Label("selectButtonName", t, "Choisir");
        selection.characterScrollList = Obj("characterScrollList", t).transform;
        for (int i = 0; i < Content.wrestlers.Count; i++)
        {
            GameObject entry = Obj("character" + i, selection.characterScrollList);
            entry.AddComponent<Button>();
            entry.AddComponent<Image>();
        }
    }

    private static void VersusScreen()
    {
        VersusScreen screen = Add<VersusScreen>("VersusScreen");
        screen.canvas = Obj("canvas", screen.transform, false);
        Transform canvas = screen.canvas.transform;
        screen.firstPlayerAvatar = Add<Image>("firstPlayerAvatar", canvas);
        screen.secondPlayerAvatar = Add<Image>("secondPlayerAvatar", canvas);
        screen.firstPlayerName = Label("firstPlayerName", canvas);
        screen.secondPlayerName = Label("secondPlayerName", canvas);
        screen.stageName = Label("stageName", canvas);
        screen.animator = Add<Animator>("animator", screen.transform);
    }

    private static void StageScene()
    {
        FightReferencer referencer = Add<FightReferencer>("FightReferencer");
        referencer.firstPlayerSpot = Obj("firstPlayerSpot", referencer.transform).transform;
        referencer.firstPlayerSpot.localPosition = new Vector3(-2.5f, 0f, 0f);
        referencer.firstPlayerSpot.localRotation = Quaternion.Euler(0f, 90f, 0f);
        referencer.secondPlayerSpot = Obj("secondPlayerSpot", referencer.transform).transform;
        referencer.secondPlayerSpot.localPosition = new Vector3(2.5f, 0f, 0f);
        referencer.secondPlayerSpot.localRotation = Quaternion.Euler(0f, -90f, 0f);

        GameObject cam = Obj("GameCam");
        cam.transform.position = new Vector3(0f, 4f, -10f);
        cam.AddComponent<Animator>();
        GameCam gameCam = cam.AddComponent<GameCam>();
        gameCam.initialPoint = Obj("initialPoint").transform;
        gameCam.initialPoint.position = new Vector3(0f, 2f, -6f);
        gameCam.initialSpeed = 2f;
        gameCam.focusSpeed = 2f;

        Hud();

        gameCam.focusPoint = Add<FocusTargetGroup>("FocusTargetGroup").transform;
        PoolManager pool = Add<PoolManager>("PoolManager");
        pool.initialSpawnCount = 2;
        pool.maxObjectsAllowed = 6;

        GameObject sky = Obj("ScrollingTexture");
        sky.AddComponent<Renderer>().sharedMaterial = new Material { name = "SkyMaterial" };
        sky.AddComponent<ScrollingTexture>();
        GameObject dome = Obj("ReverseNormals");
        dome.AddComponent<MeshFilter>().sharedMesh = Quad();
        dome.AddComponent<ReverseNormals>();
        Add<QualityEffects>("QualityEffects").qualitySettings = new[] { "High", "Very High", "Ultra" };
        Add<FPSDisplay>("FPSDisplay");
    }

    private static Mesh Quad()
    {
        Mesh mesh = new Mesh { name = "DomeMesh" };
        Vector3 up = new Vector3(0f, 1f, 0f);
        mesh.normals = new[] { up, up, up, up };
        mesh.SetTriangles(new[] { 0, 1, 2, 0, 2, 3 }, 0);
        return mesh;
    }

    private static EventTrigger FightButton(string name, Transform parent)
    {
        EventTrigger button = Add<EventTrigger>(name, parent);
        button.gameObject.AddComponent<Image>();
        return button;
    }

    private static void Hud()
    {
        GameObject hud = Obj("HUD");
        Transform t = hud.transform;
        FightUIManager ui = hud.AddComponent<FightUIManager>();
        hud.AddComponent<FightStarter>();

        ui.firstPlayerHolder = Obj("firstPlayerHolder", t);
        ui.firstPlayerHealthTrail = Add<Image>("firstPlayerHealthTrail", ui.firstPlayerHolder.transform);
        ui.firstPlayerHealth = Add<Image>("firstPlayerHealth", ui.firstPlayerHolder.transform);
        ui.firstPlayerStamina = Add<Image>("firstPlayerStamina", ui.firstPlayerHolder.transform);
        ui.firstPlayerName = Label("firstPlayerName", ui.firstPlayerHolder.transform);
        ui.secondPlayerHolder = Obj("secondPlayerHolder", t);
        ui.secondPlayerHealthTrail = Add<Image>("secondPlayerHealthTrail", ui.secondPlayerHolder.transform);
        ui.secondPlayerHealth = Add<Image>("secondPlayerHealth", ui.secondPlayerHolder.transform);
        ui.secondPlayerStamina = Add<Image>("secondPlayerStamina", ui.secondPlayerHolder.transform);
        ui.secondPlayerName = Label("secondPlayerName", ui.secondPlayerHolder.transform);

        ui.resistanceHolder = Obj("resistanceHolder", t, false);
        ui.resistanceHolder.AddComponent<Animator>();
        ui.resistanceBar = Add<Image>("resistanceBar", ui.resistanceHolder.transform);

        ui.backButton = FightButton("backButton", t);
        ui.forwardButton = FightButton("forwardButton", t);
        ui.firstButton = FightButton("firstButton", t);
        ui.secondButton = FightButton("secondButton", t);
        ui.thirdButton = FightButton("thirdButton", t);
        ui.fourthButton = FightButton("fourthButton", t);
        ui.fifthButton = FightButton("fifthButton", t);

        ui.announcerAnimator = Add<Animator>("announcerAnimator", t);
        ui.announcerOverlay = Add<Image>("announcerOverlay", t);
        ui.announcer = Label("announcer", t);
        ui.timer = Label("timer", t);
        ui.pauseHolder = Obj("pauseHolder", t, false);
        Label("pauseTitle", ui.pauseHolder.transform, "Paused");
    }
}
