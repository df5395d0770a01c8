/*
 * Tints this object's Image from ColorChangeEvents. With isApplyOnlyHue it follows only hue-bar
 * events, at full saturation and brightness; otherwise it uses the full HSV of every event.
 */
using ColoringLuna.Event;
using DG.Tweening;
using pEventBus;
using UnityEngine;

public class ColorChangeListener : MonoBehaviour, IEventReceiver<ColorChangeEvent>
{
    public bool isApplyOnlyHue;

    void Start()
    {
        EventBus.Register(this);
    }
    void OnDestroy()
    {
        EventBus.UnRegister(this);
    }

    public void OnEvent(ColorChangeEvent e)
    {
        if(isApplyOnlyHue)
        {
            // Picker events are skipped even when their colorBarIndex is 0, since they carry no
            // new hue.
            if(e.mode != ColorChangeEvent.Mode.ColorPicker && e.colorBarIndex == 0)
            {
                GetComponent<UnityEngine.UI.Image>().color = Color.HSVToRGB(e.h, 1, 1);
            }
        }
        else
        {
            GetComponent<UnityEngine.UI.Image>().color = Color.HSVToRGB(e.h, e.s, e.v);
        }
    }
}
