/*
 * Checks the complete button, the custom finish button, the complete canvas and long presses on
 * custom palette buttons by driving the host's commands and reading the printed events and the
 * components' state. The palette test calls pointer handlers directly to make an interrupted press
 * that the press command can't produce.
 */
using ColoringLuna.Event;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CompletionAndPaletteTests : SceneTest
{
    [Fact]
    public void CompleteButtonFinishesOrResetsAsSandboxWithItsSprite()
    {
        // Without Launch, each click on the complete button reports its event with the sandbox
        // suffix; the mode calls swap both the sprite and the event the next click sends.
        Assert.Contains("Event GameEvent: Completed (sandbox)", Run("click CompleteButton"));
        Run("call CompleteButton CompleteButton SetInitMode");
        Assert.Equal("btn_reset", Get<Image>("CompleteButton").sprite.name);
        Assert.Contains("Event GameEvent: Init (sandbox)", Run("click CompleteButton"));
        Run("call CompleteButton CompleteButton SetCompleteMode");
        Assert.Equal("btn_finish", Get<Image>("CompleteButton").sprite.name);
        Assert.Contains("Event GameEvent: Completed (sandbox)", Run("click CompleteButton"));
    }

    [Fact]
    public void CustomFinishButtonCompletesOnlyInTheCustomMode()
    {
        // After Launch the game is in coloring mode, so the custom finish button must stay silent.
        Launch();
        Assert.DoesNotContain("GameEvent", Run("click CustomFinishButton"));
        Run("click StageModeButton", "wait 1");
        // The appended newline proves the event ends right after "Completed", with no sandbox
        // suffix.
        Assert.Contains("Event GameEvent: Completed" + System.Environment.NewLine, Run("click CustomFinishButton"));
    }

    [Fact]
    public void CompleteCanvasShowsTheStageNumeralAndFadesInAndOut()
    {
        // Show with false lays the canvas out at full opacity at once, with no fade.
        Run("set AppContext.currentGameIdx 10", "call CompleteCanvas CompleteCanvas Show false");
        Assert.Equal("III", Text("StageText"));
        Assert.True(Get<Text>("StageText").enabled);
        Assert.Equal(Color.white, Get<Image>("complete_bg").color);
        Assert.True(Get<CanvasGroup>("CompleteCanvas").blocksRaycasts);
        // The call command prints the method's return value, so IsShow is read from the output.
        Assert.Contains("True", Run("call CompleteCanvas CompleteCanvas IsShow"));

        // Close turns off the canvas and its raycasts at once, while the colours take up to 0.8 s
        // to reach zero alpha.
        Run("call CompleteCanvas CompleteCanvas Close");
        Assert.False(Get<Canvas>("CompleteCanvas").enabled);
        Assert.False(Get<CanvasGroup>("CompleteCanvas").blocksRaycasts);
        Run("wait 0.8");
        Assert.Equal(0f, Get<Image>("complete_bg").color.a);
        Assert.Equal(0f, Get<Text>("StageText").color.a);

        // Show with true fades in: alpha is part way at 0.4 s and full at 0.8 s.
        Run("call CompleteCanvas CompleteCanvas Show true", "wait 0.4");
        Assert.InRange(Get<Image>("complete_bg").color.a, 0.3f, 0.8f);
        Run("wait 0.4");
        Assert.Equal(1f, Get<Image>("complete_bg").color.a);
        Assert.Equal(1f, Get<Text>("StageText").color.a);

        // For index 0 the stage text is turned off rather than shown empty.
        Run("set AppContext.currentGameIdx 0", "call CompleteCanvas CompleteCanvas Show false");
        Assert.False(Get<Text>("StageText").enabled);
    }

    [Fact]
    public void LongPressOnACustomPaletteButtonSelectsItAndOpensThePicker()
    {
        Assert.False(Get<Text>("CustomPaletteButtonLabel").enabled);
        // A 0.1 s press followed by a wait stays short, so waiting after release doesn't turn it
        // into a long press; a plain palette button sends nothing even when held for 0.3 s.
        Assert.DoesNotContain("Event", Run("press CustomPaletteButton 0.1", "wait 0.3"));
        Assert.DoesNotContain("Event", Run("press PaletteButton 0.3"));
        // Pointer down with null event data, then exit, must cancel the press before the
        // long-press time passes.
        Get<CustomPaletteButton>("CustomPaletteButton2").OnPointerDown(null);
        Get<CustomPaletteButton>("CustomPaletteButton2").OnPointerExit(null);
        Assert.DoesNotContain("Event", Run("wait 0.3"));
        Assert.Null(AppContext.selectedCustomPaletteButton);

        // A 0.2 s hold passes the threshold: it sends the button's colour, asks for the picker and
        // records the button as the selected one.
        var output = Run("press CustomPaletteButton2 0.2");
        Assert.Contains("Event PaletteButtonEvent: Click RGBA(0.200, 0.400, 0.800, 1.000)", output);
        Assert.Contains("Event UIEvent: ShowColorPicker", output);
        Assert.Same(Get<CustomPaletteButton>("CustomPaletteButton2"), AppContext.selectedCustomPaletteButton);
        Assert.True(Get<Canvas>("ColorPickerCanvas").enabled);
    }
}
