// Stand-in for the EasyMobile ads library: Advertising.ShowBannerAd and LoadInterstitialAd only log what
// an ad network would be asked to do.
using UnityEngine;

namespace EasyMobile
{
    public enum BannerAdPosition
    {
        Bottom
    }

    public enum BannerAdSize
    {
        Banner
    }

    public static class Advertising
    {
        public static void ShowBannerAd(BannerAdPosition position, BannerAdSize size)
        {
            Debug.Log("Ad: banner shown (" + position + ", " + size + ")");
        }

        public static void LoadInterstitialAd()
        {
            Debug.Log("Ad: interstitial loaded");
        }
    }
}
