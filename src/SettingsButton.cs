/*
 * Runs a settings panel that the gear button or a click on this object opens and closes. Four
 * tweens play for the panel: a background fade, a line slide, a gear spin and a close-button spin
 * and scale. They play forward to open and reversed to close. The line tween's progress, read on
 * each update, staggers fifteen text and divider rows sliding in or out. Opening locks the stage
 * canvas, raises a SettingsEvent and binds the sound and BGM toggles, which write the settings to
 * a JSON file. Rows start how-to, prologue and epilogue canvases, upload the game data to cloud
 * save, or download it, redraw every thumbnail and reload them into the stage list.
 */
using ColoringLuna;
using ColoringLuna.Event;
using pEventBus;
using SVGImporter;
using Toki.Tween;
using ToastPlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using UnityFx.Async;
using GooglePlayGames.BasicApi.SavedGame;

public class SettingsButton : MonoBehaviour, IPointerClickHandler {
	/// <summary>
	/// Whether the panel is open. The gear button and OnPointerClick flip it, the close button
	/// forces it false, and the line tween's update and completion callbacks read it.
	/// </summary>
	[HideInInspector]
	private bool isClicked = false;

	/// <summary>
	/// Increased by one for each of the four tweens in PlayTween's close timer, so one close adds
	/// four. Once it is nonzero, opening also calls SetReverse and ShowSettingsModal skips binding
	/// the toggles.
	/// </summary>
	private int clickCount = 0;

	/// <summary>
	/// One node per row, in the order Start builds them, from sound (0) to epilogue (14). Each node
	/// pairs the row's slide-in tween with its slide-out tween.
	/// </summary>
	private TweenNode[] _txtRevealTweens = new TweenNode[15];

	/// <summary>
	/// In-tweens are indexed by row, but out-tweens are indexed in reverse, so row k slides out
	/// with _txtRevealOutTweens[14 - k].
	/// </summary>
	private IXTween[] _txtRevealInTweens = new IXTween[15];
	private IXTween[] _txtRevealOutTweens = new IXTween[15];

	private IXTween _bgFadeInTween;

	private IXTween _lineTween;

	private IXTween _gearTween;

	private IXTween _closeButtonTween;

	// 1sec
	private float _duration = 1.0f;

	/// <summary>
	/// Stagger step. Row k is triggered at line progress (k+1)*0.06, and its in-tween lasts 1 -
	/// (k+1)*0.06 s, so trigger point plus duration always sums to _duration. For example, row 2
	/// starts at 0.18 and runs 0.82 s.
	/// </summary>
	private float _time = 0.06f;

	/// <summary>
	/// InitPositions fills all eight slots with 1.0, and StartAnimation passes the first four.
	/// PlayTween reassigns its pos parameter in every branch, so these values don't change
	/// playback.
	/// </summary>
	private readonly float[] _positions = new float[8];

	GameObject selectedToggle;
	int selectedCount = 0;

	/// <summary>
	/// Temporary SVG renderer that _SaveThumbnailData creates and the load callbacks destroy after
	/// the thumbnails are reloaded.
	/// </summary>
	GameObject _tmpSVGRenderer;

	SyncAlert _alert;
	/// <summary>
	/// Progress counter for a load. It is reset per load and advanced once per game in each of the
	/// two thumbnail passes, so the alert shows _loadingCount / (2 * games).
	/// </summary>
	int _loadingCount = 0;

