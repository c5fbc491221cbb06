using UnityEngine;

/// <summary>
/// Holds the scene's main parts for every script, the run's state, and the values saved in
/// PlayerPrefs: best scores and stars per song, the store's balls and diamonds, the settings.
/// </summary>
public class GameStatic : MonoBehaviour
{
    public enum GAME_SCREEN
    {
        MAIN_MENU_SCREEN,
        GAME_SCREEN,
    }

    public static GameStatic ins;

    public static bool IsConnectedGooglePlayService;

    public MainUI mainUI;
    public GameController gameController;
    public StoreController storeController;
    public SongData songData;
    public Tutorial tutorial;

    public int numberRevival;
    public GAME_SCREEN currentScreen;
    public bool isFirstTime = true;

    void Awake()
    {
        ins = this;
    }

    public static int getHighScore(string songId)
    {
        return PlayerPrefs.GetInt("HighScore_" + songId);
    }

    /// <summary>
    /// Keeps the better of the saved score and this one.
    /// </summary>
    public static void saveHighScore(string songId, int score)
    {
        if (score > getHighScore(songId))
        {
            PlayerPrefs.SetInt("HighScore_" + songId, score);
        }
    }

    public static int getHighScoreStar(string songId)
    {
        return PlayerPrefs.GetInt("HighScoreStar_" + songId);
    }

    public static void saveHighScoreStar(string songId, int star)
    {
        if (star > getHighScoreStar(songId))
        {
            PlayerPrefs.SetInt("HighScoreStar_" + songId, star);
        }
    }

    public static int getBallSelected()
    {
        return PlayerPrefs.GetInt("BallSelected");
    }

    public static void saveBallSelected(int id)
    {
        PlayerPrefs.SetInt("BallSelected", id);
    }

    public static bool isUnlockBall(int id)
    {
        return PlayerPrefs.GetInt("UnlockBall_" + id) == 1;
    }

    public static void unLockBall(int id)
    {
        PlayerPrefs.SetInt("UnlockBall_" + id, 1);
    }

    public static int getNumDiamond()
    {
        return PlayerPrefs.GetInt("Diamond");
    }

    public static void addDiamond(int number)
    {
        PlayerPrefs.SetInt("Diamond", getNumDiamond() + number);
    }

    public static bool isMusicEnable()
    {
        return PlayerPrefs.GetInt("Music", 1) == 1;
    }

    public static void saveMusicSetting(bool isEnable)
    {
        PlayerPrefs.SetInt("Music", isEnable ? 1 : 0);
    }

    public static bool isSoundEnable()
    {
        return PlayerPrefs.GetInt("Sound", 1) == 1;
    }

    public static void saveSoundSetting(bool isEnable)
    {
        PlayerPrefs.SetInt("Sound", isEnable ? 1 : 0);
    }

    public static void setTutorial(int value)
    {
        PlayerPrefs.SetInt("Tutorial", value);
    }

    /// <summary>
    /// Signs in and records the answer; MainUI.showLeaderBoard shows the board once it is true.
    /// </summary>
    public static void ConnectToGooglePlayService()
    {
        Social.localUser.Authenticate(success =>
        {
            IsConnectedGooglePlayService = success;
        });
    }
}
