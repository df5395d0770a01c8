/*
 * Drives the launch screen through to the stage carousel. It checks the launch animations, then
 * the cards and their scale. It checks the PNG thumbnails written for both modes and read back on
 * the next run, how a mode switch fills and swaps the two thumbnail caches, and the delayed card
 * click. A second scene build happens through Relaunch, which clears static state, except where a
 * test restores the thumbnails to show their reuse.
 */
using System.IO;
using System.Linq;
using ColoringLuna.Event;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchAndStageTests : SceneTest
{
    [Fact]
    public void StartButtonWaitsForItsFadeThenOpensTheSelectViewOnceBothInitsCallBack()
    {
        // Clicks within the first seven seconds are ignored, because the button stays disabled
        // until its fade ends.
        Run("click btn_start", "wait 3", "click btn_start", "wait 4");
        Assert.True(Get<Canvas>("LaunchCanvas").enabled);
        Assert.True(Get<AudioSource>("LaunchSound").isPlaying);
        Assert.False(Get<Button>("btn_start").enabled);

        Run("wait 0.5");
        Assert.True(Get<Button>("btn_start").enabled);
        // The pulse ring is scaling, so the idle animation runs once the button is usable.
        Assert.NotEqual(1f, GameObject.Find("PulseRound").transform.localScale.x);
        Run("click btn_start");
        // The curtain covers the switch; both canvases stay up during it.
        Assert.True(Get<Canvas>("Curtain").enabled);
        Assert.True(Get<Canvas>("LaunchCanvas").enabled);

        Run("wait 1");
        Assert.False(Get<Canvas>("Curtain").enabled);
        Assert.False(Get<Canvas>("LaunchCanvas").enabled);
        Assert.True(Get<Canvas>("SelectUICanvas").enabled);
        Assert.True(Get<Canvas>("StageCanvas").enabled);
        // The scene name still reads LaunchView after the select canvases open.
        Assert.Equal("LaunchView", AppContext.currentScene);
    }

    [Fact]
    public void LogoArtworkAndButtonAnimate()
    {
        // By twelve seconds every launch animation has reached its final value.
        Run("wait 12");
        Assert.Equal(1.3f, GameObject.Find("logo_0").transform.localScale.x, 3);
        Assert.Equal(1f, Get<Image>("logo_11").color.a, 3);
        Assert.Equal(1440f, ((RectTransform)GameObject.Find("mask_coloring_luna").transform).sizeDelta.x, 1);
        Assert.Equal(Color.white, Get<Image>("coloring_luna").color);
        Assert.Equal(1f, Get<Image>("btn_start").color.a, 3);
    }

    [Fact]
    public void FirstLaunchBuildsCardsInNaturalOrderAndWritesReadablePngsForBothModes()
    {
        Launch();

        var cards = Cards();
        // Names sort naturally, so thumbnail_10 comes last instead of after thumbnail_1, and
        // indices follow that order.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => "thumbnail_" + i), cards.Select(c => c.sprite.name));
        Assert.Equal(Enumerable.Range(0, 10), cards.Select(c => c.GetComponent<StageImageButton>().index));
        // The first card is scaled down from the centre card's 0.73: 0.36 × 0.73 / 0.835 ≈ 0.315.
        Assert.Equal(0.36f * 0.73f / 0.835f, cards[0].transform.localScale.x, 3);
        Assert.Equal(0.73f, cards[7].transform.localScale.x, 3);
        Assert.Equal(14400f, ((RectTransform)GameObject.Find("StageContent").transform).sizeDelta.x);
        // One file from each mode's folder is decoded to check that real 8-pixel-wide PNGs were
        // written.
        foreach (var file in new[] { "coloring/coloring_0.png", "custom/custom_9.png" })
        {
            var texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(Path.Combine(data, file)));
            Assert.Equal(8, texture.width);
        }
        Assert.True(Saved().IsLaunched);
        Assert.Equal(GameModeEvent.Mode.Coloring, AppContext.gameMode);
    }

    [Fact]
    public void NextLaunchReadsTheLastModesPngsBack()
    {
        // Custom mode is saved first so the next run starts in it.
        Launch();
        Run("click StageModeButton", "wait 1");
        // A 2×2 red image replaces card 3's file, so the next run must load it from disk rather
        // than regenerate it.
        var red = new Texture2D(2, 2);
        red.SetPixels(Enumerable.Repeat(new Color(1, 0, 0), 4).ToArray());
        File.WriteAllBytes(Path.Combine(data, "custom/custom_3.png"), red.EncodeToPNG());
        // The string replace relies on the saved JSON holding exactly `"LastStage": 0`.
        File.WriteAllText(Path.Combine(data, "GameData.json"), File.ReadAllText(Path.Combine(data, "GameData.json")).Replace("\"LastStage\": 0", "\"LastStage\": 3"));

        Relaunch();
        Launch();

        var stage = Get<StageCanvasController>("StageCanvas");
        Assert.Equal("custom", stage.stageMode);
        Assert.Equal(GameModeEvent.Mode.Custom, AppContext.gameMode);
        // Card 3 shows the red file, and the same sprite is stored in the shared thumbnail array.
        Assert.Equal(new Color(1, 0, 0), Cards()[3].sprite.texture.GetPixel(1, 1));
        Assert.Same(Cards()[3].sprite, AppContext.thumbnails[3]);
        Assert.Equal(Enumerable.Range(0, 10), Cards().Select(c => c.GetComponent<StageImageButton>().index));
        // The mode handler sits at +100 for custom, and the carousel opens on the saved stage.
        Assert.Equal(100f, GameObject.Find("StageModeButtonHandler").transform.localPosition.x);
        Assert.Equal(3, Get<ScrollSnap>("StageScrollView").CurrentIndex);

        // A scene reload in the same run builds the cards from the thumbnails in memory.
        var thumbnails = AppContext.thumbnails;
        Relaunch();
        AppContext.thumbnails = thumbnails;
        Launch();
        // With thumbnails kept in memory, the new cards reuse those very sprite objects.
        Assert.Same(thumbnails[3], Cards()[3].sprite);
        Assert.Equal(Enumerable.Range(0, 10), Cards().Select(c => c.GetComponent<StageImageButton>().index));
    }

    [Fact]
    public void ModeSwitchLoadsTheCardInViewFirstFillsBothCachesAndIsSaved()
    {
        Launch();
        var coloring = Cards().Select(c => c.sprite).ToArray();
        // Card 5 is scrolled into view, so the switch loads it before the others.
        Run("call StageScrollView ScrollSnap MoveToIndex 5");

        Run("click StageModeButton");
        // Right after the click card 5 already shows a new sprite while card 9 still has the old
        // one.
        Assert.NotSame(coloring[5], Cards()[5].sprite);
        Assert.Same(coloring[9], Cards()[9].sprite);
        Run("wait 1");
        var stage = Get<StageCanvasController>("StageCanvas");
        Assert.True(stage.isChanged);
        // After a second both caches are full: coloring holds the old sprites and custom holds the
        // cards now shown.
        Assert.Equal(coloring, AppContext.coloringThumbnails);
        Assert.Equal(Cards().Select(c => c.sprite), AppContext.customThumbnails);
        Assert.Equal("custom", Saved().LastMode);
        Assert.Equal(GameModeEvent.Mode.Custom, AppContext.gameMode);

        var custom = AppContext.customThumbnails;
        // Switching back restores the coloring sprites and leaves the custom cache object in
        // place.
        Run("click StageModeButton");
        Assert.Equal(coloring, Cards().Select(c => c.sprite));
        Assert.Same(custom, AppContext.customThumbnails);
        Assert.Equal("coloring", Saved().LastMode);
        Assert.Equal(GameModeEvent.Mode.Coloring, AppContext.gameMode);
        Assert.Equal(-100f, GameObject.Find("StageModeButtonHandler").transform.localPosition.x);

        // A later switch from the caches also calls back.
        var called = false;
        // When both caches are full the callback runs during the call itself.
        stage.ChangeMode("custom", () => called = true);
        Assert.True(called);
    }

    [Fact]
    public void RefreshShowsTheCurrentThumbnailAndKeepsTheModeCacheAfterASwitch()
    {
        Launch();
        var first = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 1f);
        Run("set AppContext.currentGameIdx 2");
        // Refresh takes the sprite at the current game index from the thumbnail array.
        AppContext.thumbnails[2] = first;
        Run("call StageCanvas StageCanvasController Refresh");
        Assert.Same(first, Cards()[2].sprite);
        // Before any switch the custom cache is still null.
        Assert.Null(AppContext.customThumbnails);

        Run("click StageModeButton", "wait 1");
        var second = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 1f);
        AppContext.thumbnails[2] = second;
        Run("call StageCanvas StageCanvasController Refresh");
        Assert.Same(second, Cards()[2].sprite);
        // After a switch, a refresh also leaves the new sprite in the custom cache at that index.
        Assert.Same(second, AppContext.customThumbnails[2]);
    }

    [Fact]
    public void CardClickSelectsTheStageAfterAFifthOfASecond()
    {
        Launch();
        // The click reports nothing at 0.1 s and has reported by 0.25 s, so the stage is chosen
        // after a fifth of a second.
        Assert.DoesNotContain("SelectViewEvent", Run("click StageImage(Clone)", "wait 0.1"));
        Assert.Contains("Event SelectViewEvent: ClickStage", Run("wait 0.15"));
    }
}
