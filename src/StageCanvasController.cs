/*
 * Builds the horizontally snapping row of stage thumbnails and swaps it between the coloring and
 * custom sets. InitAsync hides the canvas, hooks the ScrollSnap release event and starts
 * AddGameStage. On first launch AddGameStage copies the bundled thumbnails into both persistent
 * folders; otherwise it reuses the in-memory sprites or reads the PNGs saved for the last mode.
 * ChangeMode reads the other mode's PNGs from disk until a switch has completed, filling
 * AppContext.coloringThumbnails and customThumbnails, and later switches read those caches. The
 * Image children of StageContent are indexed by stage number throughout, so their order must match
 * the order they were created in.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using ColoringLuna.Event;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class StageCanvasController : MonoBehaviour
{
    /// <summary>
    /// Found under the StageScrollView child in InitAsync; SetGameStage and _ChangeMode read it, so
    /// it must be set before either runs.
    /// </summary>
    private ScrollSnap snap;
    /// <summary>
    /// Becomes true once a mode switch has finished loading. From then on _ChangeMode swaps sprites
    /// from the two AppContext caches instead of reading files, and Refresh writes the current
    /// tile's sprite back into the cache for the current mode.
    /// </summary>
    public bool isChanged = false;
    private int currentIdx;
    /// <summary>
    /// Also used as the folder name under persistentDataPath; any value other than "coloring" is
    /// treated as the custom mode.
    /// </summary>
    public string stageMode = "coloring";

    public void Init() {}

    /// <summary>
    /// The completion lambda calls the caller's callback first, then snaps to the saved stage,
    /// repositions the mode button and sets AppContext.gameMode from stageMode, which AddGameStage
    /// may have replaced with the saved LastMode.
    /// </summary>
    public void InitAsync(Action callback)
    {
        GetComponent<Canvas>().enabled = false;
        var snapObj = transform.Find("StageScrollView").gameObject;
        snap = snapObj.GetComponent<ScrollSnap>();
        snap.onRelease.AddListener(OnRelease);

        StartCoroutine(AddGameStage(() =>
        {
            callback();
            SetGameStage();
            GameObject stageButtonObj = GameObject.Find("StageModeButtonHandler");
            var stageButtonHandler = stageButtonObj.GetComponent<StageModeButtonHandler>();
            stageButtonHandler.SwitchPosition();
            AppContext.gameMode = stageMode.Equals("coloring") ? GameModeEvent.Mode.Coloring : GameModeEvent.Mode.Custom;
        }));
    }

    /// <summary>
    /// Puts the current stage's sprite from AppContext.thumbnails back on its tile. Once a mode
    /// switch has happened, it also stores that sprite in the current mode's cache, so a later
    /// ChangeMode does not restore the previous picture.
    /// </summary>
    public void Refresh()
    {
        var stageContent = GameObject.Find("StageContent");
        // Relies on the Image components under StageContent being in stage order, so index N is
        // tile N.
        var img = stageContent.GetComponentsInChildren<Image>()[AppContext.currentGameIdx];
        img.sprite = AppContext.thumbnails[AppContext.currentGameIdx];

        if (isChanged) {
            if (stageMode.Equals("coloring")) {
                AppContext.coloringThumbnails[AppContext.currentGameIdx] = AppContext.thumbnails[AppContext.currentGameIdx];
            } else {
                AppContext.customThumbnails[AppContext.currentGameIdx] = AppContext.thumbnails[AppContext.currentGameIdx];
            }
        }
    }

    /// <summary>
    /// Records the index ScrollSnap reports when the user lets go of a drag.
    /// </summary>
    private void OnRelease(int idx)
    {
        this.currentIdx = idx;
    }

    /// <summary>
    /// Fills StageContent with one StageImage tile per thumbnail, yielding a frame after each tile,
    /// then sizes the content and runs callback. The sprites come from one of three sources:
    /// bundled Resources sprites on first launch, sprites already held in AppContext.thumbnails, or
    /// PNG files saved for the last mode.
    /// </summary>
    private IEnumerator AddGameStage(Action callback)
    {
        var width = Screen.currentResolution.width;
        var height = Screen.currentResolution.height;
        // Height over width, so a taller screen gives a larger value.
        var parentCanvasRatio = (1f * height) / width;

        var orgDefaultScale = 0.835f;
        var defaultScale = orgDefaultScale;
        // The ratio goes through NumberUtils.LerpRange with the end pairs 2.0555556 to 0.835 and
        // 1.7777778 to 0.73; the 0.835 assigned just above is overwritten.
        defaultScale = NumberUtils.LerpRange(parentCanvasRatio, 2.0555556f, 1.7777778f, orgDefaultScale, 0.73f);

        var scrollViewHeight = 1200;
        // Same call for the scroll view height, with end pairs 2.0555556 to 1200 and 1.6666666 to
        // 1000, truncated to int.
        scrollViewHeight = (int) NumberUtils.LerpRange(parentCanvasRatio, 2.0555556f, 1.6666666f, 1200f, 1000f);

        var scrollView = transform.Find("StageScrollView").GetComponent<RectTransform>();
        scrollView.SetHeight(scrollViewHeight);

        // IsLaunched stays false until this branch has saved the game data, so the bundled
        // thumbnails are copied to disk only once.
        if (!GameHelper.gameData.IsLaunched) {
            stageMode = GameHelper.gameData.LastMode;
            // Both folders exist before any save, so File.Create in SaveImageAsync has a directory
            // to write into.
            Directory.CreateDirectory(Application.persistentDataPath + "/coloring");
            Directory.CreateDirectory(Application.persistentDataPath + "/custom");

            var games = GameHelper.gameData.Games;

            var content = GameObject.Find("StageContent");
            // Sorted by ArrayUtils.PadNumbers of each sprite's name, so tile order and the _i
            // suffix of the saved files follow that sort.
            var images = Resources.LoadAll<Sprite>("Stages/Thumbnail")
                .OrderBy(x => ArrayUtils.PadNumbers(x.name));
            var iter = images.GetEnumerator();
            // Sized by the Games count while the loop runs over the sprite count, so the bundled
            // thumbnails are expected not to outnumber the games.
            AppContext.thumbnails = new Sprite[games.Length];

            var i = 0;
            var prefab = (GameObject)Resources.Load(@"StageImage");
            while (iter.MoveNext()) {
                GameObject gameObject = Instantiate(prefab, content.transform, false);
                Image img = gameObject.GetComponent<Image>();
                gameObject.GetComponent<StageImageButton>().index = i;

                var sprite = iter.Current;
                img.sprite = sprite;

                // The first eight tiles grow in scale: s = 0.36 + 0.072 * i, rescaled by
                // defaultScale / 0.835 and capped at defaultScale. At defaultScale 0.835, tile 0
                // gets 0.36, tile 6 gets 0.792, and tile 7 computes 0.864, which the cap cuts to
                // 0.835, the scale of every later tile.
                if (i < 8) {
                    var s = 0.36f + (i * 0.072f);
                    s *= defaultScale / orgDefaultScale;
                    img.transform.localScale = new Vector3(Mathf.Min(defaultScale, s), Mathf.Min(defaultScale, s), 1);
                } else {
                    img.transform.localScale = new Vector3(defaultScale, defaultScale, 1);
                }

                AppContext.thumbnails[i] = sprite;
                // Each bundled thumbnail is written as a PNG into both folders, so either mode has
                // a file for every index when it is later read from disk.
                SaveImageAsync(img.sprite.texture, "png", Application.persistentDataPath + "/coloring/" + GameHelper.gameData.ThumbnailName.Coloring + "_" + i, result => {});
                SaveImageAsync(img.sprite.texture, "png", Application.persistentDataPath + "/custom/" + GameHelper.gameData.ThumbnailName.Custom + "_" + i, result => {});
                i++;

                // Yielding after each tile spreads the instantiation over frames, one tile per
                // frame.
                yield return null;
            }

            var contentTransform = (RectTransform) content.transform;
            // The content is 1440 units wide per game, so 10 games give a width of 14400.
            contentTransform.SetSize(new Vector2(games.Length * 1440, 0));

            // 최초 작업 완료 설정하기
            GameHelper.gameData.IsLaunched = true;

            // 게임 관련 데이터 값 저장
            GameHelper.WriteJsonData(Application.persistentDataPath + "/" + AppContext.gameDataPath, GameDataType.Serialize.ToJson(GameHelper.gameData));
            // Runs only after IsLaunched is set and the game data is written, and after stageMode
            // has been set to LastMode.
            callback();
        } else {
            var content = GameObject.Find("StageContent");

            var games = GameHelper.gameData.Games;

            var prefab = (GameObject) Resources.Load(@"StageImage");
            // Non-null when the thumbnails were built earlier in this run, so the tiles are
            // rebuilt from memory without touching disk.
            if (AppContext.thumbnails != null) {
                for (var i = 0; i < AppContext.thumbnails.Length; i++) {
                    GameObject gameObject = Instantiate(prefab, content.transform, false);
                    Image img = gameObject.GetComponent<Image>();
                    gameObject.GetComponent<StageImageButton>().index = i;
                    img.sprite = AppContext.thumbnails[i];

                    if (i < 8) {
                        var s = 0.36f + (i * 0.072f);
                        s *= defaultScale / orgDefaultScale;
                        img.transform.localScale = new Vector3(Mathf.Min(defaultScale, s), Mathf.Min(defaultScale, s), 1);
                    } else {
                        img.transform.localScale = new Vector3(defaultScale, defaultScale, 1);
                    }
                    yield return null;
                }

                var contentTransform = (RectTransform) content.transform;
                contentTransform.SetSize(new Vector2(games.Length * 1440, 0));
            } else {
                // With no sprites in memory, each thumbnail is read from
                // persistentDataPath/<LastMode>/<name>_i.png. File.ReadAllBytes throws if a file
                // is missing, which stops the coroutine before callback runs.
                AppContext.thumbnails = new Sprite[games.Length];

                stageMode = GameHelper.gameData.LastMode;
                var dir = Application.persistentDataPath + "/" + stageMode;
                var path = string.Empty;
                for (var i = 0; i < games.Length; i++) {
                    if (stageMode.Equals("coloring")) {
                        path = dir + "/" + GameHelper.gameData.ThumbnailName.Coloring + "_" + i + ".png";
                    } else {
                        path = dir + "/" + GameHelper.gameData.ThumbnailName.Custom + "_" + i + ".png";
                    }
                    
                    var byteArray = File.ReadAllBytes(path);
                    // LoadImage replaces this width and height with the decoded image's own size,
                    // so the sprite rect below uses the real dimensions.
                    Texture2D texture = new Texture2D(GameHelper.gameData.ThumbnailSize.Width, GameHelper.gameData.ThumbnailSize.Height, TextureFormat.ARGB32, false);
                    texture.LoadImage(byteArray);

                    // Pivot at the bottom-left corner, one pixel per unit.
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1f);
                    AppContext.thumbnails[i] = sprite;    // 전역변수에 할당

                    GameObject gameObject = Instantiate(prefab, content.transform, false);
                    Image img = gameObject.GetComponent<Image>();
                    gameObject.GetComponent<StageImageButton>().index = i;
                    img.sprite = sprite;

                    if (i < 8) {
                        var s = 0.36f + (i * 0.072f);
                        s *= defaultScale / orgDefaultScale;
                        img.transform.localScale = new Vector3(Mathf.Min(defaultScale, s), Mathf.Min(defaultScale, s), 1);
                    } else {
                        img.transform.localScale = new Vector3(defaultScale, defaultScale, 1);
                    }

                    yield return null;
                }

                var contentTransform = (RectTransform) content.transform;
                contentTransform.SetSize(new Vector2(games.Length * 1440, 0));
            }
            
            callback();
        }
    }

    /// <summary>
    /// Snaps the scroll view to the saved LastStage index; needs snap from InitAsync.
    /// </summary>
    public void SetGameStage()
    {
        snap.MoveToIndex(GameHelper.gameData.LastStage);
    }

    /* Stage 모드 변경과 동시에 */
    public void ChangeMode(string mode, [CanBeNull] Action callback)
    {
        // Switching to the mode already shown does nothing and leaves callback uncalled. stageMode
        // changes at once, before the thumbnails finish loading, while isChanged turns true only
        // when _ChangeMode completes.
        if (mode.Equals(stageMode)) {
            return;
        }

        stageMode = mode;

        StartCoroutine(_ChangeMode(mode, () => {
            isChanged = true;
            callback?.Invoke();
        }));
    }

    /// <summary>
    /// Puts the thumbnails of mode on every tile and keeps AppContext.thumbnails in step. Until a
    /// switch has completed it reads all PNGs for mode and stores each tile's previous sprite in
    /// the other mode's cache; after that it swaps sprites straight from the caches.
    /// </summary>
    private IEnumerator _ChangeMode(string mode, Action callback)
    {
        var games = GameHelper.gameData.Games;
        var content = GameObject.Find("StageContent");
        var dir = Application.persistentDataPath + "/" + mode + "/";
        var path = string.Empty;

        // Cached path: both arrays were filled by an earlier pass, so no files are read and no
        // frame is yielded.
        if (isChanged) {
            for (var i = 0; i < games.Length; i++) {
                var img = content.GetComponentsInChildren<Image>()[i];
                if (mode.Equals("coloring")) {
                    img.sprite = AppContext.coloringThumbnails[i];
                } else {
                    img.sprite = AppContext.customThumbnails[i];
                }
                AppContext.thumbnails[i] = img.sprite;
            }
            callback();
        } else {
            // New arrays are allocated here, so any earlier cache contents are dropped.
            AppContext.coloringThumbnails = new Sprite[games.Length];
            AppContext.customThumbnails = new Sprite[games.Length];

            // The tile in view is loaded first, so it updates without waiting for the per-frame
            // loop below, which skips that index.
            var currentIndex = snap.CurrentIndex;
            if (mode.Equals("coloring")) {
                path = dir + "/" + GameHelper.gameData.ThumbnailName.Coloring + "_" + currentIndex + ".png";
            } else {
                path = dir + "/" + GameHelper.gameData.ThumbnailName.Custom + "_" + currentIndex + ".png";
            }
                    
            var byteArray = File.ReadAllBytes(path);
            Texture2D texture = new Texture2D(GameHelper.gameData.ThumbnailSize.Width, GameHelper.gameData.ThumbnailSize.Height, TextureFormat.ARGB32, false);
            texture.LoadImage(byteArray);

            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1f);
                    
            var img = content.GetComponentsInChildren<Image>()[currentIndex];
            img.sprite = sprite;
            if (mode.Equals("coloring")) {
                AppContext.coloringThumbnails[currentIndex] = img.sprite;
                // The sprite being replaced belongs to the mode being left, so it becomes that
                // mode's cached entry.
                AppContext.customThumbnails[currentIndex] = AppContext.thumbnails[currentIndex];
            } else {
                AppContext.customThumbnails[currentIndex] = img.sprite;
                AppContext.coloringThumbnails[currentIndex] = AppContext.thumbnails[currentIndex];
            }
            AppContext.thumbnails[currentIndex] = img.sprite;

            for (var i = 0; i < games.Length; i++) {
                if (i == currentIndex) {
                    continue;
                }

                if (mode.Equals("coloring")) {
                    path = dir + "/" + GameHelper.gameData.ThumbnailName.Coloring + "_" + i + ".png";
                } else {
                    path = dir + "/" + GameHelper.gameData.ThumbnailName.Custom + "_" + i + ".png";
                }
                byteArray = File.ReadAllBytes(path);
                texture = new Texture2D(GameHelper.gameData.ThumbnailSize.Width, GameHelper.gameData.ThumbnailSize.Height, TextureFormat.ARGB32, false);
                texture.LoadImage(byteArray);

                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1f);
                
                img = content.GetComponentsInChildren<Image>()[i];
                img.sprite = sprite;
                if (mode.Equals("coloring")) {
                    AppContext.coloringThumbnails[i] = sprite;
                    AppContext.customThumbnails[i] = AppContext.thumbnails[i];
                } else {
                    AppContext.customThumbnails[i] = sprite;
                    AppContext.coloringThumbnails[i] = AppContext.thumbnails[i];
                }
                AppContext.thumbnails[i] = sprite;
                // One tile per frame while reading from disk.
                yield return null;
            }

            callback();
        }
    }

    /// <summary>
    /// Replaces AppContext.thumbnails with a new array and reads from disk only indices
    /// CurrentIndex - 1 up to but not including CurrentIndex + 1, skipping CurrentIndex. With
    /// CurrentIndex 3 only index 2 is read; at CurrentIndex 0 nothing is.
    /// </summary>
    private IEnumerator Old_ChangeMode(string mode)
    {
        var games = GameHelper.gameData.Games;
        AppContext.thumbnails = new Sprite[games.Length];
        var content = GameObject.Find("StageContent");

        var dir = Application.persistentDataPath + "/" + mode + "/";
        var path = string.Empty;

        var currentIndex = snap.CurrentIndex;
        for (var i = Math.Max(snap.CurrentIndex - 1, 0); i < Math.Min(snap.CurrentIndex + 1, games.Length); i++) {
            if (i == currentIndex) {
                continue;
            }

            if (mode.Equals("coloring")) {
                path = dir + "/" + GameHelper.gameData.ThumbnailName.Coloring + "_" + i + ".png";
            } else {
                path = dir + "/" + GameHelper.gameData.ThumbnailName.Custom + "_" + i + ".png";
            }
            var byteArray = File.ReadAllBytes(path);
            Texture2D texture = new Texture2D(GameHelper.gameData.ThumbnailSize.Width, GameHelper.gameData.ThumbnailSize.Height, TextureFormat.ARGB32, false);
            texture.LoadImage(byteArray);

            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1f);
            
            var img = content.GetComponentsInChildren<Image>()[i];
            img.sprite = sprite;
            AppContext.thumbnails[i] = sprite;
            yield return null;
        }
    }

    /* 새 스테이지의 썸네일 데이터를 JPG 또는 PNG 형식으로 저장하기 */
    private void SaveImageAsync(Texture2D texture, string type, string path, AsyncCallback callback)
    {
        // Encodes the texture as a quality-50 JPEG for "jpg" or as a PNG for "png" and writes it
        // to path + "." + type. Any other type leaves imageToSave null, so the write throws inside
        // the try and, like a failed File.Create, is only printed with Console.WriteLine.
        // BeginWrite invokes callback when the write completes.
        byte[] imageToSave = null;

        if (type.Equals("jpg")) {
            imageToSave = ImageConversion.EncodeToJPG(texture, 50);
        } else if (type.Equals("png")) {
            imageToSave = ImageConversion.EncodeToPNG(texture);
        }

        try {
            using (FileStream SourceStream = File.Create(path + "." + type)) {
                // The write is ended before the stream is disposed, so the file holds the whole image.
                SourceStream.EndWrite(SourceStream.BeginWrite(imageToSave, 0, imageToSave.Length, callback, SourceStream));
            }
        } catch (Exception e) {
            Console.WriteLine(e.ToString());
        }
    }

    /// <summary>
    /// Synchronous variant: "jpg" or "jpeg" writes a quality-50 JPEG to path.dat, "png" writes
    /// path.png, and any other type writes the PNG bytes passed through EncryptUtils.Encrypt to
    /// path.dat. Exceptions from File.WriteAllBytes reach the caller.
    /// </summary>
    private void SaveImage(Texture2D texture, string type, string path)
    {
        if (type.Equals("jpg") || type.Equals("jpeg")) {
            var imageToSave = ImageConversion.EncodeToJPG(texture, 50);
            File.WriteAllBytes(path + ".dat", imageToSave);
            imageToSave = null;
        } else if (type.Equals("png")) {
            var imageToSave = ImageConversion.EncodeToPNG(texture);
            File.WriteAllBytes(path + ".png", imageToSave);
            imageToSave = null;
        } else {
            var imageToSave = EncryptUtils.Encrypt(ImageConversion.EncodeToPNG(texture));
            File.WriteAllBytes(path + ".dat", imageToSave);
            imageToSave = null;
        }
    }
}
