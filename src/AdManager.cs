/*
 * Wraps the Google Mobile Ads rewarded-video singleton for the whole game and forwards its reward
 * and close events to the gacha scene. Awake keeps the first instance as the shared Instance, and
 * Start keeps it alive across scene loads and subscribes the ad event handlers.
 * RequestRewardBasedVideo starts a load, the loaded and failed handlers update _status, and
 * ShowRewardBasedVideo plays a loaded ad. Rewards reach the game only when _gachaSceneController
 * has been set, because both forwarding handlers skip a null reference.
 */
using UnityEngine;
using GoogleMobileAds.Api;

//Status of AdManager
public enum AdManagerStatus
{
    idle = 0,
    requesting,     //リクエスト中
    requestSuccess,
    requestFailed,
    showing
};


public class AdManager : MonoBehaviour {

    /// <summary>
    /// Goes to requesting on a new load, then to requestSuccess or requestFailed from the ad
    /// callbacks; ShowRewardBasedVideo resets it to idle whether or not an ad was shown.
    /// </summary>
    public AdManagerStatus _status;
    public GachaSceneController _gachaSceneController;

    //--- AdRequests ---
    public string appID_Android = "YOUR_ADMOB_APP_ID_ANDROID";
    public string rewardAdID_Android = "ca-app-pub-3940256099942544/5224354917";

    public string appID_iOS = "YOUR_ADMOB_APP_ID_IOS";
    public string rewardAdID_iOS = "ca-app-pub-3940256099942544/1712485313";




    private static AdManager instance = null;

    public static AdManager Instance { get { return instance; } }

    /// <summary>
    /// A second AdManager destroys its own component, so Instance keeps pointing at the first one.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this);
    }

    void Start () {
        DontDestroyOnLoad(this);

        //リワードビデオの終了イベントをフック
        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

        // The handlers are attached once, to the shared ad object, and nothing here detaches them.
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoRewardedClosed;
        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoRewardedFailed;
        rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeavingApplication;
        
    }
	
	void Update () {
		
	}

    
    //--- reward based video ---
    public void RequestRewardBasedVideo()
    {
        //interneetに"繋がってない"時はリクエストしない
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        string adId = rewardAdID_Android;
        
        // An ad that is already loaded is reused: the status goes straight to requestSuccess
        // without a new request.
        if (IsLoadedRewardBasedVideo() == false)
        {
            // Get singleton reward based video ad reference.
            RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

            // Request a video ad.
            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, adId);

            _status = AdManagerStatus.requesting;
        }
        else
            _status = AdManagerStatus.requestSuccess;
    }

    public bool IsLoadedRewardBasedVideo()
    {
        // Get singleton reward based video ad reference.
        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
        return (rewardBasedVideo.IsLoaded());
    }

    public bool ShowRewardBasedVideo()
    {
        // Reset before showing, so callers that poll _status see idle rather than a stale
        // requestSuccess once the ad is used.
        _status = AdManagerStatus.idle;

        // Get singleton reward based video ad reference.
        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            return true;
        }

        // False means no ad was loaded and nothing was shown.
        return false;
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLoaded");
        _status = AdManagerStatus.requestSuccess;
    }

    //リワードビデオで報酬を約束した時
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Runs when the ad grants its reward; without a linked gacha scene controller the reward
        // is dropped.
        if(_gachaSceneController != null)
        {
            _gachaSceneController.PayReward();  //GachaSceneを呼び出して、リワードをする
        }
    }

    //リワードビデオが閉じた時
    public void HandleRewardBasedVideoRewardedClosed(object sender, System.EventArgs args)
    {
        if (_gachaSceneController != null)
        {
            _gachaSceneController.RewardClosed();  //GachaSceneを呼び出して、リワードが閉じたことをGachaSceneで報せる
        }
    }

    public void HandleRewardBasedVideoRewardedFailed(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Failed to load video reward : " + args.Message);
        // The failure message is only logged and no retry is scheduled, so a new load needs
        // another RequestRewardBasedVideo call.
        _status = AdManagerStatus.requestFailed;
    }

    protected void HandleRewardBasedVideoLeavingApplication(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLeavingApplication");
    }

}
