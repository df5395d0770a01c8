using System;
using System.IO;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

public static class GameHelper
{
    public static GameDataType.GameData gameData;

    /// <summary>
    /// Reads the saved game data file, or the default data from Resources when there is none yet.
    /// </summary>
    public static void LoadGameData()
    {
        var path = Application.persistentDataPath + "/" + AppContext.gameDataPath;
        var json = File.Exists(path) ? File.ReadAllText(path) : Resources.Load<TextAsset>("GameData").text;
        gameData = GameDataType.GameData.FromJson(json);
    }

    public static void WriteJsonData(string path, string json)
    {
        File.WriteAllText(path, json);
    }

    /// <summary>
    /// Stores json as the cloud save named after the file of path.
    /// </summary>
    public static void WriteCloudData(string path, string json, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        var client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution(Path.GetFileName(path), DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
            {
                if (status != SavedGameRequestStatus.Success)
                {
                    callback(status, game);
                    return;
                }
                client.CommitUpdate(game, new SavedGameMetadataUpdate(), Encoding.UTF8.GetBytes(json), callback);
            });
    }

    /// <summary>
    /// Calls back with the cloud save's bytes: empty when nothing was saved yet, null when the
    /// save could not be read.
    /// </summary>
    public static void LoadCloudGameData(Action<string, SavedGameRequestStatus, byte[]> callback)
    {
        var client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution(AppContext.gameDataPath, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
            {
                if (status != SavedGameRequestStatus.Success)
                {
                    callback(AppContext.gameDataPath, status, null);
                    return;
                }
                client.ReadBinaryData(game, (readStatus, bytes) => callback(game.Filename, readStatus, bytes));
            });
    }
}
