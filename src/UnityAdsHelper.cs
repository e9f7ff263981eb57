using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsHelper : MonoBehaviour
{
    public static UnityAdsHelper _instance;
    public string androidGameID = "YOUR_GAME_ID";
    public string myPlacementId = "rewardedVideo";
    public string myBanner = "Banner";
    public string myChaye = "Chaye";

    public int state;
    RenwuDate rd;
    TaskItem ti;
    Shezhi sz;
    void Awake()
    {
        _instance = this;
        
    }
    // Start is called before the first frame update
    void Start()
    {
        Advertisement.Initialize(androidGameID, false);

        StartCoroutine("MoneyAdd");
    }
    public void BannerShow(bool _bo)
    {
        if (_bo)
        {
            StartCoroutine("ShowBannerWhenReady");
        }
        else
        {
            StopCoroutine("ShowBannerWhenReady");
            StopCoroutine("MoneyAdd");
            Hide(true);
        }

    }
    /// <summary>
    /// id picks the reward for the next finished ad: 0 is RenwuDate.Ads, 1 is TaskItem.Choss, 2
    /// adds 0.5 to Shezhi.gsmax. _rd must be of the matching type, or the cast throws.
    /// </summary>
    public void ShowRewardedVideo(int id,System.Object _rd = null)
    {
        state = id;
        switch (state)
        {
            case 0:
                rd = (RenwuDate)_rd;
                break;
            case 1:
                ti = (TaskItem)_rd;
                break;
            case 2:
                sz = (Shezhi)_rd;
                break;
        }      
        if (Advertisement.IsReady(myPlacementId))
        {
            var options = new ShowOptions { resultCallback = OnUnityAdsDidFinish };
            Advertisement.Show(myPlacementId, options);
        }
        else
        {
            Xinxi_ui._instance.TextShow("广告未加载成功，请检查网络并等待一会儿");
        }

    }

    /// <summary>
    /// Only a Finished result gives a reward. It uses the state and target from the most recent
    /// ShowRewardedVideo call; ChayeShow shares this callback with state -1, which rewards nothing.
    /// </summary>
    public void OnUnityAdsDidFinish(ShowResult showResult)
    {
        // Define conditional logic for each ad completion status:
        if (showResult == ShowResult.Finished)
        {
            switch (state)
            {
                case 0:
                    rd.Ads();
                    break;
                case 1:
                    ti.Choss();
                    break;
                case 2:
                    sz.gsmax += 0.5f;
                    sz.GsUp();
                    break;
            }
            Xinxi_ui._instance.TextShow("感谢观看！您的观看就是对作者最大的支持！作者在此谢过！(" +androidGameID +")");
            // Reward the user for watching the ad to completion.
        }
        else if (showResult == ShowResult.Skipped)
        {
            // Do not reward the user for skipping the ad.
        }
        else if (showResult == ShowResult.Failed)
        {
            Debug.LogWarning("The ad did not finish due to an error.");
        }
    }

    /// <summary>
    /// Polls once per second until the banner placement is ready, then shows it at the bottom left.
    /// </summary>
    IEnumerator ShowBannerWhenReady()
    {
        while (!Advertisement.IsReady(myBanner))
        {
            yield return new WaitForSeconds(1);
        }

        Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_LEFT);
        Advertisement.Banner.Show(myBanner);
        StopCoroutine("MoneyAdd");
        StartCoroutine("MoneyAdd");
    }
    public void ChayeShow()
    {
        if (Advertisement.IsReady(myChaye))
        {
            state = -1;
            var options2 = new ShowOptions { resultCallback = OnUnityAdsDidFinish };
            Advertisement.Show(myChaye, options2);
        }
    }

    /// <summary>
    /// Pays 2 coins every 1.4 s while a banner is loaded. It is started in Start and again, one
    /// loop at a time, each time the banner is shown.
    /// </summary>
    IEnumerator MoneyAdd()
    {
        while (Advertisement.Banner.isLoaded)
        {
            yield return new WaitForSeconds(1.4f);
            GameManager._instance.Moneychange(2);
        }


    }
    public static void Hide(bool destroy = false)
    {
        Advertisement.Banner.Hide(destroy);
    }


   public void OnUnityAdsDidError(string message)
    {
    }

 
    public void OnUnityAdsDidStart(string placementId)
    {
        // Optional actions to take when the end-users triggers an ad.
    }

}