	// Start is called before the first frame update
	void Start() {
		InitPositions();

		// ========== background tween =========
		GameObject obj = GameObject.Find("settings_bg");
		Image img = GameObject.Find("settings_bg").GetComponent<Image>();
		// Fades the background image's alpha to 1 over _duration. StartAnimation plays it forward
		// to open and reversed to close.
		_bgFadeInTween = XTween.ToColor(img, XColorHash.New.AddAlpha(0, 1.0f), _duration, new SineEaseInOut()).SetLock();
		// =====================================

		// ========== line tween =========
		obj = GameObject.Find("btn_settings_line");
		// The line tween is the observer for the rows. Its Position drives every row through
		// AddOnUpdate below, and its completion while closed hides the canvas.
		_lineTween = XTween.To(obj, XHash.New.AddBottom(-1600, false),
			_duration, new SineEaseInOut()).SetLock();
		// =====================================

		// ========== gear tween =========
		obj = GameObject.Find("settings_gear");
		// Same toggle as OnPointerClick: flip the state, animate, and show the modal only when
		// opening. Closing happens later, in the line tween's completion.
		obj.GetComponent<Button>().onClick.AddListener(() => {
			isClicked = !isClicked;
			StartAnimation(isClicked);

			if (isClicked) {
				ShowSettingsModal();
			}
		});

		_gearTween = XTween.To(obj, XHash.New.AddRotationZ(360.0f),
			_duration, new SineEaseInOut()).SetLock();
		// =====================================

		// ========== close button tween =========
		obj = GameObject.Find("btn_settings_close");
		// Always closes. The canvas itself is hidden only once the line tween completes.
		obj.GetComponent<Button>().onClick.AddListener(() => {
			isClicked = false;
			StartAnimation(isClicked);
		});

		_closeButtonTween = XTween.To(obj, XHash.New.AddScale(new Vector3(1.0f, 1.0f, 1.0f))
			.AddRotationZ(360.0f), _duration,
			new SineEaseInOut()).SetLock();
		// =====================================

		// ========== sound, BGM text tween =========
		// how to
		obj = GameObject.Find("txt_how_to");
		// Each menu row's text object is also its button. The same objects get slide tweens
		// further down.
		obj.GetComponent<Button>().onClick.AddListener(() => {
			ShowHowTo();
		});

		// data save
		obj = GameObject.Find("txt_data_save");
		obj.GetComponent<Button>().onClick.AddListener(() => {
			SaveData();
		});

		// data load
		obj = GameObject.Find("txt_data_load");
		obj.GetComponent<Button>().onClick.AddListener(() => {
			LoadData();
		});

		// prologue
		obj = GameObject.Find("txt_prologue");
		obj.GetComponent<Button>().onClick.AddListener(() => {
			ShowPrologue();
		});

		// epilogue
		obj = GameObject.Find("txt_epilogue");
		obj.GetComponent<Button>().onClick.AddListener(() => {
			ShowEpilogue();
		});

		// sound, BGM tween
		float txtInPosX = 248.0f, txtOutPosX = -1000.0f;
		float lineInPosX = 200.0f, lineOutPosX = -1140.0f;
		// Two separate easing instances of the same type, one shared by all in-tweens and one by
		// all out-tweens.
		IEasing exponentialEaseOut = new ExponentialEaseOut();
		IEasing exponentialEaseOutReverse = new ExponentialEaseOut();

		// sound
		obj = GameObject.Find("txt_sound");
		// Each tween moves only x and keeps the local y read here, so rows must already sit at
		// their final heights when Start runs.
		_txtRevealInTweens[0] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 1, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[14] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 15, exponentialEaseOutReverse).SetLock();
		// Row 0 slides in over 0.94 s and slides out over only 1 - 15*0.06 = 0.10 s.
		_txtRevealTweens[0] = new TweenNode(_txtRevealInTweens[0], _txtRevealOutTweens[14]);

