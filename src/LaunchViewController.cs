/*
 * Runs the launch screen. Awake keeps a fixed set of shared canvases alive across scene loads,
 * resets the current game and story indices, starts the banner and interstitial ads, and loads
 * saved game data. Start wires up the start button. After a short timer it plays the launch sound
 * and the logo animation, then later the coloring reveal and the button fade-in. When the button
 * fade finishes, the story and stage canvases are initialised asynchronously, and each completion
 * adds one to _initCount. Pressing the button shows the curtain, waits until that count reaches
 * two, then hands control to the select view and hides the curtain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using GameToolkit.Localization;
using EasyMobile;
using DG.Tweening;
using Toki.Tween;

public class LaunchViewController : MonoBehaviour
{
    /// <summary>
    /// Counts finished canvas initialisations, one per InitAsync call in DoButtonAnimation;
    /// GoToSelectView waits for it to reach 2.
    /// </summary>
    private int _initCount;
    /// <summary>
    /// Sets the logo animation length in seconds and also the delay before the reveal, which is 8 *
    /// 0.275 = 2.2 s after the logo begins.
    /// </summary>
    private float _duration = 8f;
    private float _duration2 = 6f;
    private float _duration3 = 5f;
    private GameObject mask_coloring_luna;
    private Image coloring_luna_img;
    private Button btn_start;

    private void Awake()
    {
        Localization.Instance.SetSystemLanguage();

        DontDestroyOnLoad(GameObject.Find("HowToPlayCanvas"));
        DontDestroyOnLoad(GameObject.Find("EpilogueCanvas"));
        DontDestroyOnLoad(GameObject.Find("PrologueCanvas"));
        DontDestroyOnLoad(GameObject.Find("EndCanvas"));
        DontDestroyOnLoad(GameObject.Find("RateCanvas"));
        DontDestroyOnLoad(GameObject.Find("Curtain"));
        DontDestroyOnLoad(GameObject.Find("StageCanvas"));
        DontDestroyOnLoad(GameObject.Find("SyncCanvas"));
        DontDestroyOnLoad(GameObject.Find("StoryCanvas"));
        DontDestroyOnLoad(GameObject.Find("ColorPickerCanvas"));
        DontDestroyOnLoad(GameObject.Find("GameStoryView"));
        DontDestroyOnLoad(GameObject.Find("GameSound"));
        DontDestroyOnLoad(GameObject.Find("NavigationCanvas"));
        DontDestroyOnLoad(GameObject.Find("PopupCanvas"));

        AppContext.currentGameIdx = 0;
        AppContext.currentStoryIdx = 0;

        Advertising.ShowBannerAd(BannerAdPosition.Bottom, BannerAdSize.Banner);
        Singleton<AdHelper>.Instance.StartTimer();
        Advertising.LoadInterstitialAd();

        GameHelper.LoadGameData();
    }

    // Use this for initialization
    void Start()
    {
        mask_coloring_luna = GameObject.Find("mask_coloring_luna");
        coloring_luna_img = GameObject.Find("coloring_luna").GetComponent<Image>();
        btn_start = GameObject.Find("btn_start").GetComponent<Button>();

        btn_start.onClick.AddListener(GoToSelectView);

        Timer.Register(0.1f, () =>
        {
            GameObject.Find("LaunchSound").GetComponent<AudioSource>().Play();

            DoLogoAnimation();

            // Starts the reveal and the button fade 2.2 seconds into the 8-second logo animation,
            // so they overlap.
            Timer.Register(_duration * 0.275f, () =>
            {
                DoAnimation();
                DoButtonAnimation();
            });
        });
    }

    private void DoLogoAnimation()
    {
        // Animates twelve pieces found by name, logo_0 through logo_11.
        for (int i = 0; i < 12; i++)
        {
            var trans = GameObject.Find("logo_" + i);
            var img = trans.GetComponent<Image>();

            // Piece 0 only scales, while every other piece also spins a full turn as it scales.
            if (i == 0)
            {
                XTween.ParallelTweens(false,
                    trans.ToScale2D(1.3f, 1.3f, _duration, new SineEaseOut()).Play()
                );
            }
            else
            {
                XTween.ParallelTweens(false,
                    trans.ToRotation2D(-360f, _duration, true, new SineEaseOut()).Play(),
                    trans.ToScale2D(1.3f, 1.3f, _duration, new SineEaseOut()).Play()
                );
            }

            // Fades each piece in with a staggered start; for example, logo_11 begins after 11 *
            // 0.3 = 3.3 s.
            img.ToColor(XColorHash.New.AddAlpha(1f, false), _duration, new SineEaseOut())
                .SetDelay(i * 0.3f, 0f)
                .Play();
        }
    }

    private void DoAnimation()
    {
        mask_coloring_luna.To(XHash.New.AddWidth(0, 1440, false), _duration2, new SineEaseOut()).Play();
        coloring_luna_img.DOColor(Color.white, _duration2 * 1.25f);
    }

    private void DoButtonAnimation()
    {
        // Keeps the button unclickable until its fade-in completes, so the select view cannot be
        // requested mid-animation.
        btn_start.GetComponent<Button>().enabled = false;

        btn_start.GetComponent<Image>().ToColor(XColorHash.New.AddAlpha(1f, false), _duration3, new SineEaseInOut())
            .AddOnComplete(() =>
            {
                btn_start.GetComponent<Button>().enabled = true;
                btn_start.transform.Find("PulseRound").GetComponent<PulseAnimation>().StartAnimation(2.5f);

                Timer.Register(0.25f, () =>
                {
                    // Initialisation begins only after the fade plus 0.25 s, so a press before
                    // both callbacks fire waits behind the curtain.
                    GameObject.Find("StoryCanvas").GetComponent<StoryCanvasController>().InitAsync(() => _initCount++);
                    GameObject.Find("StageCanvas").GetComponent<StageCanvasController>().InitAsync(() => _initCount++);
                });
            })
            .Play();
    }

    private void GoToSelectView()
    {
        // The curtain covers the screen while the canvases finish initialising, hiding the switch.
        GameObject.Find("Curtain").GetComponent<Canvas>().enabled = true;

        StartCoroutine(_GoToSelectView(() =>
        {
            GameObject.Find("LaunchCanvas").GetComponent<Canvas>().enabled = false;
            GameObject.Find("SelectUICanvas").GetComponent<LaunchSelectViewController>().Init();

            GameObject.Find("Curtain").GetComponent<Canvas>().enabled = false;
        }));
    }

    private IEnumerator _GoToSelectView(System.Action callback)
    {
        while (_initCount < 2) yield return null;
        callback();
    }
}
