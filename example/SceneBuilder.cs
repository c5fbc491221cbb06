/*
 * Builds the whole scene in code, starting from an empty engine: the camera, the GameStatic hub
 * with its song data, the sound and color holders, the canvas with the menu, in-game bar, result
 * and revival screens, store and tutorial, and the GameController with its lanes, edge triggers
 * and tile templates. Each part is wired into the fields of the scripts that use it, and
 * GameStatic is linked to MainUI, GameController, StoreController and Tutorial here. The ball,
 * tile and tile-label templates become assets, so only their clones run. Host calls Build once and
 * then steps one frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects the game's scene holds and fills the inspector fields the scripts read.
/// Clips and sprites are blank placeholders with names.
/// </summary>
public static class SceneBuilder
{
    /// <summary>Half the height the camera shows once MainUI sets its size: 6.25 units across.</summary>
    public static readonly float HalfHeight = 3.125f * Screen.height / Screen.width;

    /// <summary>
    /// Centres of four equal lanes across the 6.25-unit view: each lane is 6.25 / 4 = 1.5625 wide,
    /// so the first centre is -3.125 + 0.78125 = -2.34375 and the others follow 1.5625 apart.
    /// </summary>
    static readonly float[] LaneX = { -2.34375f, -0.78125f, 0.78125f, 2.34375f };

    public static void Build()
    {
        // Calling Build again therefore replaces the old scene instead of adding a second copy of
        // every object.
        Engine.Reset();
        GameObject camera = Make("Main Camera");
        // Camera.main finds the camera by this tag, and Host.Show relies on it to turn tile
        // positions into screen pixels.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);

        GameStatic gameStatic = Make("GameStatic").AddComponent<GameStatic>();
        gameStatic.songData = ScriptableObject.CreateInstance<SongData>();
        ListSongController.UpdateNewSongData(ref gameStatic.songData);

        GameSounds sounds = Make("GameSounds").AddComponent<GameSounds>();
        sounds.audioSound = Make("Sound", sounds.transform).AddComponent<AudioSource>();
        sounds.audioMusic = Make("Music", sounds.transform).AddComponent<AudioSource>();
        sounds.boxTrigger = Enumerable.Range(0, 13).Select(i => new AudioClip("boxTrigger" + i)).ToArray();
        sounds.buttonClick = new AudioClip("buttonClick");
        sounds.gameMusic = new AudioClip("gameMusic");
        sounds.menuMusic = new AudioClip("menuMusic");
        sounds.addBallMusic = new AudioClip("addBallMusic");
        sounds.gameOver = new AudioClip("gameOver");
        Make("GameColors").AddComponent<GameColors>().boxColors =
            Enumerable.Range(0, 14).Select(i => new Color(i / 13f, 1 - i / 13f, 0.5f)).ToArray();

        Transform canvas = Make("Canvas").transform;
        MainUI ui = canvas.gameObject.AddComponent<MainUI>();
        gameStatic.mainUI = ui;
        ui.scoreText = Label("Score", canvas, "0");
        ui.highScoreText = Label("HighScore", canvas, "0");
        ui.numberBallText = Label("NumberBall", canvas, "x0");
        ui.numberBallAnim = ui.numberBallText.gameObject.AddComponent<Animator>();
        ui.numberDiamondText = Label("NumberDiamond", canvas, "x0");
        ui.numberDiamondAnim = ui.numberDiamondText.gameObject.AddComponent<Animator>();

        ui.mainMenu = Make("MainMenu", canvas);
        Transform menu = ui.mainMenu.transform;
        Tint(Make("MenuBackground", menu).AddComponent<Image>().gameObject, true, false);
        ui.mainSongUI = Row("MainSong", menu, ui, true);
        ui.musicSettingText = Label("MusicSetting", menu, "Music: On");
        ui.soundSettingText = Label("SoundSetting", menu, "Sound: On");
        ListSongController songList = Make("SongList", menu).AddComponent<ListSongController>();
        songList.songContainer = Make("Songs", songList.transform);
        // Unlike the ball and tile templates, this row is not made an asset: it stays in the scene
        // under SongList, inactive, and ListSongController reads it through songPrefab.
        songList.songPrefab = Row("SongRow", songList.transform, ui, false).gameObject;

        Transform game = Make("GameContainer", canvas).transform;
        // The bottom bar, like the result and revival screens, the store, the tutorial and the
        // round controls below, starts inactive. After Build the canvas therefore shows only the
        // counters and the main menu; GameContainer and GameResult are active, but every child
        // made for them is not.
        ui.bottomInfo = Make("BottomInfo", game, false);
        Tint(ui.bottomInfo.AddComponent<Image>().gameObject, false, true);
        ui.nameSongBottom = Label("BottomSong", ui.bottomInfo.transform);
        ui.highScoreBottom = Label("BottomHighScore", ui.bottomInfo.transform);

        ui.gameResult = Make("GameResult", canvas).AddComponent<GameResult>();
        GameResult result = ui.gameResult;
        result.resultScreen = Make("ResultScreen", result.transform, false);
        Transform screen = result.resultScreen.transform;
        result.songNameText = Label("ResultSong", screen);
        result.currentScoreText = Label("ResultScore", screen);
        result.highScoreText = Label("ResultBest", screen);
        result.star1 = Make("ResultStar1", screen);
        result.star2 = Make("ResultStar2", screen);
        result.star3 = Make("ResultStar3", screen);
        Text scoreResult = Label("ScoreResult", screen);
        ui.scoreResultNum = scoreResult.gameObject.AddComponent<NumberRunning>();
        ui.scoreResultNum.text = scoreResult;
        result.revivalDialog = Make("RevivalDialog", result.transform, false);
        Transform dialog = result.revivalDialog.transform;
        result.timeImage = Make("TimeBar", dialog).AddComponent<Image>();
        result.dialogCurrentScoreText = Label("RevivalScore", dialog);
        result.dialogHighScoreText = Label("RevivalBest", dialog);
        result.dialogStar1 = Make("RevivalStar1", dialog);
        result.dialogStar2 = Make("RevivalStar2", dialog);
        result.dialogStar3 = Make("RevivalStar3", dialog);
        result.timeRemainCountDown = Label("RevivalCountdown", dialog).gameObject.AddComponent<TimeCountDown>();

        StoreController store = Make("Store", canvas, false).AddComponent<StoreController>();
        gameStatic.storeController = store;
        store.ballsSprite = Enumerable.Range(0, 7).Select(i => new Sprite("ball" + i)).ToArray();
        store.ballsColor = Enumerable.Range(0, 10).Select(i => new Color(i / 9f, 0.5f, 1 - i / 9f)).ToArray();
        // One price per ball sprite, seven of each, with ball 0 at price 0.
        store.ballsPrice = new[] { 0, 20, 40, 60, 80, 100, 150 };
        store.ballContainer = Make("Balls", store.transform);
        store.diamondText = Label("Diamond", store.transform, "0");
        GameObject ball = Make("Ball");
        BallInfo ballInfo = ball.AddComponent<BallInfo>();
        ballInfo.img = ball.AddComponent<Image>();
        ballInfo.selectedText = Label("BallState", ball.transform);
        ballInfo.priceObj = Make("Price", ball.transform);
        ballInfo.priceText = Label("PriceText", ballInfo.priceObj.transform);
        // MakeAsset walks the children present at the call, so it comes after BallState, Price and
        // PriceText are added. Afterwards the ball and those children leave the scene, and only
        // clones of ballStorePrefab take part in frames.
        Engine.MakeAsset(ball);
        store.ballStorePrefab = ball;

        gameStatic.tutorial = Label("Tutorial", canvas, "Tap the black tiles", false).gameObject.AddComponent<Tutorial>();

        GameController controller = Make("GameController").AddComponent<GameController>();
        gameStatic.gameController = controller;
        controller.worldCanvas = Make("WorldCanvas");
        controller.boxsContainer = Make("Boxes", Make("World").transform);
        Transform boxes = controller.boxsContainer.transform;
        // Each lane marker sits at its LaneX centre on the top edge of the view, y = HalfHeight.
        // Host.Show maps a tile to a lane by matching x within 0.01 against these markers, so a
        // tile at x 0.78125 reports lane 2.
        controller.defaulBoxPos = LaneX.Select((x, i) => Place(Make("Lane" + i, boxes), x, HalfHeight).transform).ToArray();
        // A width of 8 exceeds the 6.25-unit view, so the edge triggers span every lane. Top, with
        // offset 0.5, covers y from HalfHeight to HalfHeight + 1, just above the view; Bottom1,
        // with offset -0.5, covers -HalfHeight - 1 to -HalfHeight, just below it.
        Trigger(Place(Make("Top", boxes.parent), 0, HalfHeight), 8, 0.5f);
        Trigger(Place(Make("Bottom1", boxes.parent), 0, -HalfHeight), 8, -0.5f);
        controller.buttonStart = Make("ButtonStart", game, false);
        Tint(controller.buttonStart.AddComponent<SpriteRenderer>().gameObject, false, false);
        GameObject countdown = Make("StartCountdown", game, false);
        countdown.AddComponent<Text>();
        // Like RevivalCountdown, the start countdown's TimeCountDown sits on an object that
        // already carries a Text, and this Text is left empty.
        controller.startTimeCountDown = countdown.AddComponent<TimeCountDown>();
        controller.numRoundText = Label("Round", game, "", false);
        controller.numStar1 = Make("RoundStar1", game, false);
        controller.numStar2 = Make("RoundStar2", game, false);
        controller.numStar3 = Make("RoundStar3", game, false);
        // 88 clips are named from note{START_INDEX_NOTE} upward, so a clip's array index is its
        // number minus START_INDEX_NOTE.
        controller.ListNotesAudio = Enumerable.Range(GameController.START_INDEX_NOTE, 88).Select(i => new AudioClip("note" + i)).ToArray();
        controller.Instrument1 = new AudioClip("instrument1");
        controller.Instrument2 = new AudioClip("instrument2");
        controller.Instrument3 = new AudioClip("instrument3");
        // The failure tile gets no Box tag and no trigger. It is kept in the scene under Boxes
        // rather than made an asset, and it starts inactive.
        controller.boxSelectedFail = Tile("BoxSelectedFail", false);
        controller.boxSelectedFail.transform.SetParent(boxes);
        controller.boxSelectedFail.gameObject.SetActive(false);
        controller.boxSelectedFail.anim.SetEvent("BoxSelectedFail", 2, "endBoxSelectedFailAnimation");

        BoxBase shortTile = Tile("Box", true);
        // A scale of 1.54 across, against the 1.5625 lane spacing, leaves 0.0225 units between
        // tiles in neighbouring lanes; the height is GameController.DEFAULT_BOX_SIZE.
        shortTile.transform.localScale = new Vector3(1.54f, GameController.DEFAULT_BOX_SIZE, 1);
        Engine.MakeAsset(shortTile.gameObject);
        controller.boxSquarePrefab = shortTile.gameObject;
        BoxBase longTile = Tile("BoxLong", true);
        longTile.boxCollider = longTile.GetComponent<BoxCollider2D>();
        // Back's y scale is what Host.Height reads as a long tile's drawn height; the other parts
        // are empty child objects.
        longTile.backObj = Make("Back", longTile.transform);
        longTile.lineObj = Make("Line", longTile.transform);
        longTile.overlayObj = Make("Overlay", longTile.transform);
        longTile.dotObjBase = Make("Dot", longTile.overlayObj.transform);
        longTile.selectedObj = Make("Selected", longTile.transform);
        longTile.selectedCircleObj = Make("SelectedCircle", longTile.transform);
        longTile.dotStartTransform = Make("DotStart", longTile.transform).transform;
        Engine.MakeAsset(longTile.gameObject);
        controller.boxSquareLongPrefab = longTile.gameObject;
        GameObject label = Make("BoxNumText");
        // target is not set here, and HoveringText copies target.position every Update, so each
        // clone needs a target before its first frame.
        label.AddComponent<GUIText>();
        label.AddComponent<HoveringText>();
        Engine.MakeAsset(label);
        controller.boxNumTxtPrefab = label;
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(active);
        // SetParent with worldPositionStays false keeps the new object's zero local position, so
        // it sits at its parent's origin; a null parent leaves it at the root.
        gameObject.transform.SetParent(parent, false);
        return gameObject;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Make(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Place(GameObject gameObject, float x, float y)
    {
        // The world position is set after Make has parented the object, so the point given is
        // where the object ends up whatever its parent's position.
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>A trigger 1 unit high, above (0.5) or below (-0.5) its position.</summary>
    static void Trigger(GameObject gameObject, float width, float offsetY)
    {
        BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, 1);
        collider.offset = new Vector2(0, offsetY);
        collider.isTrigger = true;
    }

    static void Tint(GameObject gameObject, bool isMain, bool isBrighter)
    {
        ColorConfig config = gameObject.AddComponent<ColorConfig>();
        config.isMain = isMain;
        // isButton holds only when neither other flag does: the menu background gets isMain, the
        // bottom bar gets isBrighter, and the start button, with both false, gets isButton.
        config.isButton = !isMain && !isBrighter;
        config.isBrighter = isBrighter;
    }

    /// <summary>A tile: BoxBase and Animator, and for tiles on the board the tag "Box" and a trigger
    /// spanning from its pivot up.</summary>
    static BoxBase Tile(string name, bool onBoard)
    {
        GameObject tile = Make(name);
        BoxBase box = tile.AddComponent<BoxBase>();
        box.anim = tile.AddComponent<Animator>();
        if (onBoard)
        {
            tile.tag = "Box";
            Trigger(tile, 1, 0.5f);
        }
        return box;
    }

    /// <summary>A song row: index, name, singer and three stars; the list's template stays inactive.</summary>
    static SongUI Row(string name, Transform parent, MainUI ui, bool active)
    {
        // The row is built inactive and switched to its final state only once mainUI, the labels
        // and the stars are set, so a SongUI woken on activation sees its fields filled.
        GameObject row = Make(name, parent, false);
        SongUI song = row.AddComponent<SongUI>();
        song.mainUI = ui;
        song.indexTxt = Label("Index", row.transform);
        song.songNameTxt = Label("Name", row.transform);
        song.singerTxt = Label("Singer", row.transform);
        song.Stars = new[] { Make("Star1", row.transform), Make("Star2", row.transform), Make("Star3", row.transform) };
        row.SetActive(active);
        return song;
    }
}
