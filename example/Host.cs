using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the game: it builds the scene, runs 60 frames a second and hands in the
/// player's buttons and hands, one command a line.
/// </summary>
public class Host
{
    public const float Frame = 1 / 60f;

    public static void Main()
    {
        Host host = new Host();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                host.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("cannot do '" + line + "': " + e.Message);
            }
        }
    }

    /// <summary>Builds the scene and runs its first frame.</summary>
    public Host()
    {
        SceneBuilder.Build();
        Engine.Step(Frame);
    }

    public void Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        MainUI ui = GameStatic.ins.mainUI;
        GameController game = GameStatic.ins.gameController;
        switch (words[0])
        {
            case "main": ui.mainSongUI.Play(); break;
            case "song": UnityEngine.Object.FindObjectsOfType<SongUI>().First(s => s.indexTxt.text == words[1]).Play(); break;
            case "start": game.startGame(); break;
            case "revive": ui.gameResult.hideRevivalDialog(); game.revival(); break;
            case "replay": ui.gameResult.hideGameResult(); game.replay(); break;
            case "home": ui.gameResult.hideGameResult(); ui.showMainMenu(); break;
            case "continue": ui.loadOldGame(); break;
            case "store": GameStatic.ins.storeController.showSelectedBallMenu(); break;
            case "close-store": GameStatic.ins.storeController.hideSelectedBallMenu(); break;
            case "ball": GameObject.Find("BallSelected" + words[1]).GetComponent<BallInfo>().selectBall(); break;
            case "music": ui.toggleMusicSetting(); break;
            case "sound": ui.toggleSoundSetting(); break;
            case "tutorial": ui.showTutorial(); break;
            case "leaderboard": ui.showLeaderBoard(); break;
            case "rate": MainUI.openStore(); break;
            case "quit": ui.quitGame(); break;
            case "speed": ui.increaseSpeed(); break;
            case "key": Input.keys.Add(Enum.Parse<KeyCode>(words[1].ToUpperInvariant())); break;
            case "tap": Touch(words, 0); return;
            case "hold": Touch(words, Number(words[3])); return;
            case "wait": Frames(Number(words[1])); return;
            case "show": Show(); return;
            default: Console.WriteLine("unknown command: " + command); return;
        }
        Engine.Step(Frame);
        Input.keys.Clear();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Engine.Step(Frame);
    }

    /// <summary>A finger down at pixel X,Y for a frame, held there for the seconds given, then up.</summary>
    static void Touch(string[] words, float seconds)
    {
        Vector2 at = new Vector2(Number(words[1]), Number(words[2]));
        Finger(TouchPhase.Began, at);
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Finger(TouchPhase.Stationary, at);
        Finger(TouchPhase.Ended, at);
    }

    static void Finger(TouchPhase phase, Vector2 at)
    {
        Input.touches.Add(new Touch { phase = phase, position = at });
        Engine.Step(Frame);
        Input.touches.Clear();
    }

    /// <summary>Prints each active text with its object's name, then each tile on the board with its
    /// lane, its pixel span and whether it is touched.</summary>
    static void Show()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine(text.gameObject.name + ": " + text.text);
        foreach (BoxBase tile in Board())
        {
            Vector3 bottom = Camera.main.WorldToScreenPoint(tile.transform.position);
            Vector3 top = Camera.main.WorldToScreenPoint(tile.transform.position + Height(tile) * Vector3.up);
            int lane = Array.FindIndex(GameStatic.ins.gameController.defaulBoxPos, l => Math.Abs(l.position.x - tile.transform.position.x) < 0.01f);
            Console.WriteLine($"tile lane {lane} x {bottom.x:0} y {bottom.y:0}..{top.y:0} {(tile.isTouched ? "touched" : "untouched")}");
        }
    }

    /// <summary>The tiles on the board, lowest first.</summary>
    public static List<BoxBase> Board()
    {
        GameController game = GameStatic.ins.gameController;
        return game.boxSquarePool.listInUse.Concat(game.boxSquareLongPool.listInUse)
            .OrderBy(t => t.transform.position.y).Select(t => t.GetComponent<BoxBase>()).ToList();
    }

    /// <summary>A tile's drawn height: a long tile's is its back's.</summary>
    public static float Height(BoxBase tile) => tile.num > 1 ? tile.backObj.transform.localScale.y : tile.transform.localScale.y;
}
