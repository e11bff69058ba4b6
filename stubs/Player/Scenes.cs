// Stand-in for the game's Unity scenes and prefabs: builds, in code, the objects, names, components
// and inspector fields that the scripts find or read, and the assets they load. Art is named blank
// sprites, sounds are silent clips with a length, and animations are empty clips with a length.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register maps the scene names to build indices 0 to 3, each with a builder, and stores the
/// customers' animator controllers as resources under Animation/roleN paths. The builders create
/// canvases of 1920 by 1080 whose RectTransform children are placed by local position in canvas
/// units. They attach the game's scripts, set inspector fields directly, and pass templates through
/// Engine.MakeAsset for use as prefabs. Objects that start hidden, such as GoCanvas, the pause
/// cover and the message's back and text, are switched off with SetActive(false) as they are built.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Opening", 0, Opening);
        Engine.RegisterScene("Start", 1, StartScene);
        Engine.RegisterScene("Loading", 2, Loading);
        Engine.RegisterScene("Main", 3, MainScene);
        // the customers' controllers: clips 1 to 3 for 3 to 1 hearts left (state 13 to 11), clip 4 for leaving (state 10)
        for (int id = 1; id <= 3; id++)
        {
            string name = "role-ani-" + id;
            AnimationClip[] clips = Enumerable.Range(1, 4).Select(n => new AnimationClip { name = name + "-" + n, length = 1f }).ToArray();
            Engine.RegisterResource("Animation/role" + id + "/" + name, new RuntimeAnimatorController
            {
                name = name,
                animationClips = clips,
                stateClips = Enumerable.Range(0, 4).ToDictionary(i => 13 - i, i => clips[i]),
            });
        }
    }

    // ---- helpers ----

    static Sprite Art(string name, int w = 100, int h = 100) =>
        Sprite.Create(new Texture2D(w, h) { name = name }, new Rect(0, 0, w, h), Vector2.zero);

    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static RuntimeAnimatorController Anim(string name, float length, params (float time, string method)[] events)
    {
        var clip = new AnimationClip { name = name, length = length };
        foreach (var e in events)
            clip.AddEvent(new AnimationEvent { functionName = e.method, time = e.time });
        return new RuntimeAnimatorController { name = name, animationClips = new[] { clip } };
    }

    static GameObject Canvas(string name)
    {
        GameObject go = Ui(name, null, 0, 0, 1920, 1080);
        go.AddComponent<Canvas>();
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        go.SetActive(active);
        return go;
    }

    static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, string sprite = null, bool active = true)
    {
        Image image = Ui(name, parent, x, y, w, h, active).AddComponent<Image>();
        image.sprite = sprite == null ? null : Art(sprite);
        return image;
    }

    static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0, bool active = true)
    {
        Text t = Ui(name, parent, x, y, 200, 50, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static T With<T>(Component c) where T : Component => c.gameObject.AddComponent<T>();

    // ---- Opening (0) ----

    static void Opening()
    {
        GameObject opening = Canvas("Opening");
        opening.AddComponent<Opening>();
        Img("imgLogo", opening.transform, 0, 0, 600, 300, "logo");
        opening.AddComponent<Animator>().runtimeAnimatorController = Anim("opening", 2f, (2f, "OnOpeningEnd"));
    }

    // ---- Start (1) ----

    static readonly string[] soundNames = Enum.GetNames(typeof(SoundEnum));

    static void StartScene()
    {
        var managers = new GameObject("Managers");
        managers.AddComponent<Params>();
        ResourceManager resources = managers.AddComponent<ResourceManager>();
        resources.normalPlate = Art("plate_normal");
        resources.goldenPlate = Art("plate_golden");
        resources.lockSprite = Art("lock");
        managers.AddComponent<RecordManager>();
        managers.AddComponent<AudioSource>();
        managers.AddComponent<AudioManager>().musics = new[] { "music_title", "music_chapter1", "music_chapter2", "music_chapter3", "music_chapter4" }
            .Select(n => Clip(n, 60)).ToList();
        SoundManager sound = managers.AddComponent<SoundManager>();
        sound.sounds = soundNames.Select(n => Clip("sound_" + n.ToLowerInvariant(), 0.3f)).ToList();
        var oncePlayer = new GameObject("OnceAudioPlayer");
        oncePlayer.AddComponent<AudioSource>();
        oncePlayer.AddComponent<OnceAudioPlayer>();
        sound.onceAudioPlayerPrefab = Engine.MakeAsset(oncePlayer);

        new GameObject("EventSystem").AddComponent<SimpleDontDestroy>();

        GameObject messageCanvas = Canvas("MessageCanvas");
        GameObject message = Ui("Message", messageCanvas.transform, 0, -20, 600, 80);
        Img("Back", message.transform, 0, 0, 600, 80, "message_back", false);
        Label("Text", message.transform, "", 0, 0, false);
        message.AddComponent<MessageManager>();

        GameObject home = Canvas("HomeCanvas");
        Img("imgTitle", home.transform, 0, 250, 800, 300, "title");
        GameObject choose = Canvas("ChooseCanvas");
        Image start = Img("btnStart", home.transform, 0, -150, 300, 120, "btn_start");
        With<AlphaHit>(start);
        StartButton startButton = With<StartButton>(start);
        startButton.chooseObj = choose;
        startButton.targetScale = 1.2f;
        startButton.speed = 0.4f;
        With<ExitButton>(Img("btnExit", home.transform, 860, 440, 100, 100, "btn_exit"));
        With<AudioToggle>(With<Toggle>(Img("tglMusic", home.transform, 700, 440, 100, 100, "tgl_music")));
        With<SoundToggle>(With<Toggle>(Img("tglSound", home.transform, 580, 440, 100, 100, "tgl_sound")));
        RotateSelf rotate = With<RotateSelf>(Img("imgSkewer", home.transform, -600, -200, 200, 200, "skewer"));
        rotate.rotateValue = 15;
        rotate.speed = 30;

        GameObject chooser = Ui("smallGameLevelUI", choose.transform, 0, 0, 1920, 1080);
        Img("imgBg", chooser.transform, 0, 0, 1920, 1080, "chapter_back1");
        GameObject panel = Img("imgGameLevelbg0", chooser.transform, 0, 0, 560, 800, "level_panel").gameObject;
        GameObject tabs = Ui("btnTitleCho", panel.transform, 0, 330, 540, 80);
        for (int i = 1; i <= 3; i++)
        {
            Image tab = Img("btn" + i, tabs.transform, (i - 2) * 180, 0, 170, 70, "tab_empty");
            Label("Text", tab.transform);
            With<ChapterButton>(tab);
        }
        With<ChapterChangeButton>(Img("btnLeft", panel.transform, -320, 330, 60, 60, "arrow_left")).inc = -1;
        With<ChapterChangeButton>(Img("btnRight", panel.transform, 320, 330, 60, 60, "arrow_right")).inc = 1;
        With<SectionChangeButton>(Img("btnUp", panel.transform, 250, 200, 60, 60, "arrow_up")).inc = -1;
        With<SectionChangeButton>(Img("btnDown", panel.transform, 250, -330, 60, 60, "arrow_down")).inc = 1;
        GameObject levels = Ui("Levels", panel.transform, -240, 270, 480, 550);
        GameObject viewport = Ui("Viewport", levels.transform, 0, 0, 480, 550);
        GameObject content = Ui("Content", viewport.transform, 0, 0, 480, 550);
        ((RectTransform)content.transform).pivot = new Vector2(0, 1);
        content.AddComponent<ScrollContent>();
        content.AddComponent<BoxCollider2D>();
        levels.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
        ChapterChoose chapterChoose = chooser.AddComponent<ChapterChoose>();
        chapterChoose.chapterBacks = Enumerable.Range(1, 4).Select(i => Art("chapter_back" + i)).ToList();
        chapterChoose.emptyStar = Art("star_empty");
        chapterChoose.fullStar = Art("star_full");
        chapterChoose.chooseButton = Art("tab_chosen");
        chapterChoose.emptyButton = Art("tab_empty");
        chapterChoose.sectionButtonPrefab = Engine.MakeAsset(LevelTile(resources.lockSprite));

        GameObject go = Canvas("GoCanvas");
        GameObject bg = Img("smallGameStartBg", go.transform, 0, 0, 700, 500, "go_back").gameObject;
        GameObject title = Ui("Title", bg.transform, 0, 150, 200, 100);
        Img("NL", title.transform, -25, 0, 50, 60);
        Img("NR", title.transform, 25, 0, 50, 60);
        Img("NM", title.transform, 0, 0, 50, 60);
        GameObject numbers = Ui("numbers", Img("imgScore", bg.transform, 0, 20, 300, 80, "go_score").transform, 40, 0, 200, 60);
        for (int i = 1; i <= 4; i++)
            Img("n" + i, numbers.transform, (i - 2.5f) * 40, 0, 40, 50);
        With<GoButton>(Img("btnGo", bg.transform, 0, -150, 200, 90, "btn_go"));
        With<CloseGoButton>(Img("btnClose", bg.transform, 320, 220, 60, 60, "btn_close"));
        go.AddComponent<GoPanel>();
        go.SetActive(false);

        new GameObject("ExitListener").AddComponent<ExitListener>();
    }

    static GameObject LevelTile(Sprite lockSprite)
    {
        GameObject tile = Img("sectionButton", null, 0, 0, Config.section_button_x, Config.section_button_y, "level_tile").gameObject;
        Img("imgGameLevel", tile.transform, 0, 10, 40, 50);
        Img("imgGameLevelL", tile.transform, -20, 10, 40, 50);
        Img("imgGameLevelR", tile.transform, 20, 10, 40, 50);
        for (int i = 1; i <= 3; i++)
            Img("imgGameLevelStar" + i, tile.transform, (i - 2) * 30, -35, 28, 28, "star_empty");
        Img("lock", tile.transform, 0, 0, 60, 60).sprite = lockSprite;
        tile.AddComponent<SectionButton>();
        return tile;
    }

    // ---- Main (3) ----

    /// <summary>Food footprints by id: one, two and three cells, the centre cell under the pointer.</summary>
    static readonly Vector2[][] footprints =
    {
        new[] { new Vector2(0, 0) },
        new[] { new Vector2(0, 0) },
        new[] { new Vector2(0, 0), new Vector2(0, 1) },
        new[] { new Vector2(0, 0), new Vector2(1, 0) },
        new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0) },
        new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) },
    };

    static void MainScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();

        GameObject play = Canvas("PlayCanvas");
        GameObject under = Canvas("UnderCanvas");
        GameObject cover = Canvas("CoverCanvas");
        GameObject result = Canvas("ResultCanvas");
        GameObject guide = Canvas("GuideCanvas");

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        GridManager grid = new GameObject("GridManager").AddComponent<GridManager>();
        ButtonManager buttons = new GameObject("ButtonManager").AddComponent<ButtonManager>();
        RoleManager roles = new GameObject("RoleManager").AddComponent<RoleManager>();
        EventManager events = new GameObject("EventManager").AddComponent<EventManager>();

        // the play canvas
        Image clock = Img("imgTime", play.transform, -700, 460, 300, 80, "time_back");
        GameObject digits = Ui("numTime", clock.transform, 0, 0, 240, 60);
        foreach (var (n, x) in new[] { ("M1", -90), ("M2", -45), ("S1", 45), ("S2", 90) })
            Img(n, digits.transform, x, 0, 40, 50);
        game.timeController = With<TimeControl>(clock);

        Image scoreBack = Img("imgScoreBar", play.transform, 0, 460, 700, 100, "score_back");
        GameObject line = Ui("imgExpLine", scoreBack.transform, 100, 0, 450, 40);
        for (int i = 1; i <= 3; i++)
        {
            Ui("Slider" + i, line.transform, (i - 2) * 150, 0, 150, 20).AddComponent<Slider>();
            GameObject star = Ui("imgStar" + i, line.transform, (i - 1) * 150 - 75, 0, 40, 40);
            Img("imgStarEmpty1", star.transform, 0, 0, 40, 40, "star_empty");
            Img("imgStarFull1", star.transform, 0, 0, 40, 40, "star_full", false);
        }
        GameObject scoreNumbers = Ui("numScore", Ui("imgScore", scoreBack.transform, -250, 0, 200, 60).transform, 0, 0, 200, 60);
        for (int i = 1; i <= 4; i++)
            Img("Num" + i, scoreNumbers.transform, (i - 2.5f) * 40, 0, 40, 50);
        game.scoreController = With<ScoreControl>(scoreBack);

        With<Pause>(Img("btnPause", play.transform, 860, 460, 90, 90, "btn_pause")).pause = true;
        With<End>(Img("btnEnd", play.transform, 760, 460, 90, 90, "btn_end"));
        RotateSelf fan = With<RotateSelf>(Img("imgFan", play.transform, -860, -420, 120, 120, "fan"));
        fan.rotateValue = 20;
        fan.speed = 40;

        Image combo = Img("imgCombo", play.transform, 600, 250, 200, 100, "combo_back");
        Img("N1", combo.transform, -25, 0, 50, 60);
        Img("N2", combo.transform, 25, 0, 50, 60);
        roles.comboEditer = With<ComboEdit>(combo);

        GarbageBox bin = With<GarbageBox>(Img("imgBin", play.transform, 800, -450, 160, 160, "bin"));
        bin.waitPos = new Vector3(800, -450, 0);
        bin.targetPos = new Vector3(800, -330, 0);
        roles.garbageBox = bin;
        GameObject range = Ui("binRange", play.transform, 800, -400, 300, 300, false);
        range.AddComponent<GarbageCheckRange>().garbageBox = bin;
        roles.garbageCheckRange = range;

        GameObject bar = Img("FoodButtons", play.transform, -100, -440, 640, 160, "button_bar").gameObject;
        buttons.buttonPlaces = Enumerable.Range(1, 4).Select(i => Ui("slot" + i, bar.transform, (i - 2.5f) * 140, 0, 120, 120)).ToList();
        buttons.leftObj = Img("btnLeft", bar.transform, -330, 0, 50, 80, "arrow_left").gameObject;
        buttons.leftObj.AddComponent<ButtonChangePage>().inc = -1;
        buttons.rightObj = Img("btnRight", bar.transform, 330, 0, 50, 80, "arrow_right").gameObject;
        buttons.rightObj.AddComponent<ButtonChangePage>().inc = 1;

        // the customers
        GameObject seats = Ui("imgRoles", Ui("smallGameFightUI", under.transform, 0, 300, 1920, 400).transform, 0, 0, 1920, 400);
        GameObject pointArea = Ui("PointArea", null);
        Label("PointBase", pointArea.transform);
        Label("PointCombo", pointArea.transform, "", 0, -30);
        Label("PointGold", pointArea.transform, "", 0, -60);
        pointArea.AddComponent<PointArea>();
        Engine.MakeAsset(pointArea);
        var over = new Material("role_over");
        for (int i = 1; i <= 3; i++)
        {
            GameObject seat = Ui("imgRole" + i, seats.transform, (i - 2) * 500, 0, 300, 360);
            Image icon = Img("imgRoleIcon1", seat.transform, 0, 0, 260, 300, "role");
            icon.gameObject.AddComponent<Animator>();
            icon.gameObject.AddComponent<RoleAnimationReceiver>();
            GameObject dialog = Img("imgDialogPlate", seat.transform, 120, 150, 200, 80, "dialog").gameObject;
            for (int f = 1; f <= 3; f++)
                Img("imgNeedItem" + f, dialog.transform, (f - 2) * 60, 0, 50, 50);
            GameObject hearts = Ui("imgHeart1", seat.transform, 0, -160, 150, 40);
            for (int h = 1; h <= 3; h++)
                Img("imgHeart" + h, hearts.transform, (h - 2) * 45, 0, 40, 40, "heart");
            GameObject plate = Ui("plate", seat.transform, 0, -120, 200, 60);
            plate.AddComponent<SpriteRenderer>();
            plate.AddComponent<PlateController>();
            Img("mask", plate.transform, 0, 0, 200, 60, "plate_mask", false);
            Role role = seat.AddComponent<Role>();
            role.overMaterial = over;
            role.pointAreaPrefab = pointArea;
        }

        // the pause cover and the result panels
        With<Pause>(Img("btnResume", cover.transform, 0, 0, 300, 120, "btn_resume")).pause = false;
        cover.SetActive(false);
        game.coverCanvas = cover;
        GameObject end = Img("EndPanel", result.transform, 0, 0, 800, 600, "end_back").gameObject;
        GameObject endNumbers = Ui("imgScoreNums", Ui("imgScore", Ui("imgSettlementScore", end.transform, 0, 0, 400, 80).transform).transform, 0, 0, 200, 60);
        for (int i = 1; i <= 4; i++)
            Img("score" + i, endNumbers.transform, (i - 2.5f) * 40, 0, 40, 50);
        GameObject endStars = Ui("imgSettlementStar", end.transform, 0, 120, 300, 80);
        for (int i = 1; i <= 3; i++)
            Img("imgStar" + i, endStars.transform, (i - 2) * 90, 0, 80, 80, "star_empty");
        GameObject level = Ui("imgLvNum", Ui("imgLv", Ui("imgSettlementbg", end.transform, 0, 220, 400, 100).transform).transform, 0, 0, 100, 60);
        foreach (var (n, x) in new[] { ("Middle", 0), ("Left", -25), ("Right", 25) })
            Img(n, level.transform, x, 0, 50, 60);
        With<Next>(Img("btnNext", end.transform, 200, -220, 160, 80, "btn_next"));
        With<Restart>(Img("btnRestart", end.transform, 0, -220, 160, 80, "btn_restart"));
        With<Back>(Img("btnBack", end.transform, -200, -220, 160, 80, "btn_back"));
        EndPanel endPanel = end.AddComponent<EndPanel>();
        endPanel.fullStar = Art("star_full");
        endPanel.emptyStar = Art("star_empty");
        game.endPanel = endPanel;
        GameObject fail = Img("FailPanel", result.transform, 0, 0, 800, 600, "fail_back").gameObject;
        GameObject failNumbers = Ui("imgScoreNums", Ui("imgScore", Ui("imgSettlementScore", fail.transform, 0, 0, 400, 80).transform).transform, 0, 0, 200, 60);
        for (int i = 1; i <= 4; i++)
            Img("score" + i, failNumbers.transform, (i - 2.5f) * 40, 0, 40, 50);
        With<Restart>(Img("btnRestart", fail.transform, 150, -220, 160, 80, "btn_restart"));
        With<Back>(Img("btnBack", fail.transform, -150, -220, 160, 80, "btn_back"));
        game.failPanel = fail.AddComponent<FailPanel>();

        // the guides
        Image coverImage = Img("cover", guide.transform, 0, 0, 1920, 1080, "guide_cover");
        coverImage.color = new Color(0, 0, 0, 0.6f);
        coverImage.material = new Material("guide_mask");
        coverImage.gameObject.AddComponent<GuideCoverMask>();
        GuideManager guides = guide.AddComponent<GuideManager>();
        GameObject guideMessage = Img("guideMessage", null, 0, 0, 700, 200, "guide_message").gameObject;
        Label("Text", guideMessage.transform);
        guides.guideMessagePrefab = Engine.MakeAsset(guideMessage);
        guides.guideClickPrefab = Engine.MakeAsset(Img("guideClick", null, 0, 0, 80, 80, "guide_hand").gameObject);
        GameObject guideDrag = Ui("guideDrag", null, 0, 0, 1920, 1080);
        Img("point", guideDrag.transform, 0, 0, 80, 80, "guide_hand").gameObject.AddComponent<Animator>().runtimeAnimatorController =
            Anim("guide_drag", 0.5f, (0.5f, "OnDrag1AnimFinish"));
        guideDrag.transform.Find("point").gameObject.AddComponent<GuideDrag>();
        guides.guideDragPrefab = Engine.MakeAsset(guideDrag);

        new GameObject("ExitListener").AddComponent<ExitListener>();

        // the rest of the prefabs
        game.playCanvas = play;
        game.readyGoPrefab = Engine.MakeAsset(Img("ReadyGo", null, 0, 0, 600, 300, "ready_go").gameObject);
        game.readyGoPrefab.AddComponent<ReadyGo>();
        game.readyGoPrefab.AddComponent<Animator>().runtimeAnimatorController = Anim("ready_go", 2f, (0f, "OnPlayStart"), (2f, "OnPlayEnd"));

        grid.playCanvas = play.GetComponent<Canvas>();
        var map = new GameObject("map1");
        GridMap gridMap = map.AddComponent<GridMap>();
        gridMap.width = 9;
        gridMap.height = 5;
        gridMap.mapkey = 1;
        gridMap.blockCells = new List<Vector2> { new Vector2(4, 0), new Vector2(2, 3), new Vector2(7, 2) };
        gridMap.cellPrefab = Engine.MakeAsset(With<Cell>(Img("cell", null, 0, 0, Config.CELL_X, Config.CELL_Y, "cell")).gameObject);
        GameObject fire = Ui("fire", null, 0, 0, Config.CELL_X, Config.CELL_Y);
        fire.AddComponent<Fire>();
        Img("fireAnim", fire.transform, 0, 0, Config.CELL_X, Config.CELL_Y, "fire").gameObject.AddComponent<Animator>();
        gridMap.cellFirePrefab = Engine.MakeAsset(fire);
        grid.mapPrefabs = new List<GameObject> { Engine.MakeAsset(map) };

        buttons.buttons = new List<GameObject>();
        for (int id = 1; id <= footprints.Length; id++)
        {
            Image food = Img("food" + id, null, 0, 0, Config.CELL_X, Config.CELL_Y, "food" + id + "_raw");
            FoodHandler handler = With<FoodHandler>(food);
            handler.foodKey = id;
            handler.relatePos = footprints[id - 1].ToList();
            handler.rawSprite = food.sprite;
            handler.doneSprite = Art("food" + id + "_done");
            handler.destroySprite = Art("food" + id + "_burnt");
            GameObject counting = Ui("SingleCounting", food.transform, 0, 50, 80, 30);
            GameObject slider = Ui("Slider", counting.transform, 0, 0, 80, 12);
            slider.AddComponent<Slider>();
            Img("Background", slider.transform, 0, 0, 80, 12);
            Img("Fill", Ui("Fill Area", slider.transform, 0, 0, 80, 12).transform, 0, 0, 80, 12);
            Label("Text", counting.transform);
            SingleCounting timer = counting.AddComponent<SingleCounting>();
            timer.kaoBG = Art("cooking_back");
            timer.kaoTiao = Art("cooking_bar");
            timer.shuBG = Art("done_back");
            timer.shuTiao = Art("done_bar");
            Engine.MakeAsset(food.gameObject);

            Image button = Img("FoodButton" + id, null, 0, 0, 120, 120, "button_food" + id);
            FoodButtonHandler buttonHandler = With<FoodButtonHandler>(button);
            buttonHandler.foodPrefab = food.gameObject;
            buttonHandler.smallSprite = Art("small_food" + id);
            buttons.buttons.Add(Engine.MakeAsset(button.gameObject));
        }

        events.playCanvas = play;
        Image cat = Img("cat", null, 0, 0, 200, 120, "cat1");
        With<CatControl>(cat).catSprites = new[] { Art("cat1"), Art("cat2") };
        events.catPrefab = Engine.MakeAsset(cat.gameObject);
    }

    // ---- Loading (2) ----

    static void Loading()
    {
        GameObject canvas = Canvas("LoadingCanvas");
        Img("imgBg", canvas.transform, 0, 0, 1920, 1080, "loading_back");
        Slider slider = Img("Slider", canvas.transform, 0, -300, 600, 40, "loading_bar").gameObject.AddComponent<Slider>();
        Image marker = Img("imgMarker", canvas.transform, -300, -250, 80, 80, "loading_marker");
        Loading loading = canvas.AddComponent<Loading>();
        loading.slider = slider;
        loading.animTransform = marker.transform;
        loading.startx = -300;
        loading.endx = 300;
    }
}
