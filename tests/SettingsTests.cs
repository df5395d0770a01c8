/*
 * Opens and closes the settings menu with each of its three buttons and checks the animated
 * positions, how it reverses mid-animation and how it blocks the stage canvas. It also checks that
 * the sound and music toggles are written to GameData.json and start or stop the matching audio
 * sources, and that the story entries open their canvases.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : SceneTest
{
    private static float Line()
    {
        // The settings line's bottom offset is the measure of how far the menu animation has gone:
        // 900 closed, -1600 open.
        return ((RectTransform)GameObject.Find("btn_settings_line").transform).offsetMin.y;
    }

    private static bool Playing(string track)
    {
        return Get<AudioSource>(track).isPlaying;
    }

    private void AssertClosed()
    {
        Assert.False(Get<Canvas>("SettingsCanvas").enabled);
        // A closed menu gives raycasts back to the stage canvas.
        Assert.True(Get<CanvasGroup>("StageCanvas").blocksRaycasts);
        Assert.Equal(900f, Line(), 1);
        Assert.Equal(-1000f, GameObject.Find("txt_sound").transform.localPosition.x, 1);
        Assert.Equal(0f, Get<Image>("settings_bg").color.a, 3);
    }

    [Fact]
    public void MenuOpensAndClosesTwiceAndReversesFromWhereItIs()
    {
        Launch();
        // The two rounds use different open and close buttons; SettingsButton both opens (round 0)
        // and closes (round 1).
        for (var round = 0; round < 2; round++)
        {
            Assert.Contains("Event SettingsEvent: Show", Run(round == 0 ? "click SettingsButton" : "click settings_gear"));
            Assert.True(Get<Canvas>("SettingsCanvas").enabled);
            Assert.False(Get<CanvasGroup>("StageCanvas").blocksRaycasts);
            Run("wait 0.5");
            // At 0.5 s the texts are mid-flight: the sound text has crossed zero and the epilogue
            // text has not.
            Assert.True(GameObject.Find("txt_sound").transform.localPosition.x > 0);
            Assert.True(GameObject.Find("txt_epilogue").transform.localPosition.x < 0);
            Run("wait 1");
            Assert.Equal(-1600f, Line(), 1);
            Assert.Equal(1f, Get<Image>("settings_bg").color.a, 3);
            Assert.Equal(285f, GameObject.Find("txt_epilogue").transform.localPosition.x, 1);
            Assert.Equal(248f, GameObject.Find("txt_sound").transform.localPosition.x, 1);
            // While open, the stage's clicks are refused by the host.
            Assert.Contains("takes no input", Run("click StageImage(Clone)"));

            Assert.Contains("Event SettingsEvent: Close", Run(round == 0 ? "click btn_settings_close" : "click SettingsButton", "wait 1.5"));
            AssertClosed();
        }

        // Clicking the gear at 0.4 s while it opens must reverse from the current line position,
        // so the line may move only slightly rather than jump to either end.
        Run("click settings_gear", "wait 0.4");
        var line = Line();
        Run("click settings_gear");
        Assert.InRange(Line(), line - 5, line + 60);
        Assert.Contains("Event SettingsEvent: Close", Run("wait 1.5"));
        AssertClosed();
    }

    [Fact]
    public void SoundToggleIsSavedAndStopsOrPlaysTheMusic()
    {
        Launch();
        var before = File.ReadAllText(Path.Combine(data, "GameData.json"));
        Run("click SettingsButton");
        Assert.True(Get<Toggle>("sound").isOn);
        // Opening the menu alone leaves the saved file unchanged.
        Assert.Equal(before, File.ReadAllText(Path.Combine(data, "GameData.json")));
        Assert.True(Playing("track_bgm1"));

        Run("click sound");
        Assert.False(Saved().Settings.Sound);
        Assert.False(Playing("track_bgm1"));
        Run("click sound");
        Assert.True(Saved().Settings.Sound);
        Assert.True(Playing("track_bgm1"));
    }

    [Fact]
    public void MusicTogglesAreSavedAndPlayTheSelectedTrack()
    {
        Launch();
        Run("click SettingsButton", "click bgm2");
        Assert.True(Saved().Settings.Bgm["bgm2"]);
        Assert.Equal("bgm2", Saved().Settings.SelectedBgm);
        Assert.True(Playing("track_bgm2"));
        Assert.False(Playing("track_bgm1"));

        // Turning bgm2 off keeps it as the selected track but stops all music.
        Run("click bgm2");
        Assert.False(Saved().Settings.Bgm["bgm2"]);
        Assert.Equal("bgm2", Saved().Settings.SelectedBgm);
        Assert.False(Playing("track_bgm2") || Playing("track_bgm1"));

        // With sound off, selecting bgm3 is saved but doesn't start it.
        Run("click sound", "click bgm3");
        Assert.Equal("bgm3", Saved().Settings.SelectedBgm);
        Assert.False(Playing("track_bgm3"));
    }

    [Fact]
    public void StoryButtonsShowTheirCanvases()
    {
        Launch();
        // Story canvases stack: opening one leaves those opened before it enabled.
        Run("click SettingsButton", "click txt_how_to", "click txt_prologue");
        Assert.True(Get<Canvas>("HowToPlayCanvas").enabled);
        Assert.True(Get<Canvas>("PrologueCanvas").enabled);
        Assert.False(Get<Canvas>("EpilogueCanvas").enabled);
        Run("click txt_epilogue");
        Assert.True(Get<Canvas>("EpilogueCanvas").enabled);
    }
}
