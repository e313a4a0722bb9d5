/*
 * Wraps a video-ad plugin in a singleton. OnAwake registers three ad networks in a mediation
 * profile and initializes the plugin. PlayAdVideo shows an ad right away when one is ready and
 * loads one first otherwise. The caller sets onCompletePlayAds before calling PlayAdVideo. The
 * first outcome to arrive, either a failed load or a finished show, invokes it once with a
 * PlayAdsResult and then clears it, so the callback must be set again for each play.
 */
using UnityEngine;

public class AdsManager : XCSingletonSeamless<AdsManager>
{
    public delegate void OnCompletePlayAds(PlayAdsResult result);
    public OnCompletePlayAds onCompletePlayAds = null;

    public override void OnAwake()
    {
        base.OnAwake();
        
        JALMENIA.Advertisement.MediationProfile profile = new JALMENIA.Advertisement.MediationProfile();
        profile.Add(JALMENIA.Advertisement.AdNetwork.FacebookNative);
        profile.Add(JALMENIA.Advertisement.AdNetwork.UnityAds);
        profile.Add(JALMENIA.Advertisement.AdNetwork.AmazonMobileAds);

        JALMENIA.Advertisement.VideoAd.Init(profile);
    }

    public void PlayAdVideo()
    {
        if(JALMENIA.Advertisement.VideoAd.IsReady)
        {
            ShowVideo();
        }
        else
        {
            LoadVideo();
        }
    }

    void LoadVideo()
    {
        JALMENIA.Advertisement.VideoAd.Load((JALMENIA.Advertisement.Result result) => {

            if(result.IsSucceeded)
            {
                ShowVideo();
            }
            else
            {
                if(onCompletePlayAds != null)
                {
                    // IsLoadError is true here and false in ShowVideo, which lets the caller tell
                    // a failed load apart from a failed or skipped show.
                    onCompletePlayAds(new PlayAdsResult(result.IsSucceeded, true, result));
                    onCompletePlayAds = null;
                }
            }
        });
    }

    //보상 받을수 있는 비디오 노출
    void ShowVideo()
    {
        // Game audio is muted while the ad plays and set back to full volume in the show callback
        // whatever the result, so any volume other than 1 set before the ad is not restored.
        AudioListener.volume = 0;
        JALMENIA.Advertisement.VideoAd.Show((JALMENIA.Advertisement.Result result) => {
            AudioListener.volume = 1;

            if(onCompletePlayAds != null)
            {
                onCompletePlayAds(new PlayAdsResult(result.IsSucceeded, false, result));
                onCompletePlayAds = null;
            }
        });
    }

    public class PlayAdsResult
    {
        public bool IsSuccess;
        public bool IsLoadError;
        public JALMENIA.Advertisement.Result ProviderResult;

        public PlayAdsResult(bool success, bool loadError, JALMENIA.Advertisement.Result result)
        {
            IsSuccess = success;
            IsLoadError = loadError;
            ProviderResult = result;
        }
    }
}
