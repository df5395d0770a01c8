using ColoringLuna.Event;
using UnityEngine;

/// <summary>
/// State shared by the scripts for the whole run.
/// </summary>
public static class AppContext
{
    public static float currentH;
    public static float currentS;
    public static float currentV;
    public static Color32 pickerHBarColor;
    public static CustomPaletteButton selectedCustomPaletteButton;
    public static GameModeEvent.Mode gameMode;
    public static int currentGameIdx;
    public static int currentStoryIdx;
    public static Sprite[] thumbnails;
    public static Sprite[] coloringThumbnails;
    public static Sprite[] customThumbnails;
    /// <summary>
    /// File name of the game data under Application.persistentDataPath.
    /// </summary>
    public static string gameDataPath = "GameData.json";
    public static bool isSandbox;
    /// <summary>
    /// "LaunchView" while the select view shows in the launch scene.
    /// </summary>
    public static string currentScene = "";
    /// <summary>
    /// Width of the stage SVGs; thumbnails are rendered at ThumbnailSize.Width / SVG_SIZE.
    /// </summary>
    public static int SVG_SIZE = 64;
}
