using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

/// <summary>
/// A palette slot; its colour is the colour of its first child ProceduralImage.
/// </summary>
public class PaletteButton : MonoBehaviour
{
    public enum Type
    {
        Palette,
        CustomPalette
    }

    public Type type;

    protected void Start()
    {
    }

    public void OnSelected()
    {
        EventBus<PaletteButtonEvent>.Raise(new PaletteButtonEvent
        {
            state = PaletteButtonEvent.State.Click,
            selectedColor = transform.GetChild(0).GetComponent<ProceduralImage>().color
        });
    }
}
