// The host's part of loading a scene: Unity would read the editor's scene files, which can't be had, so each scene
// is built here with the objects, components and wired fields the scripts read, and blank art.
using System;
using System.Collections.Generic;
using PritaDex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vuforia;
using Image = UnityEngine.UI.Image;

/// <summary>
/// Builds each scene as plain objects, with the components and the field wiring the scripts read.
/// Each builder runs under the name it is registered with.
/// </summary>
public static class Scenes
{
    /// <summary>What a press on an object reaches, as its EventTrigger's PointerDown would.</summary>
    public static readonly Dictionary<GameObject, Action> PointerDown = new Dictionary<GameObject, Action>();

    public static void Register()
    {
        // These names are the ones the host's scene command and SceneManager.LoadScene take.
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Cheshen", Cheshen);
        Engine.RegisterScene("JiMuPlay", JiMuPlay);
        Engine.RegisterScene("ActivationTest", ActivationTest);
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // The GameObject constructor adds the listed components. SetParent with false keeps the
        // local position, rotation and scale as made, without adjusting them to hold the world
        // placement.
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Make<T>(string name, Transform parent, params Type[] more) where T : Component
    {
        var go = Make(name, parent, more);
        // This returns the T already among the given components, or adds one afterwards. For
        // example, Make<Button> with typeof(Image) adds the Button after the Image.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static Button UguiButton(string name, Transform parent, UnityAction onClick)
    {
        var button = Make<Button>(name, parent, typeof(RectTransform), typeof(Image));
        // Host.Click reaches this listener through Button.Click.
        button.onClick.AddListener(onClick);
        return button;
    }

    static Text UguiText(string name, Transform parent) { return Make<Text>(name, parent, typeof(RectTransform)); }

    /// <summary>An NGUI button: a collider that NGUI's camera clicks, which sends it "OnClick".</summary>
    static GameObject NguiButton(string name, Transform parent, params Type[] more) { return Make(name, parent, more).AddComponent<BoxCollider>().gameObject; }

    static UISprite Icon(string name, Transform parent, string spriteName)
    {
        // An empty sprite name, as the menu icons use, makes Show print "sprite" with no name
        // after it.
        var sprite = Make<UISprite>(name, parent);
        sprite.spriteName = spriteName;
        return sprite;
    }

    static GameObject ArCamera()
    {
        // The camera child is made with no components, under a root that holds VuforiaBehaviour
        // and Autofocus.
        var arCamera = Make("ARCamera", null, typeof(VuforiaBehaviour), typeof(Autofocus));
        Make("Camera", arCamera.transform);
        return arCamera;
    }

    static void MainMenu()
    {
        var root = Make("UI Root", null);
        var camera = Make("Camera", root.transform);
        var menu = Make<MainMenuUIControl>("MainMenu", root.transform, typeof(AudioSource), typeof(RunOnce));
        // The controller plays through the AudioSource on its own object, and the cards share that
        // same source.
        menu.soundUI = menu.GetComponent<AudioSource>();
        menu.xSpeed = 10;
        // These textures carry only names, so Show can report which one a UITexture shows.
        menu.JiMu = new Texture { name = "JiMu" };
        menu.ChenShen = new Texture { name = "ChenShen" };
        menu.PanelUIShow = Make("PanelUIShow", camera.transform).transform;
        // The first card sits left of centre and is drawn above the second (depth 3 against 2),
        // which is the order Find uses for same-named objects.
        menu.CardButtonOne = Card("CardButtonOne", menu, new Vector3(-90, 0, 0), 3);
        menu.CardButtonTwo = Card("CardButtonTwo", menu, new Vector3(100, -130, 0), 2);
        menu.ButtonShop = NguiButton("ButtonShop", camera.transform);
        Icon("Icon", menu.ButtonShop.transform, "");
        menu.ButtonInfo = NguiButton("ButtonInfo", camera.transform);
        Icon("Icon", menu.ButtonInfo.transform, "");
        menu.uilabelTitle = Make<UILabel>("LabelTitle", camera.transform);
    }

    static GameObject Card(string name, MainMenuUIControl menu, Vector3 position, int depth)
    {
        // Each card is an NGUI button that also carries a UITexture and a ClickLoadLevel
        // component.
        var card = NguiButton(name, menu.PanelUIShow, typeof(UITexture), typeof(ClickLoadLevel));
        card.transform.localPosition = position;
        card.GetComponent<UITexture>().depth = depth;
        card.GetComponent<ClickLoadLevel>().audio = menu.soundUI;
        return card;
    }

    static void Loading()
    {
        // The camera sits under a UI Root, and every Loading field points at a child of that
        // camera.
        var camera = Make("Camera", Make("UI Root", null).transform);
        var loading = Make<Loading>("Loading", camera.transform);
        loading.jimu = new Texture { name = "jimu" };
        loading.uiTex = Make<UITexture>("Splash", camera.transform);
        loading.uiLabel = Make<UILabel>("LabelProgress", camera.transform);
        loading.uiSprite = Make<UISprite>("ProgressBar", camera.transform);
    }

    /// <summary>
    /// Each entry gives an object name, its CarName value and the card's three point values.
    /// Example: "WeiJia" yields objects WeiJia and CardWeiJia with points 30, 40, 50 and texture
    /// name card_WeiJia.
    /// </summary>
    static readonly (string name, CarInfo.CarName carName, int[] points)[] Cars =
    {
        ("WeiJia", CarInfo.CarName.威甲车神, new[] { 30, 40, 50 }),
        ("AnYe", CarInfo.CarName.暗夜僵尸, new[] { 20, 30, 40 }),
        ("LieKong", CarInfo.CarName.裂空飞鹰, new[] { 40, 50, 60 }),
        ("NiePan", CarInfo.CarName.涅盘凤凰, new[] { 10, 20, 30 }),
    };

    static void Cheshen()
    {
        var arCamera = ArCamera();
        Make("TouchRayEvent", null, typeof(TouchRayEvent));
        var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;

        // The panels start before CheshenMain, which hides them in its Start.
        var showRobot = Make<PanelShowRobot>("PanelShowRobot", canvas, typeof(RectTransform));
        // The robot camera is a root object, outside the canvas.
        showRobot.robotCamera = Make("RobotCamera", null).transform;
        showRobot.labelRobotName = UguiText("LabelRobotName", showRobot.transform);

        var gameOver = Make<PanelGameOver>("PanelGameOver", canvas, typeof(RectTransform), typeof(Image));
        gameOver.textResult = Make<Image>("TextResult", gameOver.transform, typeof(RectTransform));
        gameOver.textPointL = Make<Image>("TextPointL", gameOver.transform, typeof(RectTransform));
        gameOver.textPointR = Make<Image>("TextPointR", gameOver.transform, typeof(RectTransform));
        // The two point images sit 300 units left and right of the panel's centre.
        gameOver.textPointL.transform.localPosition = new Vector3(-300, 0, 0);
        gameOver.textPointR.transform.localPosition = new Vector3(300, 0, 0);
        gameOver.vs = Make("Vs", gameOver.transform, typeof(RectTransform), typeof(Image)).transform;
        // Both buttons are wired to the panel's own handlers.
        gameOver.btnReplay = UguiButton("BtnReplay", gameOver.transform, gameOver.OnBtnReplayCli).transform;
        gameOver.btnShare = UguiButton("BtnShare", gameOver.transform, gameOver.OnBtnShareCli).transform;
        gameOver.cameraL = Make("GameOverCameraL", null).transform;
        gameOver.cameraR = Make("GameOverCameraR", null).transform;
        // Sprites carry only names, so Show prints the result the panel chose, e.g. "sprite win".
        // tex10 to tex60 cover every point value in Cars.
        gameOver.win = new Sprite { name = "win" };
        gameOver.lose = new Sprite { name = "lose" };
        gameOver.aDraw = new Sprite { name = "draw" };
        gameOver.tex10 = new Sprite { name = "10" };
        gameOver.tex20 = new Sprite { name = "20" };
        gameOver.tex30 = new Sprite { name = "30" };
        gameOver.tex40 = new Sprite { name = "40" };
        gameOver.tex50 = new Sprite { name = "50" };
        gameOver.tex60 = new Sprite { name = "60" };

        var mainGo = Make("CheshenMain", canvas, typeof(RectTransform));
        // The UI child, with ListenHideUI, is made before CheshenMain is added. FightTimer and an
        // AudioSource sit on the same object as CheshenMain.
        var ui = Make("UI", mainGo.transform, typeof(RectTransform), typeof(ListenHideUI)).transform;
        var main = mainGo.AddComponent<CheshenMain>();
        mainGo.AddComponent<FightTimer>();
        mainGo.AddComponent<AudioSource>();
        main.arCamera = arCamera.transform;
        main.panelShowRobot = showRobot;
        main.panelGameOver = gameOver;
        main.labelRemind = UguiText("LabelRemind", ui);
        main.nameForLogoRobotIn = UguiText("NameForLogoRobotIn", ui);
        main.btnReset = UguiButton("BtnReset", ui, main.Reset).gameObject;
        main.btnHelp = UguiButton("BtnHelp", ui, main.Help).gameObject;
        // The start button calls MoveToCardAndFight with true, and it also carries a BtnStartFight
        // component.
        main.btnStartFight = UguiButton("BtnStartFight", ui, () => main.MoveToCardAndFight(true)).gameObject;
        main.btnStartFight.AddComponent<BtnStartFight>();
        // The photo and back buttons are wired only through their listeners; CheshenMain keeps no
        // field for them.
        UguiButton("BtnPhoto", ui, main.TakePhoto);
        UguiButton("BtnBack", ui, main.BackToMainMenu);
        main.carButtonL = CarButton("CarButtonL", ui);
        main.carButtonR = CarButton("CarButtonR", ui);

        var enemyCard = Make<EnemyCard>("EnemyCard", null);
        // The enemy card is a root object placed at x 3.66 in world space, with its quad renderer
        // on a child.
        enemyCard.transform.position = new Vector3(3.66f, 0, 0);
        enemyCard.quadRenderer = Make<MeshRenderer>("Quad", enemyCard.transform);
        main.enemyCard = enemyCard;

        var cards = new List<CardInfo>();
        foreach (var car in Cars)
        {
            // Each car and each card is a Vuforia target with a DefaultTrackableEventHandler, so
            // the host's found and lost commands can drive them by name.
            var carInfo = Make<CarInfo>(car.name, null, typeof(ObjectTargetBehaviour), typeof(DefaultTrackableEventHandler));
            carInfo.carName = car.carName;
            var card = Make<CardInfo>("Card" + car.name, null, typeof(ImageTargetBehaviour), typeof(DefaultTrackableEventHandler));
            card.carInfo = carInfo;
            card.points = car.points;
            card.cardTextureName = "card_" + car.name;
            cards.Add(card);
        }
        // All four cards are offered as enemy choices.
        main.enemyRandomCards = cards.ToArray();
        // The logo is the only trackable in this array.
        main.logoTrackableBehaviours = new TrackableBehaviour[] { Make<ImageTargetBehaviour>("Logo", null, typeof(DefaultTrackableEventHandler)) };
    }

    static CarButton CarButton(string name, Transform parent)
    {
        var button = Make<CarButton>(name, parent, typeof(RectTransform), typeof(Image));
        // Each car button gets its own root-level camera.
        button.carCamera = Make("CarCamera", null).transform;
        button.nameText = UguiText("NameText", button.transform);
        button.rayLight = Make("RayLight", button.transform, typeof(RectTransform), typeof(Image)).transform;
        button.slider = Make<BSlider>("LifeBar", button.transform, typeof(RectTransform));
        // Fill is the transform that BSlider.SetValue scales along x, while Show reads the
        // slider's value.
        button.slider.fill = Make("Fill", button.slider.transform, typeof(RectTransform), typeof(Image)).transform;
        // Registering the press handler here lets "tap X Y CarButtonL" or a drag with that name
        // reach the handler, as the button's EventTrigger would.
        PointerDown[button.gameObject] = button.OnTouchDownFromEventTrigger;
        return button;
    }

    static void JiMuPlay()
    {
        var root = Make("UI Root", null, typeof(AudioSource));
        // The controller shares the root with the AudioSource it plays its next and back clips
        // through.
        var control = root.AddComponent<JiMuPlaySenceControl>();
        var camera = Make("UICamera", root.transform);
        control.mySource = root.GetComponent<AudioSource>();
        control.nextClip = new AudioClip { name = "next" };
        control.backClip = new AudioClip { name = "back" };
        control.BackButton = NguiButton("BackButton", camera.transform);
        control.SpriteSpellingOffset = Make("SpriteSpellingOffset", camera.transform).transform;
        control.SpellingButton = NguiButton("SpellingButton", control.SpriteSpellingOffset);
        // The icon starts with the sprite name spellingEnable.
        control.SpriteSpellingDisable = Icon("SpriteSpellingDisable", control.SpellingButton.transform, "spellingEnable");
        control.SpriteRest = NguiButton("SpriteRest", control.SpriteSpellingOffset);
        control.SpriteRestDisable = Icon("SpriteRestDisable", control.SpriteRest.transform, "btn_resetDisable");
        control.PanelSprithPhoto = Make("PanelSprithPhoto", camera.transform).transform;
        // The photo button's component is kept so its camera and its three colliders can be wired
        // below.
        var photoButton = NguiButton("ButtonPhoto", control.PanelSprithPhoto, typeof(photo)).GetComponent<photo>();
        control.ButtonRandom = NguiButton("ButtonRandom", camera.transform);
        NguiButton("ButtonCreatModel", camera.transform, typeof(CreatModelRandom));
        control.backNextPanle = Make("BackNextPanel", camera.transform);
        // The panel is parked 10000 units up, so Show marks it off screen until something moves
        // it.
        control.backNextPanle.transform.localPosition = new Vector3(0, 10000, 0);
        control.backSpelling = NguiButton("BackSpelling", control.backNextPanle.transform);
        control.backGrey = Make("BackGrey", control.backSpelling.transform);
        control.nextSpelling = NguiButton("NextSpelling", control.backNextPanle.transform);
        control.nextGrey = Make("NextGrey", control.nextSpelling.transform);
        // An inactive object is hidden from both Show and Find until it is switched on.
        control.nextGrey.SetActive(false);
        control.LabelHint = Make<UILabel>("LabelHint", camera.transform).gameObject;
        control.LabelHint.GetComponent<UILabel>().text = "扫描卡片";
        photoButton.uiCamera = camera;
        // The photo component gets the colliders of the back, spelling and random buttons.
        photoButton.boxco1 = control.BackButton.GetComponent<BoxCollider>();
        photoButton.boxco2 = control.SpellingButton.GetComponent<BoxCollider>();
        photoButton.boxco3 = control.ButtonRandom.GetComponent<BoxCollider>();

        control.myCamera = Make("myCamera", null, typeof(ShowLastDisappear)).transform;
        Make("worldPoint", null);
        // The spelling camera starts inactive.
        control.CameraSpelling = Make("CameraSpelling", null, typeof(RotateAndScaleCamera));
        control.CameraSpelling.SetActive(false);
        control.spellingObject = Make("SpellingObject", null).transform;
        var sound = Make<CreatNodelSound>("ModelSound", null, typeof(AudioSource));
        sound.myAudioSource = sound.GetComponent<AudioSource>();

        ArCamera();
        // The scanner and its ActivationController share one object. The controller reports
        // through a label under the UI camera, and Host.Qr waits on this scanner's ScannedQRCode
        // event.
        var scanner = Make<CameraImageScanner>("Scanner", null, typeof(ActivationController));
        scanner.controller = scanner.GetComponent<ActivationController>();
        scanner.controller.label = Make<UILabel>("LabelActivation", camera.transform);
        scanner.contentToUnlock = LockedContent.JiMu;
        // This makes Target1904, Target1912 and Targetsuiji, each with TheCreatModel set to the
        // model string after "Target".
        foreach (var model in new[] { "1904", "1912", "suiji" })
            Make<TrackableState>("Target" + model, null, typeof(ImageTargetBehaviour), typeof(DefaultTrackableEventHandler)).TheCreatModel = model;
    }

    static void ActivationTest()
    {
        var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        // All fields and buttons are siblings under one canvas, and each button is wired to its
        // ActivationTest handler.
        var test = Make<ActivationTest>("ActivationTest", canvas, typeof(RectTransform));
        test.deviceIdField = Make<InputField>("DeviceIdField", canvas, typeof(RectTransform));
        test.codeField = Make<InputField>("CodeField", canvas, typeof(RectTransform));
        test.requestURLText = UguiText("RequestURLText", canvas);
        test.errorText = UguiText("ErrorText", canvas);
        test.recievedDat = UguiText("RecievedDat", canvas);
        test.decriptedText = UguiText("DecriptedText", canvas);
        UguiButton("BtnRequest", canvas, test.OnRequestButtonClick);
        UguiButton("BtnDecrypt", canvas, test.OnDecryptButtonClick);
        UguiButton("BtnBack", canvas, test.OnBackButtonClick);
    }
}
