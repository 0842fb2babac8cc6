/*
 * Runs a timed flying-ship bonus on a UI canvas. A 150-second countdown ticks only while the money
 * total is above zero, then the ship crosses between x = -600 and 600. Tapping it during that
 * flight rolls a weighted reward. Small rewards drop coin objects at once. Big ones open an offer
 * popup that hands off to the ad manager, and dispatcher messages for ad completion, cancel or
 * failure then show the reward popup or restart a flight. OnStart, countdownSpawn and
 * canGiveReward together pick the phase Update runs, and rocket launch and return messages pause
 * and restart the cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UFODropScript : MonoBehaviour
{
    /// <summary>
    /// ParentContent receives every spawned drop. Children of OfferPopup are used by index: 0 is
    /// the icon, 1 the caption, 2 the amount, 4 the watch button and 5 the decline button.
    /// OfferPopupReward uses 0, 2 and 4 the same way.
    /// </summary>
    public GameObject ParentContent, UfoObj, OfferPopup, OfferPopupReward, CashPrefab, refCoin, refGold;
    /// <summary>
    /// Speed is in local units per second; timeShowup is the countdown in seconds before the next
    /// flight.
    /// </summary>
    public float Speed, timeShowup;
    public bool canGiveReward;
    public Sprite[] rewardIcons;
    /// <summary>
    /// OnStart is true while the ship is crossing; countdownSpawn is true while timeShowup is
    /// ticking down.
    /// </summary>
    public bool OnStart, countdownSpawn;
    private double RewardToGive;
    private float OrigYpos;
    /// <summary>
    /// Cumulative thresholds against a roll of 1 to 99, checked in the order coin, gens, bigcoin,
    /// gens15.
    /// </summary>
    public float coinWeight, gensWeight, bigcoinWeight, gens15Weight;
    /// <summary>
    /// When false the ship is placed at x = -600 and moves toward +x; when true it starts at +600,
    /// mirrored, and moves toward -x.
    /// </summary>
    private bool fromLeftToRight;
    private Sprite IconToUse;
    RectTransform rt;

    private void OnEnable()
    {
        rt = gameObject.GetComponent<RectTransform>();
        OrigYpos = UfoObj.transform.localPosition.y;
        timeShowup = 150;
        OfferPopup.SetActive(false);
        OfferPopupReward.SetActive(false);
        // Listeners are added on every enable and cleared with RemoveAllListeners in OnDisable, so
        // enabling twice never stacks duplicate handlers.
        UfoObj.GetComponent<Button>().onClick.AddListener(delegate
        {
            OnTapShip();
        });

        UfoObj.GetComponent<Animator>().Play("Idle");
        // The decline button fades the ship out, which returns it to the countdown.
        OfferPopup.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(delegate
        {
            StartCoroutine(OnFlyUfoUp());
            OfferPopup.SetActive(false);
        });
        OfferPopup.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate
        {
            gameObject.GetComponent<AudioSource>().Stop();
            GameObject.Find("Managers/AdManager").GetComponent<AdManagerScript>().OnWatchAd("WatchSpecialUfoOffer");
            OfferPopup.SetActive(false);
        });
        OfferPopupReward.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate
        {
            OnCloseRewardPopup();
        });
        // Each registration here has a matching RemoveListener in OnDisable with the same handler
        // and flag, so both lists must change together.
        MessageDispatcher.AddListener("OnDoneWatchSpecialUfoOffer", OnDoneWatchSpecialUfoOffer, true);
        MessageDispatcher.AddListener("OnLaunchRocket", Onlaunching, true);
        MessageDispatcher.AddListener("OnBackCharacter", OnlaunchingEnd, true);
        MessageDispatcher.AddListener("OnCancelWatchSpecialUfoOffer", OnCancelWatchSpecialUfoOffer, true);
        MessageDispatcher.AddListener("OnAdUpdate", OnAdUpdate, true);
        MessageDispatcher.AddListener("WatchSpecialUfoOffer_Fail", WatchSpecialUfoOffer_Fail, true);
    }
    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnDoneWatchSpecialUfoOffer", OnDoneWatchSpecialUfoOffer, true);
        MessageDispatcher.RemoveListener("OnLaunchRocket", Onlaunching, true);
        MessageDispatcher.RemoveListener("OnBackCharacter", OnlaunchingEnd, true);
        MessageDispatcher.RemoveListener("OnCancelWatchSpecialUfoOffer", OnCancelWatchSpecialUfoOffer, true);
        MessageDispatcher.RemoveListener("OnAdUpdate", OnAdUpdate, true);
        MessageDispatcher.RemoveListener("WatchSpecialUfoOffer_Fail", WatchSpecialUfoOffer_Fail, true);
        UfoObj.GetComponent<Button>().onClick.RemoveAllListeners();
        OfferPopup.transform.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
        OfferPopup.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
        OfferPopupReward.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
    }
    private void WatchSpecialUfoOffer_Fail(IMessage rMessage)
    {
        // The last argument of SendMessage is the delay, so a failed ad is handled at once exactly
        // like a cancelled one.
        MessageDispatcher.SendMessage(this, "OnCancelWatchSpecialUfoOffer", 0, 0);
    }

    private void OnAdUpdate(IMessage rMessage)
    {
        OnCheckForAds();
    }

    private void OnCheckForAds()
    {
        // The watch button is refreshed only when an OnAdUpdate message arrives.
        if (GameObject.Find("Managers/AdManager").GetComponent<AdManagerScript>().ifHasAdsAvailable)
        {
            OfferPopup.transform.GetChild(4).GetComponent<Button>().interactable = true;
            OfferPopup.transform.GetChild(4).GetComponentInChildren<TextMeshProUGUI>().text = "Watch";
        }
        else
        {
            OfferPopup.transform.GetChild(4).GetComponent<Button>().interactable = false;
            OfferPopup.transform.GetChild(4).GetComponentInChildren<TextMeshProUGUI>().text = "No Ads Available";
        }
    }
    private void OnCancelWatchSpecialUfoOffer(IMessage rMessage)
    {
        // Starts a fresh crossing from the reset edge instead of returning to the countdown;
        // canGiveReward keeps its current value.
        OnStart = true;
        countdownSpawn = false;
        timeShowup = 150;
        OfferPopup.SetActive(false);
        OfferPopupReward.SetActive(false);
        OnResetPosition();
    }

    private void OnlaunchingEnd(IMessage rMessage)
    {
        gameObject.GetComponent<AudioSource>().Stop();
        timeShowup = 150;
        canGiveReward = false;
        OnStart = false;
        // After the character returns, a full 150-second countdown starts again.
        countdownSpawn = true;
        OnResetPosition();
    }
    private void Onlaunching(IMessage rMessage)
    {
        gameObject.GetComponent<AudioSource>().Stop();
        // Clearing all three flags freezes Update, so no countdown runs until OnBackCharacter
        // re-arms it.
        OnStart = false;
        canGiveReward = false;
        countdownSpawn = false;
        OnResetPosition();
        OnClearDrop();
    }
    private void OnClearDrop()
    {
        // Destroy takes effect at the end of the frame, so childCount and the indices stay stable
        // while this loop runs.
        for (int i = 0; i < ParentContent.transform.childCount; i++)
        {
            if (ParentContent.transform.GetChild(i).gameObject.tag == "DropCash")
            {
                if (ParentContent.transform.GetChild(i).gameObject.GetComponent<CoinScript>())
                {
                    Debug.Log(ParentContent.transform.GetChild(i).gameObject.GetComponent<CoinScript>().nameIcon);
                    // Only drops whose nameIcon is neither fuel kind are removed, so fuel drops
                    // survive a rocket launch.
                    if (ParentContent.transform.GetChild(i).gameObject.GetComponent<CoinScript>().nameIcon != "RocketFuel_Big" &&
                        ParentContent.transform.GetChild(i).gameObject.GetComponent<CoinScript>().nameIcon != "RocketFuel")
                    {
                        Destroy(ParentContent.transform.GetChild(i).gameObject);
                    }
                }
            }
        }
    }
    private void OnDoneWatchSpecialUfoOffer(IMessage rMessage)
    {
        gameObject.GetComponent<AudioSource>().Play();
        OfferPopup.SetActive(false);
        // UfoOffered and RewardToGive were set by OnGiveReward before the ad started. This popup
        // repeats those values rather than recomputing them.
        if (UfoOffered == "RocketFuel_Big")
        {
            OfferPopupReward.transform.GetChild(0).GetComponent<Image>().sprite = rewardIcons[1];
            OfferPopupReward.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = RewardToGive + " Gold";
        }
        else if (UfoOffered == "Cash_Big")
        {
            OfferPopupReward.transform.GetChild(0).GetComponent<Image>().sprite = rewardIcons[0];
            OfferPopupReward.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().GetStringForValue(RewardToGive);
        }
        OfferPopupReward.SetActive(true);
    }
    void OnCloseRewardPopup()
    {
        OnStart = false;
        countdownSpawn = true;
        OfferPopupReward.SetActive(false);
        // Closing the reward popup runs the same open-box, fly-away and drop sequence as a small
        // reward, but with 15 drops.
        UfoObj.GetComponent<Animator>().Play("OpenBox");
        UfoObj.GetComponent<AudioSource>().Play();
        StartCoroutine(OnFlyUfoUp());
        // The dispatch is delayed by 5 seconds.
        MessageDispatcher.SendMessage(this, "OnGotoCoins", 0, 5f);
        for (int a = 0; a < 15; a++)
        {
            StartCoroutine(OnDropCash());
        }
    }
    public string UfoOffered = "";
    void Start()
    {
        // Runs after OnEnable, so the first flight waits the 150 seconds set there.
        OnResetPosition();
        countdownSpawn = true;
    }

    void OnResetPosition()
    {
        UfoObj.GetComponent<Animator>().Play("Idle");
        // Restores the alpha that OnFlyUfoUp fades to zero.
        UfoObj.GetComponent<CanvasGroup>().alpha = 1;
        if (!fromLeftToRight)
        {
            UfoObj.transform.localPosition = new Vector3(-600, 250, UfoObj.transform.localPosition.z);
            // A zero-duration scale tween flips the ship instantly so it faces its direction of
            // travel.
            UfoObj.transform.DOScaleX(1f, 0f);
        }
        else
        {
            UfoObj.transform.DOScaleX(-1f, 0f);
            UfoObj.transform.localPosition = new Vector3(600, 250, UfoObj.transform.localPosition.z);
        }

    }

    void Update()
    {
        // The balance is looked up every frame. Both the flight and the countdown stall whenever
        // it is zero or less.
        double totalBal = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney;
        if (OnStart == true && totalBal > 0)
        {
            if (!fromLeftToRight)
            {
                if (UfoObj.transform.localPosition.x >= 600)
                {
                    // Reaching the far edge flips the direction flag before the reset, so the next
                    // flight starts from this side.
                    fromLeftToRight = true;
                    canGiveReward = false;
                    gameObject.GetComponent<AudioSource>().Stop();
                    OnResetPosition();
                    OnStart = false;
                    countdownSpawn = true;
                }
                else
                {
                    UfoObj.transform.localPosition = new Vector3(UfoObj.transform.localPosition.x + Time.deltaTime * Speed, UfoObj.transform.localPosition.y, UfoObj.transform.localPosition.z);
                }
            }
            else
            {
                if (UfoObj.transform.localPosition.x <= -600)
                {
                    fromLeftToRight = false;
                    canGiveReward = false;
                    gameObject.GetComponent<AudioSource>().Stop();
                    OnResetPosition();
                    OnStart = false;
                    countdownSpawn = true;
                }
                else
                {
                    UfoObj.transform.localPosition = new Vector3(UfoObj.transform.localPosition.x - Time.deltaTime * Speed, UfoObj.transform.localPosition.y, UfoObj.transform.localPosition.z);
                }
            }
        }
        else
        {
            if (countdownSpawn == true && totalBal > 0)
            {
                // For example, with timeShowup at 150 and 60 frames per second, about 9000 frames
                // pass before the spawn branch runs.
                timeShowup -= Time.deltaTime;
                if (timeShowup < 0)
                {
                    UfoOffered = "";
                    // Only this spawn branch makes the ship tappable. A tap, an edge exit or a
                    // launch clears it again.
                    canGiveReward = true;
                    gameObject.GetComponent<AudioSource>().Play();
                    OnResetPosition();
                    timeShowup = 150;
                    OnStart = true;
                    countdownSpawn = false;
                }
            }
        }
    }
    void OnTapShip()
    {
        Debug.Log("Tap Flying Bird");
        if (canGiveReward == true)
        {
            if (!fromLeftToRight)
            {
                // Flipping here makes the next reset place the ship on the opposite edge.
                fromLeftToRight = true;
            }
            else
            {
                fromLeftToRight = false;
            }
            OnStart = false;
            canGiveReward = false;
            countdownSpawn = false;
            // The int overload excludes the upper bound, giving 1 to 99. For example, with weights
            // 40, 30, 20 and 10, a roll of 55 passes 40 but is at most 70, so it selects
            // RocketFuel.
            int IconSelect = Random.Range(1, 100);
            UfoOffered = "";
            if (IconSelect <= coinWeight)
            {
                IconToUse = rewardIcons[0];
                UfoOffered = "Cash";
                StartCoroutine(OnFlyUfoUp());
                // Five drops each get a quarter of the balance divided by five, so together they
                // pay 25 percent.
                for (int a = 0; a < 5; a++)
                {
                    StartCoroutine(OnDropCash());
                }
                UfoObj.GetComponent<Animator>().Play("OpenBox");
                UfoObj.GetComponent<AudioSource>().Play();
            }
            else if (IconSelect <= coinWeight + gensWeight)
            {
                IconToUse = rewardIcons[1];
                UfoOffered = "RocketFuel";
                StartCoroutine(OnFlyUfoUp());
                for (int a = 0; a < 3; a++)
                {
                    StartCoroutine(OnDropCash());
                }
                UfoObj.GetComponent<Animator>().Play("OpenBox");
                UfoObj.GetComponent<AudioSource>().Play();
            }
            else if (IconSelect <= coinWeight + gensWeight + bigcoinWeight)
            {
                IconToUse = rewardIcons[0];
                UfoOffered = "Cash_Big";
                // Big rewards skip the drops and open the ad offer after a short wait.
                StartCoroutine(OnGiveReward());
            }
            else if (IconSelect <= coinWeight + gensWeight + bigcoinWeight + gens15Weight)
            {
                IconToUse = rewardIcons[1];
                UfoOffered = "RocketFuel_Big";
                StartCoroutine(OnGiveReward());
            }
        }
    }
    IEnumerator OnDropCash()
    {
        // Coroutines started in the same frame all wait the same 0.3 seconds, so a batch of drops
        // appears together.
        yield return new WaitForSeconds(0.3f);

        GameObject drop = Instantiate(CashPrefab, UfoObj.transform.localPosition, Quaternion.identity);
        drop.transform.SetParent(ParentContent.transform, false);
        Vector3 origin = UfoObj.transform.localPosition;
        Vector3 pos = RandomCircle(origin, 50.0f);
        Quaternion targetRotation = Quaternion.FromToRotation(Vector3.forward, (origin - pos));
        // x follows the ship, while y comes from a random point on a radius-50 circle around it,
        // shifted down 60. That puts drops between 110 and 10 units below the ship.
        drop.transform.localPosition = new Vector3(UfoObj.transform.localPosition.x, pos.y - 60, pos.z);
        drop.GetComponent<Image>().sprite = IconToUse;
        // The drop carries the reward kind, which OnClearDrop checks later.
        drop.GetComponent<CoinScript>().nameIcon = UfoOffered;
        if (UfoOffered == "Cash")
        {
            // The balance is read when the drop spawns. For example, a balance of 1000 gives 50
            // per drop and 250 over five drops.
            double cashD = (GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney * 0.25) / 5f;
            drop.GetComponent<CoinScript>().CashAmout = cashD;
            drop.GetComponent<CoinScript>().GotoObj = refCoin.transform;
        }
        else if (UfoOffered == "RocketFuel")
        {
            drop.GetComponent<CoinScript>().CashAmout = 1;
            drop.GetComponent<CoinScript>().GotoObj = refGold.transform;
        }
        else if (UfoOffered == "Cash_Big")
        {
            // Fifteen drops of twice the balance divided by 15 add up to twice the balance. For
            // example, 1000 gives about 133.33 each and 2000 in total, matching the offered amount
            // if the balance has not changed since the offer.
            double cashD = (GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney * 2) / 15f;
            drop.GetComponent<CoinScript>().CashAmout = cashD;
            drop.GetComponent<CoinScript>().GotoObj = refCoin.transform;
        }
        else if (UfoOffered == "RocketFuel_Big")
        {
            // Fifteen drops of 1 match the 15 Gold shown in the offer.
            drop.GetComponent<CoinScript>().CashAmout = 1;
            drop.GetComponent<CoinScript>().GotoObj = refGold.transform;
        }
    }
    IEnumerator OnFlyUfoUp()
    {
        yield return new WaitForSeconds(0.8f);
        // The ship waits 0.8 seconds, then fades for 1 second. Only when the fade completes does
        // the countdown resume and the ship reset.
        UfoObj.GetComponent<CanvasGroup>().DOFade(0, 1f).OnComplete(delegate ()
        {
            gameObject.GetComponent<AudioSource>().Stop();
            countdownSpawn = true;
            OnResetPosition();
        });
    }
    private Vector3 RandomCircle(Vector3 center, float radius)
    {
        float ang = Random.value * 360;
        Vector3 pos;
        // Sine drives x and cosine drives y, so an angle of 0 gives the point directly above the
        // center.
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z;
        return pos;
    }
    IEnumerator OnGiveReward()
    {
        yield return new WaitForSeconds(0.3f);
        if (UfoOffered == "Cash_Big")
        {
            OfferPopup.transform.GetChild(0).GetComponent<Image>().sprite = rewardIcons[0];
            // The offered cash is twice the balance at this moment, and OnDoneWatchSpecialUfoOffer
            // displays it again.
            RewardToGive = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney * 2;
            OfferPopup.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "Watch a short video and Gain Free Cash";
            OfferPopup.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().GetStringForValue(RewardToGive);
        }
        else if (UfoOffered == "RocketFuel_Big")
        {
            OfferPopup.transform.GetChild(0).GetComponent<Image>().sprite = rewardIcons[1];
            RewardToGive = 15;
            OfferPopup.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "Watch a short video and Gain Free Gold";
            OfferPopup.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = RewardToGive + " Gold";
        }
        OfferPopup.SetActive(true);
    }
}
