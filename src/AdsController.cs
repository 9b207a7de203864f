using Fyber;

/// <summary>
/// Rewarded videos through the Fyber SDK: requests them ahead, and reports a watched (or failed)
/// video to the card that asked for it.
/// </summary>
public class AdsController : Singleton<AdsController> {

    public void RequestVideo() {
        RewardedVideo.Request();
    }

    public bool IsVideoAvailable() {
        return RewardedVideo.IsAvailable;
    }

    public void ShowVideo(UiSub uiSub) {
        RewardedVideo.Show(uiSub.OnBuyFinished);
    }
}
