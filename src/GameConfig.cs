/*
 * Holds global settings: debug and auto-play switches, store and share text, the revive limit and
 * the derived theme colors. AUTO_PLAY is read by BoxBase to tap boxes automatically.
 */
using UnityEngine;

public class GameConfig
{
    public static bool DEBUG = false;
    public static bool AUTO_PLAY = false;

    public static string MAIN_GAME_ID = "ed-sheeran_perfect";
    public static string MAIN_GAME_NAME = "Nian Horan";
    public const string APP_ID = "YOUR_APP_ID";
    public static string GAME_URL = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";
    /// <summary>
    /// Built once when the type initializes, so later changes to the name or link don't update it.
    /// </summary>
    public static string SHARE_TEXT = "Come play this piano game : " + MAIN_GAME_NAME + " \nLink: " + GAME_URL;
    public const int NUMBER_REVIVAL_TIME = 2;
   public static Color mainColor = new Color(  21 / 255f, 215 / 255f, 103 / 255f);

    public static Vector3 brighterOffset = new Vector3(  140 / 255f, 70 / 255f, 110 / 255f);
    public static Color buttonColor = Color.black;
    /// <summary>
    /// Static fields initialize in textual order, so mainColor and brighterOffset must stay above
    /// these. For example, red is (21 + 140) / 255 = 161/255.
    /// </summary>
    public static Color brighterColor = new Color(mainColor.r + brighterOffset.x, mainColor.g + brighterOffset.y, mainColor.b + brighterOffset.z);
    public static Color darkerColor = new Color(mainColor.r - brighterOffset.x, mainColor.g - brighterOffset.y, mainColor.b - brighterOffset.z);
}
