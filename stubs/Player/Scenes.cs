// Stand-in for the game's Unity scenes and prefabs: builds, in code, the objects, names, components
// and inspector fields that the scripts find or read. Art is named blank sprites and sounds are
// silent clips with a length.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Opening", 0, Opening);
        Engine.RegisterScene("Start", 1, StartScene);
        Engine.RegisterScene("Loading", 2, Loading);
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
