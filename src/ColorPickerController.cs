/*
 * Keeps a colour picker panel's H, S and V input fields and its two draggable thumbs in step, in
 * both directions. Colour events from the event bus either write the fields or move the thumbs.
 * Typing in a focused field moves the thumbs, using the cached texts of all three fields. Show
 * seeds AppContext's current H, S and V from the selected custom palette button. It then waits a
 * short timer, places the thumbs and, on the first show only, hooks the field listeners before
 * raising the Init event.
 */
using System;
using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class ColorPickerController : MonoBehaviour, IEventReceiver<ColorChangeEvent>
{
    public enum ColorSelectionMode
    {
        HSV,
        RGB,
    }
    public ColorSelectionMode selectionMode;

    /// <summary>
    /// Last text seen in each field. The value-change handlers refresh it whether or not the field
    /// has focus, so ChangeHexField can combine all three.
    /// </summary>
    private string hText;
    private string sText;
    private string vText;

    /// <summary>
    /// Reacts to three modes; any other mode, Init included, does nothing here.
    /// </summary>
    public void OnEvent(ColorChangeEvent eventData)
    {
        if (eventData.mode == ColorChangeEvent.Mode.ColorPicker)
        {
            float h, s, v;
            Color.RGBToHSV(eventData.color, out h, out s, out v);
            // Rounding happens before the int cast: s = 0.456 becomes 0.46 and shows as 46.
            // Writing the text fires OnSValueChange, which only refreshes the cached text unless
            // the field has focus.
            s = (float) Math.Round(s,2);
            v = (float) Math.Round(v,2);
            transform.Find("Panel").Find("Panel2").Find("SField").GetComponent<InputField>().text = string.Empty + ((int)(s * 100));
            transform.Find("Panel").Find("Panel3").Find("VField").GetComponent<InputField>().text = string.Empty + ((int)(v * 100));
        }
        else if (eventData.mode == ColorChangeEvent.Mode.ColorHBar)
        {
            float h, s, v;
            Color.RGBToHSV(eventData.color, out h, out s, out v);
            h = (float) Math.Round(h,2);
            // Hue is shown in degrees: h = 0.333 rounds to 0.33, and 0.33 * 360 = 118.8 truncates
            // to 118.
            transform.Find("Panel").Find("Panel1").Find("HField").GetComponent<InputField>().text = string.Empty + ((int)(h  * 360));
        }
        else if (eventData.mode == ColorChangeEvent.Mode.ColorBar)
        {
            // Only bar index 0 moves the hue thumb; the saturation/value thumb moves for every
            // ColorBar event.
            if (eventData.colorBarIndex == 0)
            {
                var hbar = GameObject.Find("PickerHBar").GetComponent<DraggableHbarContainer>();
                hbar.CalculatePosition(eventData.h);
            }
            var hclr = GameObject.Find("PickerBorder").GetComponent<DraggablePickerContainer>();
            hclr.CalculatePosition(eventData.s, eventData.v);
        }
    }

    /// <summary>
    /// Stays false until the first delayed callback of Show has run. It decides whether listeners
    /// get added and whether Init is raised at once or inside the timer.
    /// </summary>
    private bool isInit;

    // Start is called before the first frame update
    void Start()
    {
        EventBus.Register(this);
    }

    private void OnDestroy()
    {
        EventBus.UnRegister(this);
    }

    public void Show()
    {
        GetComponent<Canvas>().enabled = true;
        
        // The button is the one CustomPaletteButton stores on a long press; its colour is read
        // from the ProceduralImage on its first child.
        var pi = AppContext.selectedCustomPaletteButton.transform.GetChild(0).GetComponent<ProceduralImage>();
        var currentColor = pi.color;
        float h= 0f, s=0.0001f, v= 1f;
        // Pure white skips RGBToHSV and keeps the initial values above: hue 0, saturation 0.0001
        // and value 1.
        if (currentColor == Color.white)
        {
            AppContext.currentH = h;
            AppContext.currentS = s;
            AppContext.currentV = v;
        }
        else
        {
            Color.RGBToHSV(currentColor, out h, out s, out v);
            AppContext.currentH = h;
            AppContext.currentS = s;
            AppContext.currentV = v;
        }

        // On later shows Init is raised at once. On the first show it is raised inside the timer,
        // after the listeners exist.
        if (isInit)
        {
            EventBus<ColorChangeEvent>.Raise(new ColorChangeEvent
            {
                mode = ColorChangeEvent.Mode.Init,
                color = currentColor,
                h = AppContext.currentH,
                s = AppContext.currentS,
                v = AppContext.currentV,
            });
        }
        
        // The positioning runs 0.05 s after this call returns. The lambda reads the local h, s and
        // v, which hold the button's colour.
        Timer.Register(0.05f, () =>
        {
            var hbar = GameObject.Find("PickerHBar").GetComponent<DraggableHbarContainer>();
            hbar.CalculatePosition(h);
            
            var hclr = GameObject.Find("PickerBorder").GetComponent<DraggablePickerContainer>();
            hclr.CalculatePosition(s, v);

            if (!isInit)
            {
                AddHexChangeEvent();
                EventBus<ColorChangeEvent>.Raise(new ColorChangeEvent
                {
                    mode = ColorChangeEvent.Mode.Init,
                    color = currentColor,
                    h = AppContext.currentH,
                    s = AppContext.currentS,
                    v = AppContext.currentV,
                });
            }

            isInit = true;
        });
    }

    public void Hide()
    {
        GetComponent<Canvas>().enabled = false;

    }

    /// <summary>
    /// Adds listeners without removing any, so each call adds another set; Show's callback calls it
    /// only while isInit is false.
    /// </summary>
    private void AddHexChangeEvent()
    {
        InputField hField = transform.Find("Panel").Find("Panel1").Find("HField").GetComponent<InputField>();
        // Each handler reads its field again rather than using the passed string, and it also
        // caches the text for ChangeHexField. The caches start from the texts already shown.
        hText = hField.text;
        hField.onValueChanged.AddListener((a) => {OnHValueChange(hField); });
        InputField sField = transform.Find("Panel").Find("Panel2").Find("SField").GetComponent<InputField>();
        sText = sField.text;
        sField.onValueChanged.AddListener((a) => {OnSValueChange(sField); });
        InputField vField = transform.Find("Panel").Find("Panel3").Find("VField").GetComponent<InputField>();
        vText = vField.text;
        vField.onValueChanged.AddListener((a) => {OnVValueChange(vField); });
    }

    /// <summary>
    /// Treats the text as a hex code without its leading '#', and only acts while the field has
    /// focus.
    /// </summary>
    private void OnHexValueChange(InputField field)
    {
        if (!field.isFocused)
        {
            return;
        }
        ChangeHSVField(field.text);
    }
    /// <summary>
    /// The cache is updated before the focus check, so text written by OnEvent still reaches hText.
    /// Only a user edit with non-empty text moves the thumbs; the S and V handlers follow the same
    /// order.
    /// </summary>
    private void OnHValueChange(InputField field)
    {
        hText = field.text;
        if (!field.isFocused)
        {
            return;
        }
        if(hText.Length > 0) 
            ChangeHexField();
    }
    private void OnSValueChange(InputField field)
    {
        sText = field.text;

        if (!field.isFocused)
        {
            return;
        }
        if (sText.Length > 0) 
            ChangeHexField();

    }
    private void OnVValueChange(InputField field)
    {
        vText = field.text;

        if (!field.isFocused)
        {
            return;
        }
        if(vText.Length > 0) 
            ChangeHexField();

    }

    private void ChangeHexField()
    {

        Debug.Log("hText: " + hText);
        Debug.Log("sText: " + sText);
        Debug.Log("vText: " + vText);
        // All three cached texts have to parse as integers; while one does not, the thumbs stay
        // where they are. Hue is in degrees (180 gives 0.5) and S and V are percentages (50
        // gives 0.5).
        int hValue, sValue, vValue;
        if (!int.TryParse(hText, out hValue) || !int.TryParse(sText, out sValue) || !int.TryParse(vText, out vValue))
        {
            return;
        }
        float h = hValue / 360f;
        float s = sValue / 100f;
        float v = vValue / 100f;
        // The hue bar's CalculatePosition also rewrites AppContext's current H, S and V from the
        // colour it samples.
        var hbar = GameObject.Find("PickerHBar").GetComponent<DraggableHbarContainer>();
        hbar.CalculatePosition(h);
            
        var hclr = GameObject.Find("PickerBorder").GetComponent<DraggablePickerContainer>();
        hclr.CalculatePosition(s, v);
        s=v=1f;
    }

    private void ChangeHSVField(string text)
    {
        Color currentColor = GameObject.Find("SelectedColor").GetComponent<Image>().color;
        Color parsedColor;
        // If the text is not a valid colour, the SelectedColor image's colour is used, so the
        // thumbs are placed at that colour instead.
        if (ColorUtility.TryParseHtmlString("#" + text, out parsedColor))
            currentColor = parsedColor;
        
        float h, s, v;
        Color.RGBToHSV(currentColor, out h, out s, out v);
        // Only hue is rounded; s and v reach the picker unrounded.
        h = (float) Math.Round(h,2);
            
        var hbar = GameObject.Find("PickerHBar").GetComponent<DraggableHbarContainer>();
        hbar.CalculatePosition(h);
            
        var hclr = GameObject.Find("PickerBorder").GetComponent<DraggablePickerContainer>();
        hclr.CalculatePosition(s, v);

        s=v=1f;

    }
}
