using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the host on a fresh scene with nothing saved, and plays through its commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected Host host;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        GameConfig.AUTO_PLAY = false;
        GameConfig.DEBUG = false;
        GameStatic.IsConnectedGooglePlayService = false;
        host = new Host();
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Engine.Printed, line => line.StartsWith("Exception"));
    }

    protected static GameController Game => GameStatic.ins.gameController;

    protected static MainUI UI => GameStatic.ins.mainUI;

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) host.Run(command);
    }

    /// <summary>The tiles on the board, lowest first.</summary>
    protected static List<BoxBase> Tiles => Host.Board();

    protected static BoxBase LowestUntouched => Tiles.FirstOrDefault(t => !t.isTouched);

    protected void Frames(int count) => Run("wait " + (count / 60.0).ToString(CultureInfo.InvariantCulture));

    /// <summary>Taps each tile as it comes down until the lowest untouched one meets the condition.</summary>
    protected BoxBase PlayUntil(Func<BoxBase, bool> condition)
    {
        for (int frame = 0; frame < 3000; frame++)
        {
            BoxBase next = LowestUntouched;
            if (next != null && condition(next)) return next;
            if (next != null && next.num == 1 && next.transform.position.y < 1) Tap(next);
            else Frames(1);
        }
        throw new TimeoutException();
    }

    /// <summary>The pixel at x and a height up from the tile's pivot.</summary>
    protected static string Pixel(float x, BoxBase tile, float up = 0.5f)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(x, tile.transform.position.y + up, 0));
        return Math.Round(at.x) + " " + Math.Round(at.y);
    }

    protected void Tap(BoxBase tile) => Run("tap " + Pixel(tile.transform.position.x, tile));

    /// <summary>A tap in the lane beside the tile, at the tile's height.</summary>
    protected void TapBeside(BoxBase tile)
    {
        float x = tile.transform.position.x;
        Run("tap " + Pixel(x > 0 ? x - 1.5625f : x + 1.5625f, tile));
    }

    protected int Sounded(string clip) => Engine.Printed.Count(line => line.StartsWith("sound " + clip + " "));
}
