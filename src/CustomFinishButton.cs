/*
 * On click, raises a Completed GameEvent, but only in Custom game mode; isSandbox keeps its
 * default.
 */
using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomFinishButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (AppContext.gameMode == GameModeEvent.Mode.Custom)
        {
            EventBus<GameEvent>.Raise(new GameEvent
            {
                state = GameEvent.State.Completed
            });
        }
    }
}
