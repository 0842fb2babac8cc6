using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;
using DG.Tweening;

/// <summary>
/// Turns the spin wheel. The first spin is free (canSpin); after it, and when the multiplier time
/// is done, a spin goes through a watched ad, which also adds time ("OnWatchAndSpinAddTime").
/// The wheel stops on a random slot and "OnSpinnerGiveReward" gives that slot's reward.
/// </summary>
public class SpinnerDG : MonoBehaviour
{
    public bool canSpin = true;
    public GameObject wheel;
    public Button spinBtn;
    public float spinTime = 3f;
    public int turns = 5;

    private bool watchedAd = false;

    void OnEnable()
    {
        MessageDispatcher.AddListener("OnDoneWatchAndSpin", OnDoneWatchAndSpin, true);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnDoneWatchAndSpin", OnDoneWatchAndSpin, true);
    }

    public void OnSpin()
    {
        if (canSpin)
        {
            canSpin = false;
            OnTurnWheel();
        }
        else
        {
            GameObject.Find("Managers/AdManager").GetComponent<AdManagerScript>().OnWatchAd("WatchAndSpin");
        }
    }

    private void OnDoneWatchAndSpin(IMessage rMessage)
    {
        watchedAd = true;
        OnTurnWheel();
    }

    private void OnTurnWheel()
    {
        spinBtn.interactable = false;
        int slots = wheel.transform.childCount;
        int slot = Random.Range(0, slots);
        wheel.transform.localEulerAngles = new Vector3(0, 0, 0);
        wheel.transform.DOLocalRotate(new Vector3(0, 0, -(360f * turns + slot * 360f / slots)), spinTime).SetEase(Ease.Linear).OnComplete(() => OnStopWheel(slot));
    }

    private void OnStopWheel(int slot)
    {
        MessageDispatcher.SendMessage(this, "OnSpinnerGiveReward", slot, 0f);
        if (watchedAd)
        {
            watchedAd = false;
            MessageDispatcher.SendMessage(this, "OnWatchAndSpinAddTime", 0, 0f);
        }
        OnCheckForAds();
    }

    public void OnCheckForAds()
    {
        if (GameObject.Find("Managers/AdManager").GetComponent<AdManagerScript>().ifHasAdsAvailable)
        {
            spinBtn.interactable = true;
            spinBtn.GetComponentInChildren<TextMeshProUGUI>().text = "Watch & Spin";
        }
        else
        {
            spinBtn.interactable = false;
            spinBtn.GetComponentInChildren<TextMeshProUGUI>().text = "No Ads Available";
        }
    }

    public void OnDoneTime()
    {
        canSpin = false;
        OnCheckForAds();
    }
}
