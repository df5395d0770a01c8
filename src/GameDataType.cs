using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The game data file's shape (src/Resources/GameData.json is the default) and its JSON form.
/// </summary>
public static class GameDataType
{
    public class GameData
    {
        public bool IsLaunched;
        public bool IsLoadCloudData;
        /// <summary>
        /// "coloring" or "custom".
        /// </summary>
        public string LastMode;
        public int LastStage;
        public ThumbnailName ThumbnailName;
        public ThumbnailSize ThumbnailSize;
        public Settings Settings;
        public Game[] Games;

        public static GameData FromJson(string json)
        {
            return JsonConvert.DeserializeObject<GameData>(json);
        }
    }

    public class Game
    {
        public Asset Asset;
    }

    public class Asset
    {
        public Coloring Coloring;
    }

    public class Coloring
    {
        /// <summary>
        /// Resources path of the stage's SVG, without extension.
        /// </summary>
        public string File;
    }

    /// <summary>
    /// File name prefixes of the thumbnails under persistentDataPath/coloring and /custom.
    /// </summary>
    public class ThumbnailName
    {
        public string Coloring;
        public string Custom;
    }

    public class ThumbnailSize
    {
        public int Width;
        public int Height;
    }

    public class Settings
    {
        public bool Sound;
        /// <summary>
        /// Whether each track ("bgm1" to "bgm3") is switched on.
        /// </summary>
        public Dictionary<string, bool> Bgm;
        public string SelectedBgm;
    }

    public static class Serialize
    {
        public static string ToJson(GameData gameData)
        {
            return JsonConvert.SerializeObject(gameData, Formatting.Indented);
        }
    }
}
