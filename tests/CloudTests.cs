/*
 * Drives the settings screen's cloud save and load buttons through scripted commands, then checks
 * the toasts in the returned output, the Curtain and SyncCanvas canvases, the saved game data and
 * the files left on disk. Save is tried with the network off, on, dropped between the click and
 * the reply, and with sign-in failing. Load is tried with no cloud copy, with a dropped
 * connection, as a full round trip that must restore a deleted custom image and the saved
 * settings, as a repeated load, and in sandbox mode, where it rebuilds from the local file.
 */
using System.IO;
using System.Linq;
using ColoringLuna.Event;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class CloudTests : SceneTest
{
    /// <summary>
    /// The uploaded copy is looked for in a cloud folder beside the data folder, so its text can be
    /// compared with the local GameData.json.
    /// </summary>
    private string Cloud
    {
        get { return Path.Combine(data, "..", "cloud", "GameData.json"); }
    }

    [Fact]
    public void SaveNeedsTheNetworkAndSignInThenStoresTheGameData()
    {
        Launch();
        Run("click SettingsButton", "net off");
        var output = Run("click txt_data_save", "wait 0.5");
        Assert.Contains("Toast: Please check the network status.", output);
        // Exactly one toast line appears: going offline reports once and writes nothing.
        Assert.Single(output.Split('\n'), l => l.StartsWith("Toast"));
        Assert.False(File.Exists(Cloud));

        Run("net on", "click txt_data_save", "wait 0.05");
        // At 0.05 seconds the save is still under way, so the curtain is up; by 0.15 seconds it is
        // down again.
        Assert.True(Get<Canvas>("Curtain").enabled);
        Assert.Contains("Toast: Saved.", Run("wait 0.1"));
        Assert.False(Get<Canvas>("Curtain").enabled);
        Assert.Equal(File.ReadAllText(Path.Combine(data, "GameData.json")), File.ReadAllText(Cloud));

        // The connection drops after the check: the service's failure is reported, not a save.
        output = Run("click txt_data_save", "wait 0.05", "net off", "wait 0.1", "net on");
        Assert.Contains("Toast: Please try again.", output);
        Assert.DoesNotContain("Toast: Saved.", output);

        // From here on sign-in fails, and the save must end with the retry toast and the curtain
        // lowered.
        PlayGamesPlatform.SignInFails = true;
        Assert.Contains("Toast: Please try again.", Run("click txt_data_save", "wait 0.2"));
        Assert.False(Get<Canvas>("Curtain").enabled);
    }

    [Fact]
    public void LoadBringsTheCloudDataBackAndRebuildsTheStages()
    {
        Launch();
        Run("click SettingsButton", "net off");
        Assert.Contains("Toast: Please check the network status.", Run("click txt_data_load", "wait 0.2"));
        Run("net on");
        Assert.Contains("Toast: There is no saved data.", Run("click txt_data_load", "wait 0.3"));
        Assert.False(Get<Canvas>("SyncCanvas").enabled);
        // With no cloud copy, the sync canvas never stays up and IsLoadCloudData stays false.
        Assert.False(Saved().IsLoadCloudData);
        Assert.Contains("Toast: Please check the network status.", Run("click txt_data_load", "wait 0.05", "net off", "wait 0.1", "net on"));
        Assert.False(Get<Canvas>("SyncCanvas").enabled);

        // bgm3 and the stage mode are changed after the save, so the load must put back the saved
        // values.
        Run("click txt_data_save", "wait 0.3", "click bgm3", "click StageModeButton", "wait 0.5");
        var png = Path.Combine(data, "custom/custom_4.png");
        // The custom image is deleted so the load can be seen to write it back.
        File.Delete(png);
        Run("click txt_data_load", "wait 0.25");
        var alert = Get<SyncAlert>("SyncCanvas");
        Assert.True(Get<Canvas>("SyncCanvas").enabled);
        // At 0.25 seconds the load is mid-way: the sync canvas is shown with progress between 0.1
        // and 0.9.
        Assert.InRange(alert.progress, 0.1f, 0.9f);

        var output = Run("wait 1");
        Assert.Contains("Toast: Data has been loaded.", output);
        Assert.Equal(1f, alert.progress);
        Assert.False(Get<Canvas>("SyncCanvas").enabled);
        Assert.True(File.Exists(png));
        Assert.True(Saved().IsLoadCloudData);
        Assert.False(Saved().Settings.Bgm["bgm3"]);
        Assert.Equal("coloring", Get<StageCanvasController>("StageCanvas").stageMode);
        Assert.Equal(GameModeEvent.Mode.Coloring, AppContext.gameMode);
        // The stage list's images must hold the rebuilt thumbnails in the same order.
        Assert.Equal(AppContext.thumbnails, GameObject.Find("StageContent").GetComponentsInChildren<UnityEngine.UI.Image>().Select(i => i.sprite));
        Assert.Null(GameObject.Find("TmpSVGRenderer(Clone)"));

        output = Run("click txt_data_load", "wait 1.5");
        // IndexOf gives -1 for a missing toast, which fails InRange, so this needs the
        // already-loaded toast to appear, and to come before a fresh loaded toast.
        Assert.InRange(output.IndexOf("Toast: Data has already been loaded"), 0, output.IndexOf("Toast: Data has been loaded."));
    }

    [Fact]
    public void SandboxLoadRebuildsFromTheLocalFile()
    {
        Launch();
        // bgm3 is clicked before the snapshot is written, so a sandbox load that reads the local
        // file keeps it true and never touches the cloud folder.
        Run("click SettingsButton", "click bgm3", "set AppContext.isSandbox true");
        var local = Saved();
        local.LastMode = "custom";
        File.WriteAllText(Path.Combine(data, "GameData.json"), GameDataType.Serialize.ToJson(local));
        var output = Run("click txt_data_load", "wait 1.5");
        Assert.Contains("Toast: Data has been loaded.", output);
        Assert.False(File.Exists(Cloud));
        Assert.True(Saved().Settings.Bgm["bgm3"]);
        Assert.False(Saved().IsLoadCloudData);
        Assert.Equal("custom", Get<StageCanvasController>("StageCanvas").stageMode);
        // Ten thumbnails with 8-pixel-wide textures are expected after the rebuild in custom mode.
        Assert.Equal(10, AppContext.thumbnails.Count(t => t.texture.width == 8));
    }
}
