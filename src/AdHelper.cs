using System.Collections;
using EasyMobile;
using UnityEngine;

public class AdHelper : MonoBehaviour
{
    /// <summary>
    /// Seconds between interstitial loads.
    /// </summary>
    public float interval = 60f;

    /// <summary>
    /// Loads an interstitial ad every interval seconds from now on.
    /// </summary>
    public void StartTimer()
    {
        StartCoroutine(_Timer());
    }

    private IEnumerator _Timer()
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            Advertising.LoadInterstitialAd();
        }
    }
}
