/*
 * Builds the Title and Game scenes in code whenever SceneManager loads one of them by name. Each
 * object is created, given its components, and has the fields its scripts read filled in. Small
 * builders at the end make cameras, canvases, UI elements placed by 720 x 1280 layout coordinates,
 * world objects, colliders, sprites and clips, and the two scene builders combine them. Template
 * objects and popups are filled first and deactivated afterwards. Several button lambdas capture
 * locals that are only assigned further down, so a click works only once the whole scene is built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The Title and Game scenes, built in code as their scene files would hold them: each object with its
// components and their inspector values. Sprites and clips are blank placeholders with a name.
// UI is laid out for a 720 x 1280 screen in pixels; the Game field is 288 x 512 world units (2.5 px a unit).
public static class Scenes
{
    // Builds the loaded scene by its name; calling it again does not subscribe twice.
    public static void Install()
    {
        // Removing the handler before adding it means repeated Install calls leave exactly one
        // subscription.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A scene with any other name gets nothing built.
        if (scene.name == "Title") BuildTitle();
        else if (scene.name == "Game") BuildGame();
    }

    public static void BuildTitle()
    {
        MakeCamera();
        // Each scene gets its own EventSystem, and Host's Click builds its pointer data from
        // EventSystem.current.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform canvas = MakeCanvas("Canvas");

        TitleManager title = new GameObject("TitleManager").AddComponent<TitleManager>();
        title.buttonClip = Clip("button");
        Label("BestLabel", canvas, 360, 980, "BEST");
        title.scoreText = Label("BestScore", canvas, 360, 900, "0");
        title.coinText = Label("Coin", canvas, 620, 1230, "0", 160, 50);
        title.rankText = Label("Rank", canvas, 360, 820, "Unknown");
        title.nextScoreText = Label("NextScore", canvas, 360, 770, "");
        title.medalImage = Picture("Medal", canvas, 360, 680, 100, 100);
        title.medalSprites = Sprites("medal", 4);

        MedalsUI medals = null;
        QuitUI quit = null;
        // PlayGame and the other method groups are bound to title right away. The Medals button
        // uses a lambda instead, because medals is still null here and is only read when the
        // button is clicked.
        Btn("Play", canvas, 360, 480, 320, 120, title.PlayGame);
        title.leaderImage = Btn("Leaderboard", canvas, 200, 300, 120, 120, title.ShowLeaderboard).GetComponent<Image>();
        title.leaderSprites = new[] { new Sprite("leader_gamecenter"), new Sprite("leader_googleplay") };
        title.achieveImage = Btn("Achievement", canvas, 360, 300, 120, 120, title.ShowAchievement).GetComponent<Image>();
        title.achieveSprites = new[] { new Sprite("achieve_gamecenter"), new Sprite("achieve_googleplay") };
        Btn("Medals", canvas, 520, 300, 120, 120, () => medals.Show());

        RectTransform soundRect = Ui("SoundToggle", canvas, 80, 1230, 80, 80);
        Toggle sound = soundRect.gameObject.AddComponent<Toggle>();
        sound.targetGraphic = soundRect.gameObject.AddComponent<Image>();
        // SetIsOnWithoutNotify shows the current mute state without calling the listener, so
        // building the scene does not call Mute. On means sound is heard, hence the negation in
        // both directions.
        sound.SetIsOnWithoutNotify(!SoundManager.Instance.IsMute());
        sound.onValueChanged.AddListener(on => SoundManager.Instance.Mute(!on));

        medals = Popup<MedalsUI>("MedalsUI", canvas);
        Label("MedalsTitle", medals.transform, 360, 900, "MEDALS");
        medals.bronzText = Label("Bronze", medals.transform, 360, 760, "0");
        medals.silverText = Label("Silver", medals.transform, 360, 660, "0");
        medals.goldText = Label("Gold", medals.transform, 360, 560, "0");
        Btn("Close", medals.transform, 360, 400, 200, 90, medals.Hide);
        // The popup is hidden only after its children are added. From then on Host's Click and
        // Show do not find its Close button until the popup is active again.
        medals.gameObject.SetActive(false);

        quit = Popup<QuitUI>("QuitUI", canvas);
        quit.banner = new GameObject("AdmobBanner").AddComponent<AdmobBanner>();
        Label("QuitMessage", quit.transform, 360, 700, "Quit the game?");
        Btn("Quit", quit.transform, 240, 560, 200, 90, quit.QuitGame);
        Btn("Cancel", quit.transform, 480, 560, 200, 90, quit.Hide);
        quit.gameObject.SetActive(false);

        PopupManager popups = new GameObject("PopupManager").AddComponent<PopupManager>();
        popups.popups = new List<PopupBase> { medals, quit };
        popups.lastPopup = quit;

        BuildEveryplayHUD();
    }

    // The recording HUD lives on across scenes (DontDestroyOnLoad in its Awake, so it is a root with its own
    // Canvas); the copy built when the Title scene opens again destroys itself in its Awake.
    static void BuildEveryplayHUD()
    {
        Transform root = MakeCanvas("MyEveryplayHUD");
        MyEveryplayHUD everyplay = root.gameObject.AddComponent<MyEveryplayHUD>();
        everyplay.canvas = root.GetComponent<Canvas>();
        // The HUD strip is 300 wide and centred at x = 360, so it spans 210 to 510. The four
        // 60-wide buttons at 255, 325, 395 and 465 sit inside it, 70 apart.
        RectTransform hud = Ui("HUD", root, 360, 1140, 300, 80);
        hud.gameObject.AddComponent<Image>();
        // The EventTrigger routes pointer down, drag and end drag on the strip's Image to the
        // three matching HUD methods.
        EventTrigger trigger = hud.gameObject.AddComponent<EventTrigger>();
        Trigger(trigger, EventTriggerType.PointerDown, everyplay.PointerDownHUD);
        Trigger(trigger, EventTriggerType.Drag, everyplay.DragHUD);
        Trigger(trigger, EventTriggerType.EndDrag, everyplay.EndDragHUD);
        everyplay.hud = hud;

        everyplay.RecButton = Btn("Record", hud, 255, 1140, 60, 60, everyplay.RecordAction);
        everyplay.imageRec = everyplay.RecButton.GetComponent<Image>();
        everyplay.spriteStart = new Sprite("rec_start");
        everyplay.spriteStop = new Sprite("rec_stop");
        // The record and camera buttons start on rec_start and cam_off, and because these names
        // differ from the button names, Show lists them.
        everyplay.imageRec.sprite = everyplay.spriteStart;
        everyplay.CamButton = Btn("FaceCam", hud, 325, 1140, 60, 60, everyplay.FaceCamToggle);
        everyplay.imageCam = everyplay.CamButton.GetComponent<Image>();
        everyplay.spriteCamOn = new Sprite("cam_on");
        everyplay.spriteCamOff = new Sprite("cam_off");
        everyplay.imageCam.sprite = everyplay.spriteCamOff;
        everyplay.ShareButton = Btn("Share", hud, 395, 1140, 60, 60, everyplay.ShareVideo);
        Btn("Everyplay", hud, 465, 1140, 60, 60, everyplay.ShowEveryplay);
    }

    public static void BuildGame()
    {
        MakeCamera();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // The field: walls just outside the view, the floor (top at y = -208) where balls are picked up.
        Box("WallLeft", -154, 0, 20, 600);
        Box("WallRight", 154, 0, 20, 600);
        Box("WallTop", 0, 266, 328, 20);
        Box("Floor", 0, -218, 328, 20).tag = "Pickup";

        // Prefabs, kept inactive in the scene.
        GameObject ballObject = World("Ball", null, 0, -200, "Ball");
        Ball ball = ballObject.AddComponent<Ball>();
        ball.rigid2D = ballObject.AddComponent<Rigidbody2D>();
        ballObject.AddComponent<CircleCollider2D>().radius = 7f;
        ball.spriteRenderer = Draw(ballObject, "ball0");
        ball.sprites = Sprites("ball", 3);
        ball.trail = ballObject.AddComponent<TrailRenderer>();
        // The template is deactivated once its components are set, so it stays hidden and out of
        // the physics.
        ballObject.SetActive(false);

        // Bricks, crows and thunders all use BrickBox: a 39 x 29 collider, 2 units narrower and 1
        // unit lower than the 41 x 30 cell given to BrickManager below.
        GameObject brickObject = BrickBox("Brick", "brick0", out Text brickHP);
        Brick brick = brickObject.AddComponent<Brick>();
        brick.spriteRenderer = brickObject.GetComponent<SpriteRenderer>();
        brick.textHP = brickHP;
        brick.sprites = Sprites("brick", 5);
        brick.normalText = Color.white;
        // Each special brick gets three sprites named after it, such as gold0, gold1 and gold2,
        // and a text colour of its own.
        brick.specialBricks = new[]
        {
            Special("gold", new Color(1f, 0.85f, 0.2f, 1f)),
            Special("iron", Color.gray)
        };
        brick.crashClip = Clip("crash");
        brick.coinClip = Clip("coin");

        Crow crow = BrickBox("Crow", "crow", out Text crowHP).AddComponent<Crow>();
        crow.textHP = crowHP;
        crow.crashClip = Clip("crash");

        Thunder thunder = BrickBox("Thunder", "thunder", out Text thunderHP).AddComponent<Thunder>();
        thunder.textHP = thunderHP;
        thunder.crashClip = Clip("thunder");

        GameObject bonusObject = World("Bonus", null, 0, 0);
        CircleCollider2D bonusCollider = bonusObject.AddComponent<CircleCollider2D>();
        // As a trigger the collider reports overlaps without bouncing anything off it.
        bonusCollider.isTrigger = true;
        bonusCollider.radius = 10f;
        Bonus bonus = bonusObject.AddComponent<Bonus>();
        bonus.spriteRenderer = Draw(bonusObject, "bonus0");
        bonus.sprites = Sprites("bonus", 3);
        bonus.getClip = Clip("bonus");
        bonusObject.SetActive(false);

        GameObject dummyObject = World("Dummy", null, 0, 0);
        Dummy dummy = dummyObject.AddComponent<Dummy>();
        dummy.spriteRenderer = Draw(dummyObject, "dummy0");
        dummy.sprites = Sprites("dummy", 3);
        dummyObject.SetActive(false);

        GameObject missile = World("Missile", null, 0, -200);
        Draw(missile, "missile");
        missile.SetActive(false);

        ParticleManager particles = new GameObject("ParticleManager").AddComponent<ParticleManager>();
        particles.prefabBrick = Particle("BrickParticle");
        particles.prefabGold = Particle("GoldParticle");
        particles.prefabIron = Particle("IronParticle");
        particles.prefabCrow = Particle("CrowParticle");
        particles.prefabThunder = Particle("ThunderParticle");

        // The cannon.
        GameObject shooterObject = World("Shooter", null, 0, -200);
        Shooter shooter = shooterObject.AddComponent<Shooter>();
        // CannonBody is parented to Shooter, but World sets its world position, so both sit at (0,
        // -200).
        GameObject body = World("CannonBody", shooterObject.transform, 0, -200);
        shooter.cannonBody = body.transform;
        shooter.idleSprite = new Sprite("cannon_idle");
        shooter.shotSprite = new Sprite("cannon_shot");
        shooter.cannonRenderer = Draw(body, "cannon_idle");
        shooter.cannonRenderer.sprite = shooter.idleSprite;
        shooter.prefabBall = ball;
        shooter.groupBall = new GameObject("Balls").transform;
        shooter.shotClip = Clip("shot");
        shooter.ballMark = World("BallMark", null, 0, -200);
        Draw(shooter.ballMark, "ballmark");
        shooter.ballMark.SetActive(false);
        shooter.guideLine = World("GuideLine", shooterObject.transform, 0, -200).AddComponent<LineRenderer>();
        shooter.touchLine = World("TouchLine", shooterObject.transform, 0, -200).AddComponent<LineRenderer>();
        shooter.guideLayer = -1;
        shooter.shotPower = 200f;
        shooter.maxBallCount = 20;

        GameObject rocketObject = World("Rocket", null, 0, -200);
        Draw(rocketObject, "rocket");
        Rocket rocket = rocketObject.AddComponent<Rocket>();
        rocketObject.SetActive(false);

        GameObject launchObject = World("MissileLaunch", null, 0, -200);
        MissileLaunch launch = launchObject.AddComponent<MissileLaunch>();
        launch.prefabMissile = missile;
        launch.time = 0.5f;
        launchObject.SetActive(false);

        BrickManager bricks = World("BrickManager", null, 0, 0).AddComponent<BrickManager>();
        StageManager stage = null;   // made after the UI, so that the UI has started when it restores a game

        // UI: the bar at the top, the buttons at the bottom edge, the popups.
        Transform canvas = MakeCanvas("Canvas");
        InfomationUI info = Ui("InfomationUI", canvas, 360, 1220, 720, 100).gameObject.AddComponent<InfomationUI>();
        info.textBestScore = Label("Best", info.transform, 190, 1220, "0", 140, 50);
        info.textScore = Label("Score", info.transform, 360, 1220, "0", 140, 60);
        info.textCoinText = Label("Coin", info.transform, 540, 1220, "0", 140, 50);

        PauseUI pause = null;
        ItemPopup items = null;
        // Pause, Items and Speed read pause, items and stage only when clicked, and all three are
        // assigned further down.
        Btn("Pause", canvas, 60, 1220, 90, 90, () => pause.Show());
        Button itemsButton = Btn("Items", canvas, 90, 50, 140, 80, () => items.Show());
        Button speedButton = Btn("Speed", canvas, 630, 50, 140, 80, () => stage.SpeedUp());
        // The speed button starts disabled, and Show prints it with (off) until something enables
        // it.
        speedButton.interactable = false;

        ClearUI clear = Ui("ClearUI", canvas, 360, 800, 600, 200).gameObject.AddComponent<ClearUI>();
        clear.effectClip = Clip("clear");
        string[] clearTexts = { "Good!", "Nice!", "Great!", "Awesome!" };
        clear.clearInfos = new GameObject[clearTexts.Length];
        for (int i = 0; i < clearTexts.Length; i++)
        {
            // All four clear labels share one spot and one size, and each starts hidden.
            clear.clearInfos[i] = Label("Clear" + i, clear.transform, 360, 800, clearTexts[i], 600, 200).gameObject;
            clear.clearInfos[i].SetActive(false);
        }
        clear.gameObject.SetActive(false);

        ReviveUI revive = Popup<ReviveUI>("ReviveUI", canvas);
        Label("ReviveTitle", revive.transform, 360, 900, "Continue?");
        revive.remainCoinText = Label("ReviveCoins", revive.transform, 360, 820, "0");
        revive.ReviveCoin = Btn("Coin", revive.transform, 240, 640, 200, 120, revive.Revive);
        // The price text is a child of its button, and Label turns off its raycast target, so a
        // touch on the price is not taken by the text.
        revive.coinText = Label("RevivePrice", revive.ReviveCoin.transform, 240, 640, "0", 200, 60);
        revive.ReviveAds = Btn("Ads", revive.transform, 480, 640, 200, 120, revive.ShowReviveAds);
        revive.adsText = Label("AdsText", revive.ReviveAds.transform, 480, 640, "Free", 200, 60);
        Btn("Cancel", revive.transform, 360, 460, 200, 90, revive.Cancel);
        revive.gameObject.SetActive(false);

        ResultUI result = Popup<ResultUI>("ResultUI", canvas);
        result.screenshot = Clip("screenshot");
        result.clap = Clip("clap");
        result.scoreText = Label("ResultScore", result.transform, 360, 900, "0");
        result.newIcon = Label("New", result.transform, 560, 900, "NEW", 100, 50).gameObject;
        result.bestText = Label("ResultBest", result.transform, 360, 820, "0");
        result.coinText = Label("ResultCoin", result.transform, 360, 1000, "0");
        result.rankText = Label("ResultRank", result.transform, 360, 740, "Unknown");
        result.nextScoreText = Label("ResultNext", result.transform, 360, 690, "");
        result.medalImage = Picture("ResultMedal", result.transform, 360, 580, 100, 100);
        result.medalSprites = Sprites("medal", 4);
        Btn("Retry", result.transform, 200, 420, 140, 90, result.Retry);
        Btn("Title", result.transform, 360, 420, 140, 90, result.MoveTitle);
        Btn("Share", result.transform, 520, 420, 140, 90, result.ScreenShot);
        result.gameObject.SetActive(false);

        pause = Popup<PauseUI>("PauseUI", canvas);
        Label("PauseTitle", pause.transform, 360, 800, "PAUSE");
        Btn("Resume", pause.transform, 360, 640, 240, 90, pause.Hide);
        Btn("Retry", pause.transform, 360, 520, 240, 90, pause.Retry);
        Btn("Title", pause.transform, 360, 400, 240, 90, pause.MoveTitle);
        pause.gameObject.SetActive(false);

        items = Popup<ItemPopup>("ItemPopup", canvas);
        items.remainCoinText = Label("ItemCoins", items.transform, 360, 900, "0");
        items.itemPrice01 = 50;
        items.itemButton01 = Btn("Item01", items.transform, 360, 760, 300, 100, items.UseItem01);
        items.itemPriceText01 = Label("Price01", items.itemButton01.transform, 360, 760, "50", 200, 60);
        items.itemPrice02 = 500;
        items.itemButton02 = Btn("Item02", items.transform, 360, 620, 300, 100, items.UseItem02);
        items.itemPriceText02 = Label("Price02", items.itemButton02.transform, 360, 620, "500", 200, 60);
        items.itemPrice03 = 200;
        items.itemButton03 = Btn("Item03", items.transform, 360, 480, 300, 100, items.UseItem03);
        items.itemPriceText03 = Label("Price03", items.itemButton03.transform, 360, 480, "200", 200, 60);
        Btn("Close", items.transform, 360, 340, 200, 90, items.Hide);
        items.gameObject.SetActive(false);

        PopupManager popups = new GameObject("PopupManager").AddComponent<PopupManager>();
        popups.popups = new List<PopupBase> { items, pause, revive, result };
        popups.lastPopup = pause;

        // The managers, wired.
        stage = new GameObject("StageManager").AddComponent<StageManager>();
        revive.manager = stage;
        items.stageManager = stage;
        bricks.stageManager = stage;
        bricks.particleManager = particles;
        bricks.prefabBrick = brick;
        bricks.prefabCrow = crow;
        bricks.prefabThunder = thunder;
        bricks.prefabBonus = bonus;
        bricks.prefabDummy = dummy;
        // The 288-unit width matches the span between the side walls' inner faces.
        bricks.offset = new Vector2(0f, 20f);
        bricks.clearUI = clear;
        bricks.width = 288f;
        bricks.height = 420f;
        bricks.brickWidth = 41f;
        bricks.brickHeight = 30f;
        bricks.nextClip = Clip("next");
        bricks.gameoverClip = Clip("gameover");

        shooter.stageManager = stage;
        stage.shooter = shooter;
        stage.brickManager = bricks;
        stage.reviveUI = revive;
        stage.resultUI = result;
        stage.infoUI = info;
        stage.speedButton = speedButton;
        stage.menuButton = itemsButton;
        stage.rocketObject = rocket;
        stage.missileLaunch = launch;
    }

    // ---- building blocks ----

    static void MakeCamera()
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 0f, -10f);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        // A half-height of 256 gives a view 512 units tall, the height of the field. At z = -10
        // the camera sits in front of the objects at z = 0.
        camera.orthographicSize = 256f;
        go.AddComponent<PlayerCamera>().targetCamera = camera;
    }

    static Transform MakeCanvas(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // The canvas is centred on the screen and sized to it, so positions in screen pixels are
        // also positions on the canvas.
        go.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        go.AddComponent<Canvas>();
        return go.transform;
    }

    // A UI object at (x, y) pixels of the 720 x 1280 layout, kept centred on the canvas of another screen size.
    static RectTransform Ui(string name, Transform parent, float x, float y, float width, float height)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        RectTransform rect = (RectTransform)go.transform;
        // Offsets from the layout centre (360, 640) stay in pixels and are moved onto the real
        // screen's centre. On a 1080 x 1920 screen, x = 360 lands at 540 and x = 200 at 380. Sizes
        // are never scaled.
        rect.position = new Vector3(x - 360f + Screen.width / 2f, y - 640f + Screen.height / 2f, 0f);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Text Label(string name, Transform parent, float x, float y, string text, float width = 400, float height = 60)
    {
        Text label = Ui(name, parent, x, y, width, height).gameObject.AddComponent<Text>();
        label.text = text;
        // Labels ignore raycasts, so a label lying over a button never takes its pointer events.
        label.raycastTarget = false;
        return label;
    }

    static Image Picture(string name, Transform parent, float x, float y, float width, float height)
    {
        Image image = Ui(name, parent, x, y, width, height).gameObject.AddComponent<Image>();
        image.raycastTarget = false;
        return image;
    }

    static Button Btn(string name, Transform parent, float x, float y, float width, float height, UnityAction onClick)
    {
        GameObject go = Ui(name, parent, x, y, width, height).gameObject;
        Image image = go.AddComponent<Image>();
        // The sprite takes the button's name, so Host's Show leaves it out until another sprite
        // replaces it.
        image.sprite = new Sprite(name);
        Button button = go.AddComponent<Button>();
        button.targetGraphic = image;
        button.onClick.AddListener(onClick);
        return button;
    }

    // A popup: a full-screen panel whose background takes the touches behind it.
    static T Popup<T>(string name, Transform canvas) where T : PopupBase
    {
        GameObject go = Ui(name, canvas, 360, 640, 720, 1280).gameObject;
        // The 60% black Image stays a raycast target, and this is how the background takes the
        // touches.
        go.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
        T popup = go.AddComponent<T>();
        popup.buttonClip = Clip("button");
        return popup;
    }

    static void Trigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
    }

    static GameObject World(string name, Transform parent, float x, float y, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.SetParent(parent, false);
        // The position is set after parenting with worldPositionStays false, so x and y are world
        // coordinates whatever the parent is.
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    static GameObject Box(string name, float x, float y, float width, float height)
    {
        GameObject go = World(name, null, x, y);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    static SpriteRenderer Draw(GameObject go, string sprite)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(sprite);
        return renderer;
    }

    // An inactive brick-like prefab: tag Brick, a 39 x 29 box, a sprite and a child hp Text.
    static GameObject BrickBox(string name, string sprite, out Text textHP)
    {
        GameObject go = Box(name, 0, 0, 39, 29);
        go.tag = "Brick";
        Draw(go, sprite);
        // The HP text gets a RectTransform the size of the box but no Canvas above it, so Host's
        // Show reports it with its brick and not as a separate text.
        GameObject hp = new GameObject("HP", typeof(RectTransform));
        hp.transform.SetParent(go.transform, false);
        ((RectTransform)hp.transform).sizeDelta = new Vector2(39f, 29f);
        textHP = hp.AddComponent<Text>();
        textHP.raycastTarget = false;
        go.SetActive(false);
        return go;
    }

    static Brick.SpecialBrick Special(string name, Color textColor)
    {
        Brick.SpecialBrick special = new Brick.SpecialBrick();
        special.name = name;
        special.aniSprites = Sprites(name, 3);
        special.textColor = textColor;
        return special;
    }

    static BrickParticle Particle(string name)
    {
        GameObject go = World(name, null, 0, 0);
        ParticleSystem system = go.AddComponent<ParticleSystem>();
        // Every particle system made here gets the same half-second duration.
        system.duration = 0.5f;
        BrickParticle particle = go.AddComponent<BrickParticle>();
        particle.particle = system;
        go.SetActive(false);
        return particle;
    }

    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        // Numbering starts at 0, so Sprites("medal", 4) gives medal0 to medal3.
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + i);
        return sprites;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip(name);
    }
}
