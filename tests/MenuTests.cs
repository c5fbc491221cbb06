using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Finds a row by the number in its index text, so rows are numbered from 1; First throws when
    /// no row shows that number.
    /// </summary>
    static SongUI Row(int index) => UnityEngine.Object.FindObjectsOfType<SongUI>().First(s => s.indexTxt.text == index + "");

    /// <summary>
    /// GameObject.Find sees only active objects, so the store must be open, or GetComponent is
    /// called on null.
    /// </summary>
    static BallInfo[] Balls => Enumerable.Range(0, 7).Select(i => GameObject.Find("BallSelected" + i).GetComponent<BallInfo>()).ToArray();

    [Fact]
    public void StartUpSizesTheCameraShowsTheMenuAndPlaysMenuMusicAtTheSavedVolumes()
    {
        // With the stub's 1080 by 1920 screen the aspect is 0.5625, so the size is 3.125 / 0.5625
        // ≈ 5.5556 and the view 2 × 5.5556 × 0.5625 = 6.25 units wide.
        Assert.Equal(3.125f / Camera.main.aspect, Camera.main.orthographicSize, 4);
        Assert.Equal(GameConfig.MAIN_GAME_NAME, UI.mainSongUI.songNameTxt.text);
        Assert.Equal(GameConfig.MAIN_GAME_ID, UI.mainSongUI.songID);
        Assert.Contains("sound menuMusic pitch 1 volume 1", Engine.Printed);
        Assert.Equal(GameConfig.mainColor, GameObject.Find("MenuBackground").GetComponent<Image>().color);
        // There is one more active SongUI than there are listed ids.
        Assert.Equal(ListSongController.listSongIds.Length, UnityEngine.Object.FindObjectsOfType<SongUI>().Length - 1);

        // The saved music setting is read at start-up: after the restart the menu music plays at
        // volume 0, while the sound source keeps volume 1.
        GameStatic.saveMusicSetting(false);
        host = new Host();
        Assert.Contains("sound menuMusic pitch 1 volume 0", Engine.Printed);
        Assert.Equal(1, GameSounds.ins.audioSound.volume);
    }

    [Fact]
    public void SongListHasARowForEveryListedIdWithItsChartAndSavedStarsEvenPastAMissingChart()
    {
        // Two stars are saved before the restart so that the rows built at start-up show them.
        GameStatic.saveHighScoreStar("bts_dna", 2);
        host = new Host();
        Assert.Equal(ListSongController.listSongIds, GameStatic.ins.songData.listSong.Select(s => s.id));
        SongUI row = Row(5);
        Assert.Equal(("Dna", "Bts", "bts_dna"), (row.songNameTxt.text, row.singerTxt.text, row.songID));
        // Two active stars and one inactive match the 2 saved for bts_dna, which is row 5.
        Assert.Equal(new[] { true, true, false }, row.Stars.Select(s => s.activeSelf));
        // Rows count from 1, so the main song's row is its index in listSongIds plus one.
        SongUI main = Row(Array.IndexOf(ListSongController.listSongIds, GameConfig.MAIN_GAME_ID) + 1);
        Assert.Equal(("Perfect", "Ed Sheeran"), (main.songNameTxt.text, main.singerTxt.text));
        Assert.DoesNotContain(Row(1).Stars, s => s.activeSelf);

        string[] ids = ListSongController.listSongIds;
        // The finally block restores the static list even if the host throws, because static
        // fields outlive this test.
        ListSongController.listSongIds = new[] { "no-such-song", "bts_dna" };
        try { host = new Host(); }
        finally { ListSongController.listSongIds = ids; }
        // A missing chart still gives an entry, with a null name, and the next song loads. The
        // failure goes through Debug.LogError, which the stub prints with an "Error: " prefix, so
        // GameTest's check for lines starting "Exception" does not trip.
        Assert.Equal(new[] { null, "Dna" }, GameStatic.ins.songData.listSong.Select(s => s.songName));
        Assert.Contains(Engine.Printed, line => line.StartsWith("Error: System.NullReferenceException"));
    }

    [Fact]
    public void ChartReadsItsNameLengthsSegmentsRowsTilesAndNotes()
    {
        LevelData level = new LevelData(GameConfig.MAIN_GAME_ID);
        Assert.Equal(("Perfect", "Ed Sheeran", 300, 600, 7, 0), (level.songName, level.singer, level.minLength, level.maxLength, level.numNote, level.offsetSpeed));
        // listSegments holds Hashtables whose notes entry is an ArrayList of rows, each an
        // ArrayList of tile Hashtables.
        ArrayList rows = (ArrayList)((Hashtable)level.listSegments[0])["notes"];
        Assert.Equal(new[] { 1, 1, 2, 1, 1, 1 }, rows.Cast<ArrayList>().Select(r => r.Count));
        Hashtable longTile = (Hashtable)((ArrayList)rows[3])[0];
        // The unboxing casts throw unless num is stored as an int and length, size_y and speed as
        // floats.
        Assert.Equal((2, 600f, 6f, 1f), ((int)longTile["num"], (float)longTile["length"], (float)longTile["size_y"], (float)longTile["speed"]));
        MusicNoteData note = (MusicNoteData)((ArrayList)longTile["notes"])[1];
        Assert.Equal((74, 0.15f, 300f, 1.5f), (note.id, note.startTime, note.noteLength, note.sizeY));
        // extra_notes is read into MusicNoteData objects as well, separately from notes.
        MusicNoteData extra = (MusicNoteData)((ArrayList)longTile["extra_notes"])[1];
        Assert.Equal((55, 3f), (extra.id, extra.sizeY));
    }

    [Fact]
    public void ChartWithMissingKeysReadsZerosAndEmptyLists()
    {
        // The file is written where Resources.Load looks for "Level/test_sparse". WriteAllText
        // does not create folders, so Resources/Level must already exist.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Level", "test_sparse.json"), "{\"track_1\":[{\"notes\":[[{\"notes\":[{}]}]]}]}");
        LevelData level = new LevelData("test_sparse");
        Assert.Equal((null, 0, 0), (level.songName, level.numNote, level.minLength));
        Hashtable tile = (Hashtable)((ArrayList)((ArrayList)((Hashtable)level.listSegments[0])["notes"])[0])[0];
        // Missing num and size_y are still stored as boxed 0 and 0f, so the casts succeed. The
        // empty note object gives id 0.
        Assert.Equal((0, 0f), ((int)tile["num"], (float)tile["size_y"]));
        Assert.Equal(0, ((MusicNoteData)((ArrayList)tile["notes"])[0]).id);
        // A missing extra_notes key gives an empty ArrayList, not null.
        Assert.Empty((ArrayList)tile["extra_notes"]);
    }

    [Fact]
    public void StoreSellsABallForEnoughDiamondsAndRefusesOtherwise()
    {
        GameStatic.addDiamond(50);
        Run("store");
        StoreController store = GameStatic.ins.storeController;
        BallInfo[] balls = Balls;
        Assert.Equal(("ball3", store.ballsColor[3]), (balls[3].img.sprite.name, balls[3].img.color));
        Assert.Equal(("Selected", false), (balls[0].selectedText.text, balls[0].priceObj.activeSelf));
        Assert.Equal(("Locked", "20", true), (balls[1].selectedText.text, balls[1].priceText.text, balls[1].priceObj.activeSelf));
        Assert.Equal("50", store.diamondText.text);

        // Buying ball 1 leaves 50 - 20 = 30 diamonds and unlocks and selects it, so ball 0's label
        // goes blank.
        Run("ball 1");
        Assert.Equal((30, "30", 1, true), (GameStatic.getNumDiamond(), store.diamondText.text, GameStatic.getBallSelected(), GameStatic.isUnlockBall(1)));
        Assert.Equal(("", "Selected", false), (balls[0].selectedText.text, balls[1].selectedText.text, balls[1].priceObj.activeSelf));

        // The 30 left do not buy ball 6: the refusal is printed and nothing changes.
        Run("ball 6");
        Assert.Contains("Not enough diamond!", Engine.Printed);
        Assert.Equal((30, 1, false, "Locked"), (GameStatic.getNumDiamond(), GameStatic.getBallSelected(), GameStatic.isUnlockBall(6), balls[6].selectedText.text));

        // Choosing ball 1 again, now owned, plays exactly one click and costs nothing.
        int clicks = Sounded("buttonClick");
        Run("ball 1");
        Assert.Equal((clicks + 1, 30, 1), (Sounded("buttonClick"), GameStatic.getNumDiamond(), GameStatic.getBallSelected()));
        Run("ball 0", "close-store");
        Assert.False(store.gameObject.activeSelf);

        // After the restart, ball 1 is owned but not selected (ball 0 was chosen last), so it
        // shows neither a label nor a price; ball 2 stays locked.
        host = new Host();
        Run("store");
        balls = Balls;
        Assert.Equal(("", false), (balls[1].selectedText.text, balls[1].priceObj.activeSelf));
        Assert.Equal(("Locked", true), (balls[2].selectedText.text, balls[2].priceObj.activeSelf));
    }

    [Fact]
    public void SettingsAreSavedLabelledAndSetTheVolume()
    {
        // Each music command toggles the setting, its label and the music volume, between 0 and 1.
        Run("music");
        Assert.Equal((false, "Music: Off", 0f), (GameStatic.isMusicEnable(), UI.musicSettingText.text, GameSounds.ins.audioMusic.volume));
        Run("music");
        Assert.Equal((true, "Music: On", 1f), (GameStatic.isMusicEnable(), UI.musicSettingText.text, GameSounds.ins.audioMusic.volume));
        // The sound setting toggles on its own and sets only the sound source's volume.
        Run("sound");
        Assert.Equal((false, "Sound: Off", 0f), (GameStatic.isSoundEnable(), UI.soundSettingText.text, GameSounds.ins.audioSound.volume));
    }

    [Fact]
    public void TutorialShowsAndIsRemembered()
    {
        Run("tutorial");
        Assert.True(GameStatic.ins.tutorial.gameObject.activeInHierarchy);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void LeaderboardSignsInFirstThenShows()
    {
        // The base class starts disconnected, so the first command only signs in; the stub's
        // sign-in always succeeds.
        Run("leaderboard");
        Assert.True(GameStatic.IsConnectedGooglePlayService);
        Assert.DoesNotContain("leaderboard shown", Engine.Printed);
        Run("leaderboard");
        Assert.Contains("leaderboard shown", Engine.Printed);
    }

    [Fact]
    public void RateOpensTheStoreAddressAndQuitStops()
    {
        Run("rate");
        Assert.Contains("open " + GameConfig.GAME_URL, Engine.Printed);
        Run("quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NumberRunningCountsUpThenCallsBackAndShowsATargetAtOrBelowTheStartAtOnce()
    {
        UI.gameResult.resultScreen.SetActive(true);
        NumberRunning number = UI.scoreResultNum;
        int calls = 0;
        // Counts from 0 to 100 over 0.5 seconds, with a callback that counts its calls.
        number.startRun(0, 100, 0.5f, () => calls++);
        // Six frames at 60 per second is 0.1 s, a fifth of the run, so the text must lie strictly
        // between the two ends.
        Frames(6);
        Assert.InRange(int.Parse(number.text.text), 1, 99);
        // Sixty more frames pass the 0.5 s end: the text reaches exactly 100 and the callback has
        // run once.
        Frames(60);
        Assert.Equal(("100", 1), (number.text.text, calls));
        // A target of 40, below the start of 100, shows at once with no frames, and here startRun
        // gets no callback.
        number.startRun(100, 40, 1);
        Assert.Equal("40", number.text.text);
    }

    [Fact]
    public void HeadUpTextsShowTheirNumbers()
    {
        UI.updateScore(5);
        UI.updateHighScore(7);
        // Ball and diamond counts get an "x" prefix; score texts show the bare number.
        UI.updateNumberBall(3, true);
        UI.updateNumberDiamond(4);
        Assert.Equal(("5", "7", "x3", "x4"), (UI.scoreText.text, UI.highScoreText.text, UI.numberBallText.text, UI.numberDiamondText.text));
    }

    [Fact]
    public void ColorsAndSoundsAreLookedUpByNumber()
    {
        Color[] colors = GameColors.ins.boxColors;
        // Expected colours: 1 gives index 0, 5 gives 4, 9 and 0 give 5, 25 gives 8, 99 gives 12
        // and 100 gives 13.
        Assert.Equal(new[] { colors[0], colors[4], colors[5], colors[5], colors[8], colors[12], colors[13] },
            new[] { 1, 5, 9, 0, 25, 99, 100 }.Select(GameColors.ins.getBoxColor));
        foreach (int number in new[] { 1, 3, 0, 75, 150 }) GameSounds.ins.playBoxTriggerSound(number);
        GameSounds.ins.playButtonClick();
        GameSounds.ins.playNewBallAdded();
        GameSounds.ins.playGameOver();
        // Each sound line reads "sound <clip> pitch …", so its second word is the clip. The last
        // eight lines must be triggers 0, 2, 5, 12 and 12 for the numbers 1, 3, 0, 75 and 150,
        // then the click, new-ball and game-over clips.
        Assert.Equal(new[] { "boxTrigger0", "boxTrigger2", "boxTrigger5", "boxTrigger12", "boxTrigger12", "buttonClick", "addBallMusic", "gameOver" },
            Engine.Printed.Skip(Engine.Printed.Count - 8).Select(line => line.Split(' ')[1]));
    }
}
