/*
 * A sandbox button: a click raises a GameEvent with isSandbox set, with state Completed in
 * Complete mode and Init otherwise. SetInitMode and SetCompleteMode switch the mode together with
 * the button's sprite, which is loaded by name from Resources, so the picture matches what a click
 * will do.
 */
using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CompleteButton : MonoBehaviour, IPointerClickHandler
{
    public enum Mode
    {
        Complete,
        Init
    }
    
    public Mode mode = Mode.Complete;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (mode == Mode.Complete)
        {
            EventBus<GameEvent>.Raise(new GameEvent
            {
                state = GameEvent.State.Completed,
                isSandbox = true
            });
        }
        else
        {
            EventBus<GameEvent>.Raise(new GameEvent
            {
                state = GameEvent.State.Init,
                isSandbox = true
            });
        }
    }

    public void SetInitMode()
    {
        mode = Mode.Init;
        GetComponent<Image>().sprite = Resources.Load<Sprite>("btn_reset");
    }
    public void SetCompleteMode()
    {
        mode = Mode.Complete;
        GetComponent<Image>().sprite = Resources.Load<Sprite>("btn_finish");
    }
}
