/*
 * Drives a piano-tile game end to end through scripted Run commands, taps and frame steps, then
 * asserts on scores, tile positions, game states, UI text and printed sound lines. Most tests
 * begin with a Run sequence such as "main", "start" and a wait, then read tiles, the controller
 * and the UI through helpers inherited from GameTest. Several tests set static values such as
 * GameConfig.AUTO_PLAY, GameConfig.DEBUG, stored high scores or GameStatic.ins.numberRevival
 * before or between Run calls, so where those assignments sit matters. FailByWrongTap, Heights and
 * FloatComparer are shared by the tests to end a game and to compare tile heights.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Builds a new list of tile y positions in Tiles order on every read, so a value saved in a
    /// local is a snapshot to compare with a later read.
    /// </summary>
    static List<float> Heights => Tiles.Select(t => t.transform.position.y).ToList();

    /// <summary>
    /// The tests rely on 125 frames being enough to carry the game from PRE_GAME_OVER to GAME_OVER
    /// after a wrong tap.
    /// </summary>
    void FailByWrongTap()
    {
        TapBeside(LowestUntouched);
        Frames(125);
    }

    [Fact]
    public void ChoosingASongClearsTheBoardAndShowsItsInfo()
    {
        // Stored before the run so that the bottom info shown for song 5 can be checked for
        // "HighScore: 9".
        GameStatic.saveHighScore("bts_dna", 9);
        Run("main", "start", "wait 4.3");
        Tap(LowestUntouched);
        // Set to a non-zero value so the assertion below shows that choosing a song resets it to
        // 0.
        GameStatic.ins.numberRevival = 1;
        Run("home", "song 5");
        Assert.Equal((0, "0", 0), (Game.score, UI.scoreText.text, GameStatic.ins.numberRevival));
        Assert.Empty(Tiles);
        Assert.Equal(("Song: Dna", "HighScore: 9"), (UI.nameSongBottom.text, UI.highScoreBottom.text));
        Assert.True(UI.bottomInfo.activeSelf && Game.buttonStart.activeSelf);
        Assert.False(UI.mainMenu.activeSelf);
    }

    [Fact]
    public void StartCountsDownThenTheTilesComeDown()
    {
        Run("main", "start");
        Text countdown = Game.startTimeCountDown.GetComponent<Text>();
        List<string> shown = new List<string>();
        // Samples 235 frames and keeps a text only when it differs from the last kept one, so each
        // countdown step appears once; LastOrDefault is null on the empty list, so the first
        // visible text is kept.
        for (int frame = 0; frame < 235; frame++)
        {
            if (countdown.gameObject.activeInHierarchy && shown.LastOrDefault() != countdown.text) shown.Add(countdown.text);
            Frames(1);
        }
        Assert.Equal(new[] { "3", "2", "1", "Start" }, shown);
        Assert.False(Game.buttonStart.activeSelf);
        // The board container is still at 0 once the countdown ends, so any later fall comes from
        // the tiles themselves.
        Assert.Equal(0, Game.boxsContainer.transform.position.y);
        List<float> before = Heights;
        Frames(15);
        Assert.False(countdown.gameObject.activeSelf);
        // The first tile's drop over 15 frames; each earlier tile must fall by the same amount,
        // and only the first before.Count tiles are compared, so tiles added during those frames
        // do not matter.
        float moved = before[0] - Heights[0];
        Assert.True(moved > 0);
        Assert.Equal(before.Select(y => y - moved), Heights.Take(before.Count), new FloatComparer());
    }

    [Fact]
    public void RowsStackOnEachOtherInLanesThePreviousRowLeftFree()
    {
        Run("main");
        // Repeats over 30 fresh games so the stacking rule is checked on many generated boards.
        for (int game = 0; game < 30; game++)
        {
            Run("replay", "start", "wait 3");
            // GroupBy keeps first-appearance order, so rows[0] is the row of the first tile; each
            // next row must sit exactly one row height (Host.Height of its first tile) higher, to
            // three decimals, and share no x position with the row below.
            List<IGrouping<float, BoxBase>> rows = Tiles.GroupBy(t => t.transform.position.y).ToList();
            Assert.Equal(SceneBuilder.HalfHeight, rows[0].Key, 3);
            for (int i = 1; i < rows.Count; i++)
            {
                Assert.Equal(rows[i - 1].Key + Host.Height(rows[i - 1].First()), rows[i].Key, 3);
                Assert.Empty(rows[i].Select(t => t.transform.position.x).Intersect(rows[i - 1].Select(t => t.transform.position.x)));
            }
        }
    }

    [Fact]
    public void TappingATileSoundsItsNoteAndScoresOnRelease()
    {
        Run("main", "start", "wait 4.3");
        BoxBase tile = LowestUntouched;
        Tap(tile);
        // A single tap plays note64 at volume 0.5, marks the tile touched and raises the score
        // from 0 to 1.
        Assert.Contains("sound note64 pitch 1 volume 0.5", Engine.Printed);
        Assert.Equal((true, 1, "1"), (tile.isTouched, Game.score, UI.scoreText.text));
    }

    [Fact]
    public void HoldingALongTileGrowsTheHighlightSoundsItsNotesAndScoresAPointEveryThreeUnits()
    {
        Run("main", "start", "wait 4");
        // Waits for a tile whose num exceeds 1 and which has come below y 1.
        BoxBase tile = PlayUntil(t => t.num > 1 && t.transform.position.y < 1);
        int score = Game.score;
        // Holding 0.4 seconds grows the highlight to a y scale of 6, which at one point per three
        // units gives 6 / 3 = 2 extra points.
        Run("hold " + Pixel(tile.transform.position.x, tile, 2.5f) + " 0.4");
        Assert.Equal(6, tile.selectedObj.transform.localScale.y, 3);
        Assert.Equal(score + 2, Game.score);
        foreach (string note in new[] { "note72 pitch 1 volume 0.5", "note74 pitch 1 volume 0.5", "note76 pitch 1 volume 0.5", "note48 pitch 1 volume 0.3", "note55 pitch 1 volume 0.3" })
            Assert.Contains("sound " + note, Engine.Printed);

        tile = PlayUntil(t => t.num > 1 && t.transform.position.y < 1);
        score = Game.score;
        // A press at offset 3.5 leaves the tile untouched, and the short hold that follows adds no
        // score.
        Run("hold " + Pixel(tile.transform.position.x, tile, 3.5f) + " 0.1");
        Assert.False(tile.isTouched);
        Run("hold " + Pixel(tile.transform.position.x, tile) + " 0.1");
        Assert.Equal(score, Game.score);
    }

    [Fact]
    public void WrongTapSoundsTheFailMarksTheLaneThenEndsTheGame()
    {
        // The tap at 540, 100 is not treated as a fail, so the game stays PLAYING.
        Run("main", "start", "wait 4.3", "tap 540 100");
        Assert.Equal(GameController.GAME_STATE.PLAYING, Game.gameState);
        BoxBase tile = LowestUntouched;
        TapBeside(tile);
        Assert.Contains("sound note21 pitch 1 volume 1", Engine.Printed);
        Assert.Equal(GameController.GAME_STATE.PRE_GAME_OVER, Game.gameState);
        Vector3 marker = Game.boxSelectedFail.transform.position;
        // The fail marker sits 1.5625 to one side of the tile in x and at the tile's own height.
        Assert.Equal((1.5625f, tile.transform.position.y), (System.Math.Abs(marker.x - tile.transform.position.x), marker.y));
        Frames(125);
        Assert.Equal(GameController.GAME_STATE.GAME_OVER, Game.gameState);
        Assert.True(UI.gameResult.revivalDialog.activeSelf);
        Assert.False(Game.boxSelectedFail.gameObject.activeSelf);
    }

    [Fact]
    public void MissedTileSlidesTheBoardBackUpUnderTheFailMarkerThenEndsTheGame()
    {
        Run("main", "start", "wait 4");
        BoxBase tile = LowestUntouched;
        while (Game.gameState == GameController.GAME_STATE.PLAYING) Frames(1);
        Vector3 missed = tile.transform.position;
        float board = Game.boxsContainer.transform.position.y;
        Assert.Equal(GameController.GAME_STATE.PRE_GAME_OVER, Game.gameState);
        // The marker covers the missed tile's position with a y scale of 3.
        Assert.Equal((missed.x, missed.y, 3f), (Game.boxSelectedFail.transform.position.x, Game.boxSelectedFail.transform.position.y, Game.boxSelectedFail.transform.localScale.y));
        Frames(60);
        // The board rises 3 units over 120 frames: about 1.5 after 60 frames, the full 3 after
        // 120, with the marker moving up by the same 3.
        Assert.Equal(board + 1.5f, Game.boxsContainer.transform.position.y, 1);
        Frames(60);
        Assert.Equal(board + 3, Game.boxsContainer.transform.position.y, 3);
        Assert.Equal(missed.y + 3, Game.boxSelectedFail.transform.position.y, 3);
        Frames(5);
        Assert.True(UI.gameResult.revivalDialog.activeSelf);
    }

    [Fact]
    public void GameOverKeepsTheBestAndCountsTheRevivalDialogDownToTheResult()
    {
        // A stored best of 5 must survive a game that scores only 1.
        GameStatic.saveHighScore(GameConfig.MAIN_GAME_ID, 5);
        Run("main", "start", "wait 4.3");
        Tap(LowestUntouched);
        FailByWrongTap();
        GameResult result = UI.gameResult;
        Assert.Equal(5, GameStatic.getHighScore(GameConfig.MAIN_GAME_ID));
        Assert.Equal(("Score: 1", "Best: 5"), (result.dialogCurrentScoreText.text, result.dialogHighScoreText.text));
        Assert.False(result.dialogStar1.activeSelf);
        Run("wait 5");
        // After 5 seconds the fill is between 0.7 and 0.8 and the text reads "15"; waiting 15.1
        // more seconds closes the dialog and opens the result screen.
        Assert.InRange(result.timeImage.fillAmount, 0.7f, 0.8f);
        Assert.Equal("15", result.timeRemainCountDown.GetComponent<Text>().text);
        Run("wait 15.1");
        Assert.False(result.revivalDialog.activeSelf);
        Assert.Equal((true, "Perfect", "1", "Best 5"), (result.resultScreen.activeSelf, result.songNameText.text, result.currentScoreText.text, result.highScoreText.text));
    }

    [Fact]
    public void ReviveDropsTouchedTilesPutsTheLowestAtTheLanesStartAndPlaysOn()
    {
        Run("main", "start", "wait 4.3");
        BoxBase touched = LowestUntouched;
        Tap(touched);
        BoxBase lowest = LowestUntouched;
        FailByWrongTap();
        // Reviving closes the dialog, counts one revival and brings back the start button.
        Run("revive");
        Assert.Equal((false, 1, true), (UI.gameResult.revivalDialog.activeSelf, GameStatic.ins.numberRevival, Game.buttonStart.activeSelf));
        Assert.DoesNotContain(touched, Tiles);
        // The tile that was lowest and untouched at the fail becomes the first tile, placed at
        // HalfHeight.
        Assert.Equal((lowest, SceneBuilder.HalfHeight), (Tiles[0], lowest.transform.position.y));
        Run("start", "wait 4.3");
        Assert.Equal(GameController.GAME_STATE.PLAYING, Game.gameState);
        Assert.True(lowest.transform.position.y < SceneBuilder.HalfHeight);
    }

    [Fact]
    public void ReviveWithEveryTileLeftTouchedStartsTheNextRoundAtTheLanesStart()
    {
        Run("song 5", "start");
        // Plays song 5 until one untouched tile remains below y 1, taps it, then fails beside it
        // so the round is fully touched when revived.
        BoxBase last = PlayUntil(t => Tiles.Count(u => !u.isTouched) == 1 && t.transform.position.y < 1);
        Tap(last);
        TapBeside(last);
        Frames(125);
        Run("revive");
        // Reviving in this state prints the start of round 2.
        Assert.Contains("startNextRound :: 2", Engine.Printed);
        Assert.Equal(SceneBuilder.HalfHeight, Tiles[0].transform.position.y);
        Tap(PlayUntil(t => t.transform.position.y < 1));
        // One more tap after the revive gives a score of 4 and play continues.
        Assert.Equal((4, GameController.GAME_STATE.PLAYING), (Game.score, Game.gameState));
    }

    [Fact]
    public void TwoRevivalsAreTheLimitThenTheResultShows()
    {
        Run("main");
        // The first two fails each offer the revival dialog; the third goes straight to the result
        // screen.
        for (int revival = 0; revival < 2; revival++)
        {
            Run("start", "wait 4.3");
            FailByWrongTap();
            Assert.True(UI.gameResult.revivalDialog.activeSelf);
            Run("revive");
        }
        Run("start", "wait 4.3");
        FailByWrongTap();
        Assert.False(UI.gameResult.revivalDialog.activeSelf);
        Assert.True(UI.gameResult.resultScreen.activeSelf);
    }

    [Fact]
    public void EachRoundIsFasterWithItsNameAndStarsUntilReplayStartsOver()
    {
        // Auto play lets each round finish without taps, so the loop can wait for each round label
        // in turn.
        GameConfig.AUTO_PLAY = true;
        Run("main", "start");
        foreach ((string name, int star) in new[] { ("Round 2", 1), ("Round 3", 2), ("Endless", 3) })
        {
            while (!Game.numRoundText.gameObject.activeSelf || Game.numRoundText.text != name) Frames(1);
            Frames(1);
            // Only the star matching the round is shown, and speed is DEFAULT_BOX_SPEED plus that
            // star count.
            Assert.Equal(new[] { star == 1, star == 2, star == 3 }, new[] { Game.numStar1, Game.numStar2, Game.numStar3 }.Select(s => s.activeSelf));
            Assert.Equal(GameController.DEFAULT_BOX_SPEED + star, Game.boxSpeed);
            // Each new round starts with its first tile at HalfHeight and note id 64.
            Assert.Equal((SceneBuilder.HalfHeight, 64), (Tiles[0].transform.position.y, ((MusicNoteData)Tiles[0].listNotes[0]).id));
        }
        GameConfig.AUTO_PLAY = false;
        // Auto play is switched off and revivals set to 2, so the next miss goes straight to the
        // result with 3 stars saved.
        GameStatic.ins.numberRevival = 2;
        Run("wait 8");
        Assert.Equal((3, true), (GameStatic.getHighScoreStar(GameConfig.MAIN_GAME_ID), UI.gameResult.star3.activeSelf));
        Run("replay", "start", "wait 4.3");
        FailByWrongTap();
        // Replay restores a box speed of 10, and a quick fail shows the result with the first star
        // hidden.
        Assert.Equal((10f, true, false), (Game.boxSpeed, UI.gameResult.resultScreen.activeSelf, UI.gameResult.star1.activeSelf));
    }

    [Fact]
    public void ResultScreenReplaysOrGoesHome()
    {
        Run("main", "start", "wait 4.3");
        Tap(LowestUntouched);
        GameStatic.ins.numberRevival = 2;
        FailByWrongTap();
        GameResult result = UI.gameResult;
        Assert.Equal((true, "Perfect", "1", "Best 1", false), (result.resultScreen.activeSelf, result.songNameText.text, result.currentScoreText.text, result.highScoreText.text, result.star1.activeSelf));
        // Set above 10 so the replay below can be seen to restore 10.
        Game.boxSpeed = 12;
        Run("replay");
        Assert.Equal((false, 0, "0", 10f, true), (result.resultScreen.activeSelf, Game.score, UI.scoreText.text, Game.boxSpeed, Game.buttonStart.activeSelf));
        Assert.Empty(Tiles);
        Run("start", "wait 4.3", "home");
        List<float> stopped = Heights;
        Run("wait 1");
        Assert.Equal((true, GameController.GAME_STATE.PREPARING), (UI.mainMenu.activeSelf, Game.gameState));
        // Tiles keep the same heights a second after going home, so play has stopped.
        Assert.Equal(stopped, Heights);
    }

    [Fact]
    public void ContinueGoesBackToTheGameLeftForTheMenu()
    {
        Run("main", "start", "wait 4.5", "home");
        List<BoxBase> tiles = Tiles;
        List<float> left = Heights;
        Run("continue");
        Assert.Equal((false, true), (UI.mainMenu.activeSelf, Game.buttonStart.activeSelf));
        // After 3.9 seconds the countdown still holds the tiles where they were left; 0.5 seconds
        // later the same tiles lead the list and have moved down.
        Run("start", "wait 3.9");
        Assert.Equal(left, Heights);
        Run("wait 0.5");
        Assert.Equal(tiles, Tiles.Take(tiles.Count));
        Assert.True(Heights[0] < left[0]);
    }

    [Fact]
    public void SpeedDoublesTheTimeScaleAndOnlyANewPositiveSpeedChangesIt()
    {
        Run("speed");
        Assert.Equal(2, Time.timeScale);
        // Of 0, -1, 1, 3 and 3, only the first 3 is reported as a change, the repeated 3 is not,
        // and the time scale ends at 3.
        Assert.Equal(new[] { false, false, false, true, false }, new[] { 0f, -1f, 1f, 3f, 3f }.Select(Game.changeGameSpeed));
        Assert.Equal(3, Time.timeScale);
    }

    [Fact]
    public void AutoPlayPlaysAndScoresTilesThatReachTheBottom()
    {
        GameConfig.AUTO_PLAY = true;
        Run("main", "start", "wait 6");
        Assert.Equal(GameController.GAME_STATE.PLAYING, Game.gameState);
        Assert.Contains("sound note64 pitch 1 volume 0.5", Engine.Printed);
        // Within 6 seconds auto play plays note64 and scores at least 3 while the game stays
        // PLAYING.
        Assert.True(Game.score >= 3);
    }

    [Fact]
    public void DebugLabelsShowEachTilesNotesAndFollowIt()
    {
        GameConfig.DEBUG = true;
        Run("main", "start", "wait 4.2");
        // With DEBUG on, every tile's label is visible, shows getLog() and shares the tile's y.
        Assert.All(Tiles, tile =>
        {
            Assert.True(tile.text.gameObject.activeSelf);
            Assert.Equal(tile.getLog(), tile.text.text);
            Assert.Equal(tile.transform.position.y, tile.text.transform.position.y);
        });
        Assert.Contains("NoteId :: 64", Tiles[0].text.text);
    }

    [Fact]
    public void DebugKeysPlayNotesAndSetTheState()
    {
        // Keys A, F and G each print a sound line; L then sets PLAYING and P sets PREPARING.
        Run("main", "key A", "key F", "key G");
        Assert.Contains("sound instrument1 pitch 0.354 volume 0.5", Engine.Printed);
        Assert.Contains("sound note21 pitch 1 volume 0.5", Engine.Printed);
        Assert.Contains("sound note22 pitch 1 volume 0.5", Engine.Printed);
        Run("key L");
        Assert.Equal(GameController.GAME_STATE.PLAYING, Game.gameState);
        Run("key P");
        Assert.Equal(GameController.GAME_STATE.PREPARING, Game.gameState);
    }

    class FloatComparer : IEqualityComparer<float>
    {
        /// <summary>
        /// Treats floats within 0.001 as equal so small frame-step drift does not fail height
        /// comparisons.
        /// </summary>
        public bool Equals(float a, float b) => System.Math.Abs(a - b) < 0.001f;

        /// <summary>
        /// Returns 0 for every value, so floats that Equals treats as equal always share a hash.
        /// </summary>
        public int GetHashCode(float value) => 0;
    }
}
