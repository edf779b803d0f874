/*
 * Rotates rewarded-video requests between Unity Ads and AdMob through one persistent singleton.
 * Start initializes both SDKs, each of which enqueues its show method, and then shuffles the
 * queue. ShowAdvertise takes the front provider, stores the caller's completion action in a shared
 * field, runs that provider and puts it at the back, so successive calls alternate. Skipped,
 * failed or unloadable ads go through ShowAdvertise again, which moves on to the other provider
 * with the same completion action.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Monetization;
using GoogleMobileAds.Api;

public class ADManager : MonoBehaviour
{
    public static ADManager instance;
    string UNITY_ADS_PLACEMENT_ID = "rewardedVideo";
    
    UnityAction advertiseCompleteAction;
    RewardBasedVideoAd rewardBasedVideo;
    Queue<UnityAction> advertiseActions;
    bool isFailedLoadAdmob;

    /// <summary>
    /// Keeps the first instance as the singleton and destroys the GameObject of any later copy.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }


    void Start()
    {
        advertiseActions = new Queue<UnityAction>();
        InitUnityAds();
        InitGoogleAds();
        
        // 광고 리스트를 셔플한다.
        var indexes = new List<int>();
        var funcs = new List<UnityAction>();
        var size = advertiseActions.Count;
        for (int i = 0; i < size; i++)
        {
            indexes.Add(i);
            funcs.Add(advertiseActions.Dequeue());
        }

        for (int i = 0; i < size; i++)
        {
            var randIndex = Random.Range(0, indexes.Count);
            var originalIndex = indexes[randIndex];
            advertiseActions.Enqueue(funcs[originalIndex]);
            indexes.RemoveAt(randIndex);
        }
    }

    


    
    private void InitUnityAds()
    {
        Monetization.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        advertiseActions.Enqueue(UnityAdvertise);
    }

    private void InitGoogleAds()
    {
        MobileAds.Initialize("YOUR_ADMOB_APP_ID");
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        RequestRewardBasedVideo();
        advertiseActions.Enqueue(GoogleAdvertise);
    }
    
    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        advertiseCompleteAction();
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // Loads the next AdMob video as soon as one closes, so a later Google turn has content to
        // show.
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isFailedLoadAdmob = true;
    }
    
    /// <summary>
    /// The completion action is kept in a field because the reward handlers run later, from SDK
    /// callbacks or the coroutine, and read it from there.
    /// </summary>
    public void ShowAdvertise(UnityAction advertiseCompleteAction)
    {
        var advertiseAction = advertiseActions.Dequeue();
        this.advertiseCompleteAction = advertiseCompleteAction;
        advertiseAction();
        advertiseActions.Enqueue(advertiseAction);
    }

    public void UnityAdvertise()
    {
        StartCoroutine(WaitForAd());
    }

    IEnumerator WaitForAd()
    {
        // Polls once per frame until the placement reports ready; if the content is not a
        // ShowAdPlacementContent, nothing is shown and the completion action is not called.
        while (!Monetization.IsReady(UNITY_ADS_PLACEMENT_ID))
        {
            yield return null;
        }
        ShowAdPlacementContent ad = null;
        ad = Monetization.GetPlacementContent(UNITY_ADS_PLACEMENT_ID) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show(AdFinished);
        }
    }

    /// <summary>
    /// Only a finished video calls the completion action; a skipped or failed result retries with
    /// the next provider in the queue.
    /// </summary>
    void AdFinished(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            advertiseCompleteAction();
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("The player skipped the video - DO NOT REWARD!");
            ShowAdvertise(advertiseCompleteAction);
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            ShowAdvertise(advertiseCompleteAction);
        }
    }

    public void GoogleAdvertise()
    {
        // After a failed AdMob load the request goes to the next provider, and nothing here clears
        // this flag.
        if (isFailedLoadAdmob)
        {
            ShowAdvertise(advertiseCompleteAction);
            return;
        }

        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }
}
