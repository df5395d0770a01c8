// The host's part: what Unity and the scene files would do. Builds the scene objects in code with the names and
// components that the scripts look up, wires what the inspector would wire, runs Awake and Start, then reads
// commands from standard input, one a line, and prints what happens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ColoringLuna.Event;
using pEventBus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public static class Program
{
    public static int Main(string[] args)
    {
        // The first argument, or "data" under the working directory, becomes the absolute save
        // folder, and it is created before the scene is built.
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        BuildScene();
        string line;
        // Reads commands until standard input ends; blank lines and lines whose first character is
        // # are skipped, so command scripts can hold notes.
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0 && !line.StartsWith("#")) Execute(line);
        }
        return 0;
    }

    /// <summary>
    /// Builds the scene, runs Awake for it and one frame, so that every Start has run.
    /// </summary>
    public static void BuildScene()
    {
        Engine.Reset();
        // Unregistering first lets BuildScene run again without the printer being added to the bus
        // a second time.
        EventBus.UnRegister(Printer);
        EventBus.Register(Printer);

        // Launch screen
        var launch = Make("LaunchCanvas", null, 540, 960, 1080, 1920, typeof(Canvas), typeof(LaunchViewController));
        Make("LaunchSound", launch, 0, 0, 0, 0, typeof(AudioSource));
        for (var i = 0; i < 12; i++) Make("logo_" + i, launch, 0, 500, 400, 400, typeof(Image)).GetComponent<Image>().color = Color.clear;
        // The mask is an empty rect 0 wide and 1200 high that holds the black title image.
        var mask = Make("mask_coloring_luna", launch, 0, 0, 0, 1200);
        Make("coloring_luna", mask, 0, 0, 1440, 1200, typeof(Image)).GetComponent<Image>().color = Color.black;
        var start = Make("btn_start", launch, 0, -700, 400, 160, typeof(Image), typeof(Button));
        start.GetComponent<Image>().color = Color.clear;
        // While this Button is disabled, Send skips it, so a click on btn_start passes on to
        // handlers on its ancestors.
        start.GetComponent<Button>().enabled = false;
        Make("PulseRound", start, 0, 0, 400, 160, typeof(Image), typeof(PulseAnimation));
        foreach (var name in new[] { "HowToPlayCanvas", "EpilogueCanvas", "PrologueCanvas", "EndCanvas", "RateCanvas", "Curtain", "SyncCanvas",
            "StoryCanvas", "GameStoryView", "GameSound", "NavigationCanvas", "PopupCanvas", "SettingsCanvas" })
        {
            // Each of these screens is a bare canvas built hidden, and TakesInput refuses input to
            // anything under a hidden canvas.
            Make(name, null, 540, 960, 1080, 1920, typeof(Canvas)).GetComponent<Canvas>().enabled = false;
        }
        // These scripts are added after the loop to the objects found by name, so they exist
        // before Awake runs at the end.
        GameObject.Find("HowToPlayCanvas").AddComponent<HowToPlay>();
        GameObject.Find("EpilogueCanvas").AddComponent<Epilogue>();
        GameObject.Find("PrologueCanvas").AddComponent<Epilogue>();
        GameObject.Find("StoryCanvas").AddComponent<StoryCanvasController>();
        GameObject.Find("SyncCanvas").AddComponent<SyncAlert>();

        // Stage carousel and its mode button
        var stage = Make("StageCanvas", null, 540, 960, 1080, 1920, typeof(Canvas), typeof(CanvasGroup), typeof(StageCanvasController));
        var scroll = Make("StageScrollView", stage, 0, 0, 1080, 1200, typeof(ScrollSnap));
        Make("StageContent", scroll, 0, 0, 0, 0);
        Make("StageModeButtonHandler", null, 540, 1700, 300, 100, typeof(StageModeButtonHandler));
        Make("StageModeButton", null, 540, 1700, 300, 100, typeof(Image), typeof(StageModeButton));

        // Select view with the settings menu
        var select = Make("SelectUICanvas", null, 540, 960, 1080, 1920, typeof(Canvas), typeof(LaunchSelectViewController));
        // The select canvas starts hidden, so its settings button takes no input until
        // LaunchSelectViewController.Init enables it.
        select.GetComponent<Canvas>().enabled = false;
        Make("UICanvas", null, 540, 960, 1080, 1920, typeof(Canvas), typeof(SelectViewController)).GetComponent<Canvas>().enabled = false;
        Make("SettingsButton", select, 440, 860, 120, 120, typeof(Image), typeof(SettingsButton));
        // SettingsCanvas was made hidden in the loop above, and its contents are added here
        // through lookup.
        var settings = GameObject.Find("SettingsCanvas");
        Make("settings_bg", settings, 0, 0, 1080, 1920, typeof(Image)).GetComponent<Image>().color = Color.clear;
        Make("btn_settings_line", settings, -440, 900, 4, 0);
        Make("settings_gear", select, 440, 860, 120, 120, typeof(Image), typeof(Button));
        Make("btn_settings_close", settings, 440, 860, 120, 120, typeof(Image), typeof(Button));
        var rows = new[] { "txt_sound", "horizontal1", "txt_bgm1", "txt_bgm2", "txt_bgm3", "horizontal2", "txt_data_save", "horizontal3",
            "txt_data_load", "horizontal4", "txt_how_to", "horizontal5", "txt_prologue", "horizontal6", "txt_epilogue" };
        for (var i = 0; i < rows.Length; i++)
        {
            // Rows sit off to the left at x -1000, each 100 lower than the one before: the first
            // at y 700, the fifteenth (txt_epilogue) at -700. Rows named txt_ get a Text, the
            // horizontal rules an Image.
            var row = Make(rows[i], settings, -1000, 700 - i * 100, 500, 80, rows[i].StartsWith("txt") ? typeof(Text) : typeof(Image));
            // The label is the name without its txt_ prefix, so txt_bgm1 shows bgm1.
            if (rows[i].StartsWith("txt")) row.GetComponent<Text>().text = rows[i].Substring(4);
            // Only these five text rows become clickable Buttons.
            if (new[] { "txt_how_to", "txt_data_save", "txt_data_load", "txt_prologue", "txt_epilogue" }.Contains(rows[i])) row.AddComponent<Button>();
        }
        // The toggles are all stacked at one spot, and their names match the Settings.Bgm keys
        // plus sound.
        foreach (var name in new[] { "sound", "bgm1", "bgm2", "bgm3" }) Make(name, settings, 300, 0, 80, 80, typeof(Toggle));
        var sound = Make("SoundController", null, 0, 0, 0, 0, typeof(SoundController));

        // Completion buttons and canvas
        Make("CompleteButton", null, 900, 1800, 160, 160, typeof(Image), typeof(CompleteButton));
        Make("CustomFinishButton", null, 700, 1800, 160, 160, typeof(Image), typeof(CustomFinishButton));
        var complete = Make("CompleteCanvas", null, 540, 960, 1080, 1920, typeof(Canvas), typeof(CanvasGroup), typeof(CompleteCanvas));
        complete.GetComponent<Canvas>().enabled = false;
        Make("complete_bg", complete, 0, 0, 1080, 1920, typeof(Image)).GetComponent<Image>().color = Color.clear;
        Make("StageText", complete, 0, 300, 600, 200, typeof(Text));

        // Custom palette and colour picker
        var picker = Make("ColorPickerCanvas", null, 0, 0, 1080, 1920, typeof(Canvas), typeof(ColorPickerController));
        picker.GetComponent<Canvas>().enabled = false;
        // A white and a coloured custom palette button, and a plain palette button
        var colors = new[] { Color.white, new Color(0.2f, 0.4f, 0.8f), Color.white };
        for (var i = 0; i < 3; i++)
        {
            // The buttons sit at x 340, 540 and 740, and each gets a ProceduralImage swatch named
            // after it plus Color, such as CustomPaletteButton2Color, and a + label.
            var palette = Make(new[] { "CustomPaletteButton", "CustomPaletteButton2", "PaletteButton" }[i], null, 340 + i * 200, 200, 120, 120, typeof(CustomPaletteButton));
            Make(palette.name + "Color", palette, 0, 0, 100, 100, typeof(ProceduralImage)).GetComponent<Image>().color = colors[i];
            Make(palette.name + "Label", palette, 0, 0, 100, 40, typeof(Text)).GetComponent<Text>().text = "+";
            // All three carry CustomPaletteButton, but only the first two are typed CustomPalette.
            palette.GetComponent<PaletteButton>().type = i < 2 ? PaletteButton.Type.CustomPalette : PaletteButton.Type.Palette;
            // A long press on any of the three opens the colour picker through its Show.
            palette.GetComponent<CustomPaletteButton>().onLongPress.AddListener(picker.GetComponent<ColorPickerController>().Show);
        }
        var panel = Make("Panel", picker, 0, 0, 0, 0);
        // Each input field sits in its own wrapper, Panel1 to Panel3, at y 700, 600 and 500 to the
        // right of the bars, and the array keeps H, S, V order for the bars below.
        var fields = new[] { "HField", "SField", "VField" }.Select((f, i) =>
            Make(f, Make("Panel" + (i + 1), panel, 980, 700 - i * 100, 100, 60), 0, 0, 100, 60, typeof(InputField)).GetComponent<InputField>()).ToArray();
        for (var i = 0; i < 3; i++)
        {
            // Bar i pairs with field i: hue with HField, saturation with SField and brightness
            // with VField.
            var bar = Make(new[] { "HueBar", "SaturationBar", "BrightnessBar" }[i], picker, 140, 700 - i * 100, 800, 40, typeof(Image), typeof(ColorBar));
            ((RectTransform)bar.transform).pivot = new Vector2(0, 0.5f);
            // A blank sprite of the bar's own 800 by 40 size.
            bar.GetComponent<Image>().sprite = Blank(800, 40);
            var colorBar = bar.GetComponent<ColorBar>();
            colorBar.ColorPickerCanvas = picker;
            colorBar.index = i;
            colorBar.txtField = fields[i];
            // With the bar's pivot on its left edge, x 400 puts the overlay's centre at the bar's
            // middle, so it covers the whole 800 width.
            colorBar.overlayImage = Make(bar.name + "Overlay", bar, 400, 0, 800, 40, typeof(Image)).GetComponent<Image>();
            colorBar.thumbObject = Make(bar.name + "Thumb", bar, 0, 0, 20, 60, typeof(Image), typeof(ColorBarThumb));
        }
        var hbar = Make("PickerHBar", picker, 900, 1200, 60, 600, typeof(Image), typeof(DraggableHbarContainer));
        var hbarContainer = hbar.GetComponent<DraggableHbarContainer>();
        // The hue bar is vertical, and originalSize is set by hand to match its 60 by 600 rect.
        hbarContainer.direction = DraggableHbarContainer.Direction.Vertical;
        hbarContainer.originalSize = new Vector2(60, 600);
        hbar.GetComponent<Image>().sprite = HueGradient(60, 600);
        hbarContainer.thumbObject = Make("PickerHBarThumb", hbar, 0, 0, 80, 20, typeof(Image), typeof(DraggableHbar));
        var hbarThumb = hbarContainer.thumbObject.GetComponent<DraggableHbar>();
        // The thumb moves within the hue bar and takes its colour from it.
        hbarThumb.parentObject = hbarThumb.colorTargetObject = hbar;
        hbarThumb.direction = DraggableHbar.Direction.Vertical;
        // This is the saturation and brightness area; DraggablePickerContainer.CalculatePosition
        // moves its 40 by 40 thumb.
        var border = Make("PickerBorder", picker, 440, 1200, 600, 600, typeof(Image), typeof(DraggablePickerContainer), typeof(ColorPickerLayer));
        border.GetComponent<Image>().sprite = Blank(600, 600);
        border.GetComponent<DraggablePickerContainer>().thumbObject = Make("PickerBorderThumb", border, 0, 0, 40, 40, typeof(Image));
        Make("SelectedColor", picker, 240, 1600, 200, 200, typeof(Image), typeof(ColorChangeListener));
        // Two swatches listen for colour changes, and HueColor shows only the hue.
        Make("HueColor", picker, 840, 1600, 200, 200, typeof(Image), typeof(ColorChangeListener)).GetComponent<ColorChangeListener>().isApplyOnlyHue = true;
        // AlphaBar carries only a thumb container and its thumb, with no ColorBar, field or
        // overlay wired to it.
        var loose = Make("AlphaBar", picker, 140, 400, 800, 40, typeof(ColorBarThumbContainer));
        ((RectTransform)loose.transform).pivot = new Vector2(0, 0.5f);
        loose.GetComponent<ColorBarThumbContainer>().thumbObject = Make("AlphaBarThumb", loose, 0, 0, 20, 60, typeof(Image));

        // Awake waits until every object exists and every field above is wired.
        Engine.Awake();
        Engine.Step();
    }

    private static GameObject Make(string name, GameObject parent, float x, float y, float w, float h, params Type[] components)
    {
        // RectTransform is always the first component, so the cast below holds for every object
        // Make builds.
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        var rect = (RectTransform)go.transform;
        // Parenting without keeping the world position, then setting localPosition, places x and y
        // relative to the parent; root objects get them as world coordinates.
        if (parent != null) rect.SetParent(parent.transform, false);
        rect.localPosition = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(w, h);
        return go;
    }

    private static Sprite Blank(int w, int h)
    {
        // An untouched texture of the given size; the sprite spans all of it, with its pivot at
        // the bottom-left and one pixel per unit.
        var texture = new Texture2D(w, h);
        return Sprite.Create(texture, new Rect(0, 0, w, h), Vector2.zero, 1f);
    }

    // The hue bar's art: hue 0 at the bottom row rising to 1 at the top.
    private static Sprite HueGradient(int w, int h)
    {
        var texture = new Texture2D(w, h);
        var pixels = new Color[w * h];
        for (var y = 0; y < h; y++)
            for (var x = 0; x < w; x++) pixels[x + y * w] = Color.HSVToRGB((float)y / h, 1, 1);
        texture.SetPixels(pixels);
        // Apply uploads the set pixels to the texture that the sprite uses.
        texture.Apply();
        return Sprite.Create(texture, new Rect(0, 0, w, h), Vector2.zero, 1f);
    }

    /// <summary>
    /// Runs one command line; see README for the commands.
    /// </summary>
    public static void Execute(string line)
    {
        // Words are split on spaces with empty entries dropped, so extra spaces between words are
        // ignored.
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Every command is echoed before it runs, so the output it causes follows it.
        Console.WriteLine("> " + line.Trim());
        try
        {
            // These four commands need no scene object and return early, without the frame step at
            // the end.
            switch (words[0])
            {
                case "wait":
                    Engine.Wait(Number(words[1]));
                    return;
                case "net":
                    // Only the word on turns the network on; anything else makes it unreachable,
                    // which NetworkUtils.checkInternetConnection reports as false.
                    Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    return;
                case "set":
                    // set CLASS.MEMBER VALUE splits at the last dot, so AppContext.currentGameIdx
                    // 3 stores 3 converted to int in that static field.
                    var dot = words[1].LastIndexOf('.');
                    // A name with no dot, or no such member, throws an exception that the handler
                    // below reports as cannot run.
                    var member = FindType(words[1].Substring(0, dot)).GetMember(words[1].Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)[0];
                    if (member is FieldInfo field) field.SetValue(null, Convert(words[2], field.FieldType));
                    else ((PropertyInfo)member).SetValue(null, Convert(words[2], ((PropertyInfo)member).PropertyType));
                    return;
                case "call":
                    Call(words);
                    return;
            }
            // Every other command takes a scene object name as its second word; print falls back
            // to a static path only when no object has that name and the name holds a dot.
            var target = GameObject.Find(words[1]);
            if (target == null && words[0] == "print" && words[1].Contains("."))
            {
                PrintStatic(words[1]);
                return;
            }
            if (target == null)
            {
                Console.WriteLine(words[1] + " is not in the scene");
                return;
            }
            if (words[0] == "print")
            {
                Print(target);
                return;
            }
            if (words[0] == "type")
            {
                var input = target.GetComponent<InputField>();
                // The field is activated before the text is set and deactivated after, as focusing
                // and leaving it would do.
                input.ActivateInputField();
                // The text is everything after the command, the name and the two spaces after
                // them, so "type HField 0.5" sets 0.5; with nothing after the name it sets an
                // empty string.
                input.text = line.Trim().Length > words[0].Length + words[1].Length + 2 ? line.Trim().Substring(words[0].Length + words[1].Length + 2) : "";
                input.DeactivateInputField();
                Engine.Step();
                return;
            }
            // The pointer lands on the target's own position unless X and Y follow the name; press
            // reads its third word as a duration instead, so it always uses the target's position.
            var data = new PointerEventData { position = target.transform.position };
            if (words.Length > 3 && words[0] != "press") data.position = new Vector2(Number(words[2]), Number(words[3]));
            // This check comes before the command is matched, so any command on a blocked object
            // reports that the object takes no input.
            if (!TakesInput(target))
            {
                Console.WriteLine(words[1] + " takes no input");
                return;
            }
            switch (words[0])
            {
                case "click":
                    Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
                    break;
                case "press":
                    Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                    // press NAME SECONDS holds the pointer down for that long before releasing it.
                    Engine.Wait(Number(words[2]));
                    Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                    break;
                case "tap":
                    // tap sends only the down event, with no up or click.
                    Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                    break;
                case "drag":
                    // A drag begins, moves and ends at the one position within a single command.
                    Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
                    Send<IDragHandler>(target, h => h.OnDrag(data));
                    Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    return;
            }
            // One frame runs after each input, so its effects show before the next command.
            Engine.Step();
        }
        catch (TargetInvocationException e)
        {
            // Errors thrown inside a method called by reflection arrive wrapped, so the inner
            // exception is logged instead.
            Debug.LogException(e.InnerException);
        }
        catch (Exception e) when (e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
        {
            Console.WriteLine("cannot run: " + line.Trim() + " (" + e.Message + ")");
        }
    }

    // `call NAME COMPONENT METHOD ARGS` calls a component's method; `call - CLASS METHOD ARGS` a static one.
    private static void Call(string[] words)
    {
        // The COMPONENT word is also the type searched for the method; with - no object is looked
        // up, so only static methods qualify.
        var type = FindType(words[2]);
        object target = words[1] == "-" ? null : GameObject.Find(words[1]).GetComponent(type);
        var args = words.Skip(4).ToArray();
        // Candidates must match the name, the argument count and static-ness, and take only
        // strings, byte arrays, primitives or enums, which Convert can build from words.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => m.Name == words[3] && m.GetParameters().Length == args.Length && m.IsStatic == (target == null)
                && m.GetParameters().All(p => p.ParameterType == typeof(string) || p.ParameterType == typeof(byte[]) || p.ParameterType.IsPrimitive || p.ParameterType.IsEnum))
            .OrderBy(m => m.GetParameters().Any(p => p.ParameterType == typeof(byte[]))).First();
        var result = method.Invoke(target, method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
        // A byte array result prints as UTF-8 text, other results print through their ToString,
        // and void methods print nothing.
        if (method.ReturnType != typeof(void)) Console.WriteLine(result is byte[] bytes ? System.Text.Encoding.UTF8.GetString(bytes) : result);
        Engine.Step();
    }

    private static void Send<T>(GameObject target, Action<T> handle)
    {
        // Walks from the target up through its parents: the first object with an enabled handler
        // of type T gets the event, and the walk stops there.
        for (var t = target.transform; t != null; t = t.parent)
        {
            // Components that are not Behaviours always count as enabled.
            var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
            if (handlers.Count == 0) continue;
            foreach (var handler in handlers)
            {
                try
                {
                    // A failing handler is logged, and the other handlers on the same object still
                    // run.
                    handle(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return;
        }
    }

    // Input reaches an object on a shown canvas whose canvas groups block raycasts.
    private static bool TakesInput(GameObject target)
    {
        // A disabled Canvas, or a CanvasGroup that does not block raycasts, on the target or any
        // ancestor stops input.
        for (var t = target.transform; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            var group = t.GetComponent<CanvasGroup>();
            if (canvas != null && !canvas.enabled || group != null && !group.blocksRaycasts) return false;
        }
        return true;
    }

    private static void Print(GameObject target)
    {
        // Parts are added only for the components present, in a fixed order, then joined after the
        // object's name.
        var parts = new List<string>();
        var canvas = target.GetComponent<Canvas>();
        if (canvas != null) parts.Add("canvas " + (canvas.enabled ? "on" : "off"));
        var graphic = target.GetComponent<Graphic>();
        // Graphic covers both Image and Text, so either one reports its colour, with hidden in
        // front when it is disabled.
        if (graphic != null) parts.Add((graphic.enabled ? "" : "hidden, ") + "color " + graphic.color);
        var image = target.GetComponent<Image>();
        if (image != null && image.sprite != null) parts.Add("sprite " + image.sprite.name + " " + image.sprite.texture.width + "x" + image.sprite.texture.height);
        var text = target.GetComponent<Text>();
        if (text != null) parts.Add("text \"" + text.text + "\"");
        var input = target.GetComponent<InputField>();
        // An input field's text prints under the same text label that a Text uses.
        if (input != null) parts.Add("text \"" + input.text + "\"");
        var toggle = target.GetComponent<Toggle>();
        if (toggle != null) parts.Add("toggle " + (toggle.isOn ? "on" : "off"));
        var audio = target.GetComponent<AudioSource>();
        if (audio != null) parts.Add(audio.isPlaying ? "playing" : "silent");
        var t = target.transform;
        // Rotation is the z angle with one decimal in invariant culture, such as 90.0.
        parts.Add("position " + t.position + ", scale " + t.localScale + ", rotation " + t.localEulerAngles.z.ToString("F1", CultureInfo.InvariantCulture));
        if (t is RectTransform r) parts.Add("size " + r.sizeDelta);
        Console.WriteLine(target.name + ": " + string.Join(", ", parts));
    }

    // `print CLASS.FIELD[.MEMBER...]` prints a static value, in JSON where it is not a plain value.
    private static void PrintStatic(string path)
    {
        var names = path.Split('.');
        // count is the longest dotted prefix that names a type in the scripts' assembly while
        // leaving at least one member; for AppContext.gameMode that is 1. Last throws when no
        // prefix is a type, and that is reported as cannot run.
        var count = Enumerable.Range(1, names.Length - 1).Last(n => typeof(StageCanvasController).Assembly.GetType(string.Join(".", names.Take(n))) != null);
        object value = null;
        var type = FindType(string.Join(".", names.Take(count)));
        // The first member is read as a static with a null target, and each later member is read
        // on the value before it, so a null value part way along throws.
        foreach (var name in names.Skip(count))
        {
            var member = type.GetMember(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)[0];
            value = member is FieldInfo f ? f.GetValue(value) : ((PropertyInfo)member).GetValue(value);
            type = value?.GetType();
        }
        // Nulls, strings, primitives, enums and Color32 print as they are; anything else, such as
        // a GameData, prints as JSON.
        Console.WriteLine(path + " = " + (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Color32
            ? value : Newtonsoft.Json.JsonConvert.SerializeObject(value)));
    }

    private static Type FindType(string name)
    {
        // Matches the simple or full name and takes the first match in assembly order; no match
        // throws, and that is reported as cannot run.
        return typeof(StageCanvasController).Assembly.GetTypes().First(t => t.Name == name || t.FullName == name);
    }

    private static float Number(string s)
    {
        // Invariant culture makes 0.5 parse the same way under every locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    private static object Convert(string value, Type type)
    {
        // Enums parse by member name and byte arrays take the UTF-8 bytes of the word; everything
        // else goes through ChangeType, so a bool takes true or false.
        if (type.IsEnum) return Enum.Parse(type, value);
        if (type == typeof(byte[])) return System.Text.Encoding.UTF8.GetBytes(value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints the events raised on the bus that no script in src/ receives.
    /// </summary>
    private static readonly EventPrinter Printer = new EventPrinter();

    /// <summary>
    /// Implements one receiver interface per event type, and each receiver prints its event's
    /// fields on one line.
    /// </summary>
    private class EventPrinter : IEventReceiver<GameEvent>, IEventReceiver<SelectViewEvent>, IEventReceiver<UIEvent>,
        IEventReceiver<SettingsEvent>, IEventReceiver<PaletteButtonEvent>
    {
        /// <summary>
        /// GameEvent adds (sandbox) when its isSandbox flag is set.
        /// </summary>
        public void OnEvent(GameEvent e) { Console.WriteLine("Event GameEvent: " + e.state + (e.isSandbox ? " (sandbox)" : "")); }
        public void OnEvent(SelectViewEvent e) { Console.WriteLine("Event SelectViewEvent: " + e.state); }
        public void OnEvent(UIEvent e) { Console.WriteLine("Event UIEvent: " + e.action); }
        public void OnEvent(SettingsEvent e) { Console.WriteLine("Event SettingsEvent: " + e.state); }
        public void OnEvent(PaletteButtonEvent e) { Console.WriteLine("Event PaletteButtonEvent: " + e.state + " " + e.selectedColor); }
    }
}
