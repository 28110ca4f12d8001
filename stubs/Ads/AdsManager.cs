// Stand-in for the ad service behind AdsManager (interstitials and rewarded videos): every ad asked for is
// reported shown at once, and a rewarded video calls back as watched to the end.
using System;
using UnityEngine;

public class AdsManager
{
    public static AdsManager Instace = new AdsManager();

    public bool _isAdsInterstitialSHOW;

    public void SHOW_INTERSTITIAL(int type)
    {
        Debug.Log("Ads interstitial shown " + type);
    }

    public void SHOW_REWARD_VIDEO(Action onVideoAdsShowComplete)
    {
        Debug.Log("Ads reward video shown");
        if (null != onVideoAdsShowComplete) onVideoAdsShowComplete();
    }
}
