/*
 * Adds press-and-hold to a palette button. Holding a custom-palette button for 0.15 s selects it
 * and stores it as AppContext's selected custom palette button. It then fires onLongPress and
 * raises the UI event that shows the colour picker. Releasing or leaving the button earlier
 * cancels the pending call.
 */
using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class CustomPaletteButton : PaletteButton, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private float holdTime = 0.15f;
    
    public UnityEvent onLongPress = new UnityEvent();

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        GetComponentInChildren<Text>().enabled = false;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if(type != Type.CustomPalette)
            return;

        // Invoke finds the method by its name string, so renaming OnLongPress silently breaks this
        // call and both CancelInvoke calls.
        Invoke("OnLongPress", holdTime);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(type != Type.CustomPalette)
            return;

        CancelInvoke("OnLongPress");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(type != Type.CustomPalette)
            return;

        CancelInvoke("OnLongPress");
    }

    private void OnLongPress()
    {
        if (type == Type.CustomPalette)
        {
            OnSelected();
        }
        AppContext.selectedCustomPaletteButton = this;
        onLongPress.Invoke();
        
        EventBus<UIEvent>.Raise(new UIEvent
        {
            action = UIEvent.Action.ShowColorPicker
        });
    }
}
