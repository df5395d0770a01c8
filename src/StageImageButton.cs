/*
 * A stage thumbnail tile that raises a SelectViewEvent with state ClickStage on the event bus 0.2
 * seconds after a click.
 */
using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class StageImageButton : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Set to the tile's stage number when StageCanvasController creates the tile.
    /// </summary>
    public int index;
    private static System.Action so;

    public void OnPointerClick(PointerEventData eventData)
    {
        Timer.Register(0.2f, () => {
            EventBus<SelectViewEvent>.Raise(new SelectViewEvent {
                state = SelectViewEvent.State.ClickStage,
            });
        });
    }
}
