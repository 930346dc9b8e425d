/*
 * Shows Appodeal ads with a cooldown. ShowAdvertisement starts a coroutine that waits the given
 * delay, shows an interstitial or skippable video, and then sets a restriction flag. A second
 * coroutine clears that flag once adRestrict seconds have passed since the last show. Initialize
 * sets up the SDK and starts that clearing loop, so it must run before the flag can ever reset.
 * Closing a rewarded video is reported to other code through a Messenger broadcast.
 */
using System;
using UnityEngine;
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdsManager : MonoBehaviour, IRewardedVideoAdListener , IManager
{
    public bool AvailalbleRewardedVideo{ get { return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO); } }
    private bool restricted = false;
    public float adRestrict = 90f;
    private DateTime lastShown = DateTime.MinValue;
    
    public void ShowAdvertisement(float delay)
    {
    	StartCoroutine(ShowAd(delay));
    }
    
    /// <summary>
    /// The wait counts unscaled time, so it still runs out while Time.timeScale is 0. A delay of 0
    /// or less skips the loop entirely.
    /// </summary>
    private IEnumerator ShowAd(float delay)
    {
        if (restricted) yield break;
    	float waitingTime = 0f;
    	while (waitingTime < delay)
    	{
    		waitingTime += Time.unscaledDeltaTime;
    		yield return null;
    	}
    	// Another request may have shown an ad during the wait.
    	if (restricted) yield break;
    	
    	// In development builds no ad is shown, but the flag and timestamp below are still set, so
    	// the cooldown behaves the same there.
    	if (!Debug.isDebugBuild)
    	{
    		ShowInterstitialOrVideo();
    	}
        restricted = true;
        lastShown = DateTime.Now;
    }
    
    private IEnumerator Restrict()
    {
        WaitForSeconds wfs = new WaitForSeconds(1f);
    	while (true)
    	{
    		// Polled once per second, so the restriction lifts up to a second after adRestrict
    		// elapses: with the default 90, an ad shown at t = 0 is allowed again at the first
    		// check past 90 s.
    		if (restricted && DateTime.Now - lastShown > TimeSpan.FromSeconds (adRestrict)) restricted = false;
        	yield return wfs;
    	}
    }

    public void Initialize ()
    {
        string key = "YOUR_APPODEAL_APP_KEY";
        Appodeal.confirm (Appodeal.SKIPPABLE_VIDEO);
        Appodeal.initialize (key, Appodeal.INTERSTITIAL | Appodeal.SKIPPABLE_VIDEO | Appodeal.REWARDED_VIDEO);
        StartCoroutine(Restrict());
        Appodeal.setRewardedVideoCallbacks (this);
    }

    public void showInterstitial ()
    {
        if (Appodeal.isLoaded (Appodeal.INTERSTITIAL))
        {
            Appodeal.show (Appodeal.INTERSTITIAL, "interstitial_button_click");
        }
    }

    public void showSkippableVideo ()
    {
        if (Appodeal.isLoaded (Appodeal.SKIPPABLE_VIDEO))
        {
            Appodeal.show (Appodeal.SKIPPABLE_VIDEO, "skippable_video_button_click");
        }
    }

    public void ShowRewardedVideo ()
    {
        Appodeal.show (Appodeal.REWARDED_VIDEO);
    }


    public void ShowInterstitialOrVideo ()
    {
        Appodeal.show (Appodeal.INTERSTITIAL | Appodeal.SKIPPABLE_VIDEO);
    }

    public void showNonSkipableVideo ()
    {
        if (Appodeal.isLoaded (Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show (Appodeal.REWARDED_VIDEO);
        }
    }

    #region IRewardedVideoAdListener implementation

    public void onRewardedVideoLoaded ()
    {
    }

    public void onRewardedVideoFailedToLoad ()
    {
        
    }


    public void onRewardedVideoShown ()
    {
    }

    public void onRewardedVideoFinished (int amount, string name)
    {
        
    }

    public void onRewardedVideoClosed ()
    {
    	Messenger.Broadcast ("REWARDED_VIDEO_SHOWN", MessengerMode.DONT_REQUIRE_LISTENER);
    }


    #endregion
}