		// horizontal1
		obj = GameObject.Find("horizontal1");
		_txtRevealInTweens[1] = XTween.To(obj, XHash.New.AddPosition(lineInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 2, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[13] = XTween.To(obj, XHash.New.AddPosition(lineOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 14, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[1] = new TweenNode(_txtRevealInTweens[1], _txtRevealOutTweens[13]);

		// bgm1
		txtInPosX = 285.0f;
		txtOutPosX = -960.0f;
		obj = GameObject.Find("txt_bgm1");
		_txtRevealInTweens[2] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 3, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[12] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 13, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[2] = new TweenNode(_txtRevealInTweens[2], _txtRevealOutTweens[12]);

		// bgm2
		obj = GameObject.Find("txt_bgm2");
		_txtRevealInTweens[3] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 4, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[11] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 12, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[3] = new TweenNode(_txtRevealInTweens[3], _txtRevealOutTweens[11]);

		// bgm3
		obj = GameObject.Find("txt_bgm3");
		_txtRevealInTweens[4] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 5, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[10] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 11, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[4] = new TweenNode(_txtRevealInTweens[4], _txtRevealOutTweens[10]);

		// horizontal2
		obj = GameObject.Find("horizontal2");
		_txtRevealInTweens[5] = XTween.To(obj, XHash.New.AddPosition(lineInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 6, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[9] = XTween.To(obj, XHash.New.AddPosition(lineOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 10, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[5] = new TweenNode(_txtRevealInTweens[5], _txtRevealOutTweens[9]);

		// data save
		txtInPosX = 285.0f;
		txtOutPosX = -960.0f;
		obj = GameObject.Find("txt_data_save");
		_txtRevealInTweens[6] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 7, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[8] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 9, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[6] = new TweenNode(_txtRevealInTweens[6], _txtRevealOutTweens[8]);

		// horizontal3
		obj = GameObject.Find("horizontal3");
		_txtRevealInTweens[7] = XTween.To(obj, XHash.New.AddPosition(lineInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 8, exponentialEaseOut).SetLock();
		// Middle row: both the in-tween and the out-tween use index 7 and last 1 - 8*0.06 = 0.52
		// s.
		_txtRevealOutTweens[7] = XTween.To(obj, XHash.New.AddPosition(lineOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 8, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[7] = new TweenNode(_txtRevealInTweens[7], _txtRevealOutTweens[7]);

		// data load
		obj = GameObject.Find("txt_data_load");
		_txtRevealInTweens[8] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 9, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[6] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 7, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[8] = new TweenNode(_txtRevealInTweens[8], _txtRevealOutTweens[6]);


		// horizontal4
		obj = GameObject.Find("horizontal4");
		_txtRevealInTweens[9] = XTween.To(obj, XHash.New.AddPosition(lineInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 10, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[5] = XTween.To(obj, XHash.New.AddPosition(lineOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 6, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[9] = new TweenNode(_txtRevealInTweens[9], _txtRevealOutTweens[5]);

		// how to play
		txtInPosX = 205.0f;
		txtOutPosX = -1050.0f;
		obj = GameObject.Find("txt_how_to");
		_txtRevealInTweens[10] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 11, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[4] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 5, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[10] = new TweenNode(_txtRevealInTweens[10], _txtRevealOutTweens[4]);

		// horizontal5
		obj = GameObject.Find("horizontal5");
		_txtRevealInTweens[11] = XTween.To(obj, XHash.New.AddPosition(lineInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 12, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[3] = XTween.To(obj, XHash.New.AddPosition(lineOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 4, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[11] = new TweenNode(_txtRevealInTweens[11], _txtRevealOutTweens[3]);

		// prologue
		txtInPosX = 265.0f;
		txtOutPosX = -980.0f;
		obj = GameObject.Find("txt_prologue");
		_txtRevealInTweens[12] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 13, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[2] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 3, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[12] = new TweenNode(_txtRevealInTweens[12], _txtRevealOutTweens[2]);

		// horizontal6
		obj = GameObject.Find("horizontal6");
		_txtRevealInTweens[13] = XTween.To(obj, XHash.New.AddPosition(lineInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 14, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[1] = XTween.To(obj, XHash.New.AddPosition(lineOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 2, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[13] = new TweenNode(_txtRevealInTweens[13], _txtRevealOutTweens[1]);

		// epilogue
		txtInPosX = 285.0f;
		txtOutPosX = -960.0f;
		obj = GameObject.Find("txt_epilogue");
		// Last row, the mirror of row 0: it slides in over 0.10 s and out over 0.94 s.
		_txtRevealInTweens[14] = XTween.To(obj, XHash.New.AddPosition(txtInPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 15, exponentialEaseOut).SetLock();
		_txtRevealOutTweens[0] = XTween.To(obj, XHash.New.AddPosition(txtOutPosX, obj.GetComponent<RectTransform>().localPosition.y),
			_duration - _time * 1, exponentialEaseOutReverse).SetLock();
		_txtRevealTweens[14] = new TweenNode(_txtRevealInTweens[14], _txtRevealOutTweens[0]);
		// =====================================

		_lineTween.AddOnUpdate(() => {
			if (isClicked) {
				PlayTxtTweens2(_txtRevealTweens.GetEnumerator(), false);
			} else {
				PlayTxtTweens2(_txtRevealTweens.GetEnumerator(), true);
			}
		});
		_lineTween.AddOnComplete(() => {
			// The canvas is hidden only when the line tween finishes at full position with the
			// panel closed. A completion while open leaves it shown.
			if (_lineTween.Position == 1.0f && !isClicked) {
				DismissSettingsModal();
			}
		});
	}

	private void OnToggleSound(bool isChecked) {
		// Saves the whole gameData, not just the sound flag, to the JSON file under
		// persistentDataPath, then stops or refreshes playback.
		GameHelper.gameData.Settings.Sound = isChecked;
		GameHelper.WriteJsonData(Application.persistentDataPath + "/" + AppContext.gameDataPath,
			GameDataType.Serialize.ToJson(GameHelper.gameData));

		if (!isChecked) {
			GameObject.Find("SoundController").GetComponent<SoundController>().Stop();
		} else {
			GameObject.Find("SoundController").GetComponent<SoundController>().Refresh(true);
		}
	}

	private void OnToggleBgm(GameObject obj, Toggle toggle) {
		// Keyed by the toggle object's name (bgm1 to bgm3). Switching a toggle on also makes it
		// the selected BGM, but switching it off leaves SelectedBgm unchanged.
		GameHelper.gameData.Settings.Bgm[obj.name] = toggle.isOn;
		if (toggle.isOn) {
			GameHelper.gameData.Settings.SelectedBgm = obj.name;
		}
		GameHelper.WriteJsonData(Application.persistentDataPath + "/" + AppContext.gameDataPath,
			GameDataType.Serialize.ToJson(GameHelper.gameData));
		GameObject.Find("SoundController").GetComponent<SoundController>().Refresh(obj.name);
	}

	private void ShowHowTo() {
		GameObject obj = GameObject.Find("HowToPlayCanvas");
		obj.GetComponent<HowToPlay>().Show();
	}

	private void SaveData() {
		// Checks the connection in a coroutine first. When offline, only a toast is shown and
		// nothing is uploaded.
		StartCoroutine(NetworkUtils.checkInternetConnection((isConnected) =>
		{
			if (!isConnected) {
				ToastHelper.ShowToast(Localized.GetString("please_check_the_network_status"), false);
			} else {
				// A curtain canvas covers the screen during sign-in. It is hidden when the Init
				// callback finishes, whether or not sign-in succeeded.
				GameObject.Find("Curtain").GetComponent<Canvas>().enabled = true;

				Timer.Register(0.1f, () =>
				{
					
					PlayGameServiceHelper.Init((success) =>
					{
						if (success) {
							// Uploads the JSON text of the current gameData, then toasts "saved"
							// only for a Success status.
							GameHelper.WriteCloudData(Application.persistentDataPath + "/" + AppContext.gameDataPath,
								GameDataType.Serialize.ToJson(GameHelper.gameData), (status, metadata) =>
								{
									ToastPlugin.ToastHelper.ShowToast(Localized.GetString(status == SavedGameRequestStatus.Success ? "saved" : "please_try_again"), false);
								});
						} else {
							ToastPlugin.ToastHelper.ShowToast(Localized.GetString("please_try_again"), false);
						}
						GameObject.Find("Curtain").GetComponent<Canvas>().enabled = false;
					});
				});
			}
		}));
	}

	private void LoadData() {

		StartCoroutine(NetworkUtils.checkInternetConnection((isConnected) =>
		{
			if (!isConnected) {
				ToastHelper.ShowToast(Localized.GetString("please_check_the_network_status"), false);
			} else {
				// Resets progress before either load path starts its two thumbnail passes.
				_loadingCount = 0;
				// Sandbox path: rereads local game data and redraws the thumbnails without
				// contacting the cloud.
				if (AppContext.isSandbox) {
					_alert = GameObject.Find("SyncCanvas").GetComponent<SyncAlert>();
					_alert.Show();

					GameHelper.LoadGameData();

					// Chain: write the PNGs for every game, then reload them into the UI, then
					// toast, hide the alert and destroy the temporary renderer on the main thread.
					Timer.Register(0.1f, () =>
					{
						StartCoroutine(_SaveThumbnailData(() =>
						{
							StartCoroutine(_RefreshThumbnails(() =>
							{
								ToastHelper.ShowToast(Localized.GetString("data_has_been_loaded"), false);
								_alert.Hide();

							AsyncUtility.SendToMainThread(() =>
							{
								if (_tmpSVGRenderer != null) {
									GameObject.Destroy(_tmpSVGRenderer);
								}


							});

						}));
					}));
					});
				} else {
					// Shows the notice but still goes on to load from the cloud.
					if (GameHelper.gameData.IsLoadCloudData) {
						ToastHelper.ShowToast(Localized.GetString("data_has_already_loaded_from_the_server"), false);
					}
					_alert = GameObject.Find("SyncCanvas").GetComponent<SyncAlert>();
					_alert.Show();

					Timer.Register(0.1f, () =>
					{
						GameHelper.LoadCloudGameData((filename, status, bytes) =>
						{
							// A null byte array means the read failed. An empty array means
							// nothing is saved. Any other data replaces the local save.
							if (bytes == null) {
						// something wrong...
								ToastPlugin.ToastHelper.ShowToast(Localized.GetString("please_check_the_network_status"), false);
								_alert.Hide();
							} else {
								if (bytes.Length > 0) {
									string jsonStr = Encoding.UTF8.GetString(bytes);
									GameDataType.GameData gameData = GameDataType.GameData.FromJson(jsonStr);
									// The cloud copy is marked as loaded and written over the
									// local JSON. LoadGameData then rereads it, so the thumbnail
									// passes use the downloaded games.
									gameData.IsLoadCloudData = true;
									GameHelper.WriteJsonData(Application.persistentDataPath + "/" + AppContext.gameDataPath, GameDataType.Serialize.ToJson(gameData));
									GameHelper.LoadGameData();

									StartCoroutine(_SaveThumbnailData(() => {
										StartCoroutine(_RefreshThumbnails(() => {
										ToastPlugin.ToastHelper.ShowToast(Localized.GetString("data_has_been_loaded"), false);
											_alert.Hide();

										UnityFx.Async.AsyncUtility.SendToMainThread(() => {
											if (_tmpSVGRenderer != null) {
												GameObject.Destroy(_tmpSVGRenderer);
											}


										});

									}));
									}));
								} else {
									ToastPlugin.ToastHelper.ShowToast(Localized.GetString("there_is_no_saved_data"), false);
									_alert.Hide();
								}
							}
						});
					});
				}
			}
		}));
	}

	/// <summary>
	/// First thumbnail pass. For each game index it loads that game's coloring SVG into a temporary
	/// renderer and writes a coloring PNG and a custom PNG, named
	/// &lt;ThumbnailName&gt;_&lt;idx&gt;.png. It yields one frame per game, and callback runs only
	/// after the last game. It needs _alert to be set, which LoadData does first.
	/// </summary>
	private IEnumerator _SaveThumbnailData(System.Action callback) {
		int idx = 0;
		GameDataType.Game[] gameData = GameHelper.gameData.Games;

		// ===== Instantiate prefab ======
		GameObject prefab = (GameObject)Resources.Load("TmpSVGRenderer");
		// Created under this object's parent. The load callbacks destroy it after
		// _RefreshThumbnails.
		_tmpSVGRenderer = GameObject.Instantiate(prefab, transform.parent.transform, false);

		var renderer = _tmpSVGRenderer.GetComponent<SVGRenderer>();

		_alert.StartProgress();

		foreach (var game in gameData) {

			// Progress is reported before the increment. With 10 games this pass shows 0/20 up to
			// 9/20.
			_alert.Progress((float)_loadingCount / (GameHelper.gameData.Games.Length * 2));

			string path = game.Asset.Coloring.File;
			SVGAsset asset = Resources.Load<SVGAsset>(path);
			renderer.vectorGraphics = asset;

			SaveThumbnailImageSync(renderer, "coloring", idx, Application.persistentDataPath + "/coloring/" + GameHelper.gameData.ThumbnailName.Coloring + "_" + idx);
			SaveThumbnailImageSync(renderer, "custom", idx, Application.persistentDataPath + "/custom/" + GameHelper.gameData.ThumbnailName.Custom + "_" + idx);

			_loadingCount++;
			idx++;

			yield return null;
		}

		callback();

		yield break;
	}

	/// <summary>
	/// Second pass. It reads only the PNG folder of the current game mode and loads PNG i into the
	/// i-th Image under StageContent and into AppContext.thumbnails[i]. It then rebuilds the stage,
	/// switches mode if needed and refreshes the view for the current scene. Each PNG must exist,
	/// and StageContent must hold at least as many Images as there are games.
	/// </summary>
	private IEnumerator _RefreshThumbnails(System.Action callback) {

		var gameData = GameHelper.gameData;
		GameDataType.Game[] games = gameData.Games;
		// A new array sized to the game count. Sprites stored by SaveThumbnailImageSync in the
		// earlier array are replaced here.
		AppContext.thumbnails = new Sprite[games.Length];

		GameObject content = GameObject.Find("StageContent");

		string path = string.Empty;
		StageCanvasController stageCanvas = GameObject.Find("StageCanvas").GetComponent<StageCanvasController>();

		stageCanvas.isChanged = false;

		for (int i = 0; i < games.Length; i++) {
			if (AppContext.gameMode == GameModeEvent.Mode.Coloring) {
				path = Application.persistentDataPath + "/coloring/" + GameHelper.gameData.ThumbnailName.Coloring + "_" + i + ".png";
			} else {
				path = Application.persistentDataPath + "/custom/" + GameHelper.gameData.ThumbnailName.Custom + "_" + i + ".png";
			}
			byte[] byteArray = File.ReadAllBytes(path);

			// The initial size is only a placeholder. LoadImage resizes the texture to the PNG's
			// own dimensions.
			Texture2D texture = new Texture2D(gameData.ThumbnailSize.Width, gameData.ThumbnailSize.Height, TextureFormat.RGBA32, false);
			texture.LoadImage(byteArray);

			Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero, 1f);

			// The index follows GetComponentsInChildren order, which includes StageContent's own
			// Image if it has one.
			Image img = content.GetComponentsInChildren<Image>()[i];
			img.sprite = sprite;
			AppContext.thumbnails[i] = sprite;

			_loadingCount++;

			// Reported after the increment, so the last game brings progress to 2n/2n = 1.
			_alert.Progress((float)_loadingCount / (GameHelper.gameData.Games.Length * 2));

			yield return null;
		}

		stageCanvas.SetGameStage();

		// If the loaded data's LastMode differs from the stage's current mode, the mode is
		// switched to match it.
		if (!stageCanvas.stageMode.Equals(GameHelper.gameData.LastMode)) {
			GameObject.Find("StageModeButtonHandler").GetComponent<StageModeButtonHandler>().SwitchMode();
		}

		var currentScene = AppContext.currentScene;
		// Only LaunchView and SelectView have a view to refresh. Other scenes skip this step.
		if (currentScene.Equals("LaunchView")) {
			GameObject.Find("SelectUICanvas").GetComponent<LaunchSelectViewController>().RefreshView();
		} else if (currentScene.Equals("SelectView")) {
			GameObject.Find("UICanvas").GetComponent<SelectViewController>().RefreshView();
		}

		callback();

		yield break;
	}

	private void Restart() {
		// Looks in the folder above dataPath for a file with one of these extensions and starts
		// the first match, then quits. If none is found it does nothing.
		var validExtensions = new[] { "exe", "x86", "x86_64", "app" };
		var dir = Application.dataPath + "/..";
		foreach (var file in Directory.GetFiles(dir)) {
			foreach (var ext in validExtensions) {
				if (file.ToLower().EndsWith("." + ext)) {
					Process.Start(file);
					Application.Quit();
					return;
				}
			}
		}
	}

	private void ShowPrologue() {
		GameObject prologue = GameObject.Find("PrologueCanvas");
		// Both canvases use the Epilogue component. Only the object found differs.
		prologue.GetComponent<Epilogue>().Show();
	}

	private void ShowEpilogue() {
		GameObject epilogue = GameObject.Find("EpilogueCanvas");
		epilogue.GetComponent<Epilogue>().Show();
	}

	private void ShowSettingsModal() {
		GameObject stageCanvas = GameObject.Find("StageCanvas");

		if (stageCanvas != null) {
			// Blocks clicks and raycasts on the stage while the panel is open. Scenes without a
			// StageCanvas skip this.
			stageCanvas.GetComponent<CanvasGroup>().interactable = stageCanvas.GetComponent<CanvasGroup>()
				.blocksRaycasts = false;
		}
		EventBus<SettingsEvent>.Raise(new SettingsEvent() { state = SettingsEvent.State.Show });

		var obj = GameObject.Find("SettingsCanvas");
		var canvas = obj.GetComponent<Canvas>();
		canvas.enabled = true;

		// Toggles are bound only until the first close has been counted. Later opens would
		// otherwise stack duplicate listeners, and one toggle change would then save several
		// times.
		if (clickCount > 0) {
			return;
		}

		// sound
		GameObject sound = GameObject.Find("sound");
		// isOn is set before the listener is added, so loading the saved value doesn't trigger a
		// save and a sound refresh.
		sound.GetComponent<Toggle>().isOn = GameHelper.gameData.Settings.Sound;
		sound.GetComponent<Toggle>().onValueChanged.AddListener(OnToggleSound);

		// bgm1
		GameObject bgm1 = GameObject.Find("bgm1");
		bgm1.GetComponent<Toggle>().isOn = GameHelper.gameData.Settings.Bgm["bgm1"];
		bgm1.GetComponent<Toggle>().onValueChanged.AddListener((bool a) => {
			OnToggleBgm(bgm1, bgm1.GetComponent<Toggle>());
		});

		// bgm2
		GameObject bgm2 = GameObject.Find("bgm2");
		bgm2.GetComponent<Toggle>().isOn = GameHelper.gameData.Settings.Bgm["bgm2"];
		bgm2.GetComponent<Toggle>().onValueChanged.AddListener((bool a) => {
			OnToggleBgm(bgm2, bgm2.GetComponent<Toggle>());
		});

		// bgm3
		GameObject bgm3 = GameObject.Find("bgm3");
		bgm3.GetComponent<Toggle>().isOn = GameHelper.gameData.Settings.Bgm["bgm3"];
		bgm3.GetComponent<Toggle>().onValueChanged.AddListener((bool a) => {
			OnToggleBgm(bgm3, bgm3.GetComponent<Toggle>());
		});

	}

	private void DismissSettingsModal() {

		GameObject stageCanvas = GameObject.Find("StageCanvas");

		if (stageCanvas != null) {
			stageCanvas.GetComponent<CanvasGroup>().interactable = stageCanvas.GetComponent<CanvasGroup>()
				.blocksRaycasts = true;
		}

		var obj = GameObject.Find("SettingsCanvas");
		var canvas = obj.GetComponent<Canvas>();
		canvas.enabled = false;
		EventBus<SettingsEvent>.Raise(new SettingsEvent() { state = SettingsEvent.State.Close });
	}

	/// <summary>
	/// Counts how many of the three BGM toggles are currently on in the UI, from 0 to 3.
	/// </summary>
	private int bgmSelectedCount() {
		int result = 0;
		GameObject bgm1 = GameObject.Find("bgm1");
		GameObject bgm2 = GameObject.Find("bgm2");
		GameObject bgm3 = GameObject.Find("bgm3");

		if (bgm1.GetComponent<Toggle>().isOn) {
			result++;
		}
		if (bgm2.GetComponent<Toggle>().isOn) {
			result++;
		}
		if (bgm3.GetComponent<Toggle>().isOn) {
			result++;
		}

		return result;
	}

	/// <summary>
	/// Counts the true entries in the saved Bgm dictionary. It returns true for two or more.
	/// </summary>
	private bool isMultipleBgm() {
		int result = 0;
		foreach (var bgm in GameHelper.gameData.Settings.Bgm) {
			if (bgm.Value) {
				result++;
			}
		}
		return result > 1;
	}

	/// <summary>
	/// Same toggle as the gear button. It shows the modal only on the transition to open.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		isClicked = !isClicked;
		StartAnimation(isClicked);

		if (isClicked) {
			ShowSettingsModal();
		}
	}

	/// <summary>
	/// Only the four panel tweens are started here. The rows follow the line tween through its
	/// update callback.
	/// </summary>
	private void StartAnimation(bool isClicked) {
		PlayTween(_bgFadeInTween, _positions[0], isClicked);
		PlayTween(_lineTween, _positions[1], isClicked);
		PlayTween(_gearTween, _positions[2], isClicked);
		PlayTween(_closeButtonTween, _positions[3], isClicked);
	}

	private void InitPositions() {
		for (int i = 0; i < _positions.Length; i++) {
			_positions[i] = 1.0f;
		}
	}

	private void PlayTxtTween(IXTween observerTween, IXTween linkedTween, IXTween tween, float pos) {
		if (observerTween.Position > pos && !tween.IsPlaying) {
			float result = 1.0f;
			if (tween.IsPlaying) {
				tween.Stop();
				result = tween.Position;
			}
		}
		// hide
		else if (observerTween.Position > pos && tween.IsPlaying) {
			float result = 1.0f;
			if (linkedTween.IsPlaying) {
			}
			linkedTween.Stop();
			result = linkedTween.Position;
		}
	}

	private void PlayTxtTweens(List<IXTween> linkedTweens, IEnumerator tweens) {
		int i = 0;

		while (tweens.MoveNext()) {
			PlayTxtTween(_lineTween, linkedTweens[i], (IXTween)tweens.Current, i * 0.1f + 0.1f);
			i++;
		}
	}

	/// <summary>
	/// Starts one row when the line tween's Position is within 0.1 above the row's trigger point
	/// pos, with exact equality excluded. Opening uses pos. Closing uses 1 - pos, so rows triggered
	/// last on open go first on close. If the opposite tween is mid-flight, it is stopped and this
	/// one starts at the mirrored fraction. For example, a slide-out stopped at 0.3 makes the
	/// slide-in Play(0.7). If the opposite tween wasn't playing, result stays 1 and playback starts
	/// at 0.
	/// </summary>
	private void PlayTxtTween2(IXTween observerTween, TweenNode tweenNode, float pos, bool isReverse) {

		if (!isReverse) {
			if (observerTween.Position - pos > 0.0000001f && observerTween.Position - pos < 0.1 && !tweenNode.tween.IsPlaying)
			{
				float result = 1.0f;
				if (tweenNode.reverseTween.IsPlaying) {
					tweenNode.reverseTween.Stop();
					result = Mathf.Min(tweenNode.reverseTween.Position, result);
				}

				// Returns without starting when the out-tween was launched and still sits at
				// position 0.
				if (tweenNode.reverseTween.IsLaunched && tweenNode.reverseTween.Position == 0f) {
					return; // didn't showed yet.
				}

				float percent = 1.0f - result;
				tweenNode.tween.SetLaunched(true);
				tweenNode.tween.Play(percent);
			}
			
		} else {
			if (observerTween.Position - (1.0f - pos) > 0.0000001f && observerTween.Position - (1.0f - pos) < 0.1 && !tweenNode.reverseTween.IsPlaying)
			{
				
				float result = 1.0f;
				if (tweenNode.tween.IsPlaying) {
					tweenNode.tween.Stop();
					result = Mathf.Min(tweenNode.tween.Position, result);

				}

				if (tweenNode.tween.IsLaunched && tweenNode.tween.Position == 0f) {
					return; // didn't showed yet.
				}

				float percent = 1.0f - result;
				// The slide-out starts only for rows whose slide-in was launched at least once, so
				// rows never revealed stay put.
				if (tweenNode.tween.IsLaunched) {
					tweenNode.reverseTween.SetLaunched(true);
					tweenNode.reverseTween.Play(percent);
				}

			}
		}

	}

	/// <summary>
	/// Row i's trigger point is (i+1)*_time. Rows 0 to 14 cover 0.06 to 0.90 of the line tween.
	/// </summary>
	private void PlayTxtTweens2(IEnumerator tweens, bool isReverse) {
		int i = 0;

		while (tweens.MoveNext()) {
			TweenNode node = (TweenNode)tweens.Current;
			PlayTxtTween2(_lineTween, node, (i + 1) * _time, isReverse);
			i++;
		}
	}

	/// <summary>
	/// If the tween is mid-play, it stops and restarts from the mirrored point. For example,
	/// stopped at 0.4, it plays from 0.6. Otherwise pos is 1 and it plays from 0. Playback is
	/// deferred by a 0.001 s timer. Every close calls SetReverse and adds one to clickCount.
	/// </summary>
	private void PlayTween(IXTween tween, float pos, bool isClicked) {

		if (isClicked) {
			if (tween.IsPlaying)
			{
				tween.Stop();
				pos = tween.Position;
			}
			else
			{
				pos = 1.0f;
			}

			Timer.Register(0.001f, () =>
			{
				if (clickCount > 0) {
					tween.SetReverse();
				}
				tween.Play(1.0f - pos);


			});
		}
		else {
			if (tween.IsPlaying)
			{
				tween.Stop();
				pos = tween.Position;
			}
			else
			{
				pos = 1.0f;
			}

			Timer.Register(0.001f, () =>
			{
				tween.SetReverse();
				tween.Play(1.0f - pos);
				clickCount++;
			});
		}
	}
	/// <summary>
	/// Draws the renderer's SVG asset through GetTextures2 using the attached mesh. The result is
	/// scaled down only when scale is below 1, and scales of 1 or more return the full-size
	/// texture.
	/// </summary>
	private Texture2D GetCanvasImage(SVGRenderer renderer, float scale) {
		SVGAsset asset = renderer.vectorGraphics;
		Texture2D sourceTexture;

		string filename = asset.svgFile;

		var _meshFile = renderer.GetComponent<MeshFilter>();

		PaintCraftPro.SVGImporter.SVGImporterUtil.GetTextures2(filename, _meshFile.mesh,
				out sourceTexture, 16, 250, FilterMode.Bilinear);
		if (scale < 1) {
			return TextureUtils.ResizeTexture(sourceTexture, TextureUtils.ImageFilterMode.Biliner, scale);
		}

		return sourceTexture;
	}

	private void SaveThumbnailImageSync(SVGRenderer renderer, string mode, int idx, string path) {
		// Layers are set up for this mode and index before drawing, so the coloring and custom
		// passes draw the same asset separately.
		SVGHelper.InitLayers(renderer, mode, idx);
		// Scale is the thumbnail width divided by SVG_SIZE. If the width were 256 and SVG_SIZE
		// 1024, the texture would be drawn at 0.25.
		Texture2D thumbnail = GetCanvasImage(renderer, (float)GameHelper.gameData.ThumbnailSize.Width / AppContext.SVG_SIZE);
		byte[] bytes = thumbnail.EncodeToPNG();
		// ".png" is appended here, matching the names _RefreshThumbnails reads.
		System.IO.File.WriteAllBytes(path + ".png", bytes);
		bytes = null;
		Sprite thumbnailSprite = Sprite.Create(thumbnail, new Rect(0f, 0f, thumbnail.width, thumbnail.height), Vector2.zero, 1f);

		// The sprite is stored only when the array exists, and idx must be within its length.
		if (AppContext.thumbnails != null) {
			AppContext.thumbnails[idx] = thumbnailSprite;
		}
	}
}
