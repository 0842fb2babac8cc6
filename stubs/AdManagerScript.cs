// Stand-in for the ad service, on "Managers/AdManager". No ad is shown: with ifHasAdsAvailable
// set, a watched ad ends at once as done ("OnDone" + placement); without, it fails
// (placement + "_Fail"). It says once, at start, that the ads have loaded ("OnAdUpdate").
using UnityEngine;
using com.ootii.Messages;

public class AdManagerScript : MonoBehaviour
{
    public bool ifHasAdsAvailable = true;

    void Start()
    {
        MessageDispatcher.SendMessage(this, "OnAdUpdate", 0, 0f);
    }

    public void OnWatchAd(string placement)
    {
        if (ifHasAdsAvailable)
        {
            MessageDispatcher.SendMessage(this, "OnDone" + placement, 0, 0f);
        }
        else
        {
            MessageDispatcher.SendMessage(this, placement + "_Fail", 0, 0f);
        }
    }
}
