/*
 * Checks the UFO drop: when it appears, what tapping it gives and how the rocket launch treats the
 * drops. FlyAndTap fixes the reward weights, waits for the fly-in and taps the UFO. Drops then
 * collects the cash children that the tap spawned, so the tests can tap or inspect them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UfoTests : SceneTest
{
    UFODropScript ufo { get { return Get<UFODropScript>("UFO"); } }

    // Sets the weights so that a tap gives the wanted reward, then flies the UFO and taps it.
    void FlyAndTap(float coin, float bigCoin)
    {
        // Setting one weight to 100 and the other two to zero forces the reward type.
        ufo.coinWeight = coin;
        ufo.gensWeight = 0;
        ufo.bigcoinWeight = bigCoin;
        // The UFO must appear between 149 and 151 seconds. This fits the timeShowup of 150 that
        // the fallback test expects after a reset.
        FrameDriver.Run(149);
        Assert.False(ufo.OnStart);
        FrameDriver.Run(2);
        Assert.True(ufo.OnStart);
        Tap("UFO/Ufo");
        FrameDriver.Run(0.5f);
    }

    List<CoinScript> Drops()
    {
        List<CoinScript> drops = new List<CoinScript>();
        // Only direct children of UFO that are tagged DropCash are counted.
        for (int i = 0; i < Scene.Find("UFO").transform.childCount; i++)
        {
            GameObject child = Scene.Find("UFO").transform.GetChild(i).gameObject;
            if (child.tag == "DropCash")
            {
                drops.Add(child.GetComponent<CoinScript>());
            }
        }
        return drops;
    }

    [Fact]
    public void CashDropsCreditMoneyWhenCollected()
    {
        FlyAndTap(100, 0);
        List<CoinScript> drops = Drops();
        Assert.Equal(5, drops.Count);
        foreach (CoinScript coin in drops)
        {
            FrameDriver.Tap(coin.gameObject);
        }
        FrameDriver.Run(1);
        // Five collected drops raise 1000 to 1250, which is 50 each.
        Assert.Equal(1250, Money.totalMoney);
        Assert.Empty(Drops());
    }

    [Fact]
    public void BigCashIsOfferedAndTheWatchedAdGivesIt()
    {
        FlyAndTap(0, 100);
        Assert.True(Active("UFO/OfferPopup"));
        Assert.Equal("2K", Text("UFO/OfferPopup/Amount"));
        Tap("UFO/OfferPopup/WatchBtn");
        Assert.True(Active("UFO/OfferPopupReward"));
        Assert.Equal("2K", Text("UFO/OfferPopupReward/Amount"));
        Tap("UFO/OfferPopupReward/CollectBtn");
        FrameDriver.Run(6);
        // The 2K offer raises 1000 to 3000, compared to six decimal places.
        Assert.Equal(3000, Money.totalMoney, 6);
    }

    [Fact]
    public void AUfoHiddenAndShownAgainGivesItsRewardOnce()
    {
        // Hiding and showing the UFO first checks that re-enabling does not pay the reward twice,
        // so the total stays at 3000.
        Scene.Find("UFO").SetActive(false);
        Scene.Find("UFO").SetActive(true);
        FlyAndTap(0, 100);
        Tap("UFO/OfferPopup/WatchBtn");
        Tap("UFO/OfferPopupReward/CollectBtn");
        FrameDriver.Run(6);
        Assert.Equal(3000, Money.totalMoney, 6);
    }

    [Fact]
    public void WithNoAdsTheOfferFallsBack()
    {
        Get<AdManagerScript>("Managers/AdManager").ifHasAdsAvailable = false;
        FlyAndTap(0, 100);
        Assert.False(Get<Button>("UFO/OfferPopup/WatchBtn").interactable);
        Assert.Equal("No Ads Available", Text("UFO/OfferPopup/WatchBtn/Text"));

        // Forcing the button on checks that a tap without ads closes both popups, resets
        // timeShowup and pays nothing.
        Get<Button>("UFO/OfferPopup/WatchBtn").interactable = true;
        Tap("UFO/OfferPopup/WatchBtn");
        Assert.False(Active("UFO/OfferPopup"));
        Assert.False(Active("UFO/OfferPopupReward"));
        Assert.Equal(150, ufo.timeShowup);
        Assert.Equal(1000, Money.totalMoney);
    }

    [Fact]
    public void LaunchingTheRocketClearsCashButKeepsFuel()
    {
        FlyAndTap(100, 0);
        // Renaming one drop to RocketFuel means it should be the only drop left after the launch.
        Drops()[0].nameIcon = "RocketFuel";
        Send("OnLaunchRocket", 0);
        FrameDriver.Run(0.1f);
        Assert.Equal("RocketFuel", Assert.Single(Drops()).nameIcon);
        Assert.False(ufo.OnStart);
    }
}
