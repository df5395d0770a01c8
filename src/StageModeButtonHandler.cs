using ColoringLuna.Event;
using UnityEngine;

/// <summary>
/// The stage mode switch: flips the carousel between "coloring" and "custom" and shows the mode
/// by where it sits (left for coloring, right for custom).
/// </summary>
public class StageModeButtonHandler : MonoBehaviour
{
    public float offset = 100f;

    /// <summary>
    /// Switches the carousel to the other mode and saves that mode as LastMode.
    /// </summary>
    public void SwitchMode()
    {
        var stageCanvas = GameObject.Find("StageCanvas").GetComponent<StageCanvasController>();
        var mode = stageCanvas.stageMode.Equals("coloring") ? "custom" : "coloring";
        stageCanvas.ChangeMode(mode, null);
        AppContext.gameMode = mode.Equals("coloring") ? GameModeEvent.Mode.Coloring : GameModeEvent.Mode.Custom;
        GameHelper.gameData.LastMode = mode;
        GameHelper.WriteJsonData(Application.persistentDataPath + "/" + AppContext.gameDataPath,
            GameDataType.Serialize.ToJson(GameHelper.gameData));
        SwitchPosition();
    }

    public void SwitchPosition()
    {
        var mode = GameObject.Find("StageCanvas").GetComponent<StageCanvasController>().stageMode;
        var pos = transform.localPosition;
        pos.x = mode.Equals("coloring") ? -offset : offset;
        transform.localPosition = pos;
    }
}
