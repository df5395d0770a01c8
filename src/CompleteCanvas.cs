/*
 * Shows and hides a completion screen whose child Images and optional stage label fade together.
 * The stage label shows a Roman numeral of currentGameIdx minus 7 and is hidden when the index is
 * 0 or below. Show can fade in or snap straight to full colour. Close turns off the canvas and
 * input at once and fades everything to transparent, so the next fade-in starts from zero alpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CompleteCanvas : MonoBehaviour
{
    private readonly IXTween[] _btnTweens = new IXTween[8];
    // Start is called before the first frame update
    void Start()
    {
        var stageText = GameObject.Find("StageText").GetComponent<Text>();
        if (AppContext.currentGameIdx > 0)
        {
            stageText.enabled = true;
            // An index of 10 passes 3 to ToRomanNumber.
            stageText.text = NumberUtils.ToRomanNumber(AppContext.currentGameIdx - 7);
        }
        else
        {
            stageText.enabled = false;
        }
    }

    public bool IsShow()
    {
        return GetComponent<Canvas>().enabled;
    }

    private void FadeInAll()
    {
        var iss = GetComponentsInChildren<Image>();
        foreach (var image in iss)
        {
            // Fades to full alpha over 0.75 s with Ease.Flash; only alpha changes, and the tint
            // stays.
            image.DOFade(1f, 0.75f)
                .SetEase(Ease.Flash);
        }

        var stageText = GameObject.Find("StageText").GetComponent<Text>();
        // A hidden label is left alone and keeps whatever alpha it had.
        if (stageText.enabled)
        {
            stageText.DOFade(1f, 0.75f)
                .SetEase(Ease.Flash);
        }
    }
    private void FadeOutAll()
    {
        var iss = GetComponentsInChildren<Image>();
        foreach (var image in iss)
        {
            image.DOFade(0f, 0.75f)
                .SetEase(Ease.Flash);
        }

        var stageText = GameObject.Find("StageText").GetComponent<Text>();
        if (stageText.enabled)
        {
            stageText.DOFade(0f, 0.75f)
                .SetEase(Ease.Flash);
        }
    }

    public void Show(bool animation)
    {
        GetComponent<Canvas>().enabled = true;
        var cg = GetComponent<CanvasGroup>();
        cg.blocksRaycasts = true;
        if (animation)
        {
            FadeInAll();
        }
        else
        {
            // The instant path refreshes the label from the current index, which FadeInAll does
            // not. Setting white also resets any tint, not just alpha.
            var stageText = GameObject.Find("StageText").GetComponent<Text>();
            if (AppContext.currentGameIdx > 0)
            {
                stageText.enabled = true;
                stageText.text = NumberUtils.ToRomanNumber(AppContext.currentGameIdx - 7);
            }
            else
            {
                stageText.enabled = false;
            }
            var iss = GetComponentsInChildren<Image>();
            foreach (var image in iss)
            {
                image.color = Color.white;
            }
            if (stageText.enabled)
            {
                stageText.color = Color.white;
            }
        }
    }

    public void Close()
    {
        // Input blocking is dropped before the fade starts, so the screen stops catching clicks
        // straight away.
        GetComponent<Canvas>().enabled = false;
        var cg = GetComponent<CanvasGroup>();
        cg.blocksRaycasts = false;
        
        FadeOutAll();
    }
}
