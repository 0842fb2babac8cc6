/*
 * Checks that the starter pack appears only after tutorial step 13, counts down and then ends
 * itself, and that a purchase message pays out and ends it. Both the timeout and the purchase
 * leave the DoneStarterPackEarth key saved.
 */
using com.ootii.Messages;
using UnityEngine;
using Xunit;

public class StarterPackTests : SceneTest
{
    StartPackScript pack { get { return Get<StartPackScript>("StarterPack"); } }

    [Fact]
    public void ShownOnlyAfterTutorial13AndEndedByItsCountdown()
    {
        Assert.False(Active("StarterPack/PackBtn"));
        // Before tutorial step 13 closes, asking for the pack opens the shop instead.
        pack.OnShowStarterPackFromUpgrade();
        Assert.False(Active("StarterPack/PackBtn"));
        Assert.True(Active("ShopManager/ShopSpace"));

        Send("OnCloseTutorial", 13);
        pack.OnShowStarterPackFromUpgrade();
        Assert.True(Active("StarterPack/PackBtn"));
        Assert.True(Active("StarterPack/ShopPackBtn"));
        Assert.False(Active("ShopManager/ShopSpace"));
        Tap("StarterPack/PackBtn");
        FrameDriver.Run(4.5f);
        Assert.Equal("$2.99", Text("StarterPack/PackPopup/MoneyText"));
        // The countdown runs from 300 s. After 4.5 s, about 295.5 s remain and show as 00:04:55.
        // The following 296 s run goes past the end.
        Assert.Equal("00:04:55", Text("StarterPack/PackBtn/TimerText"));

        FrameDriver.Run(296);
        Assert.False(Active("StarterPack/PackBtn"));
        Assert.False(Active("StarterPack/PackPopup"));
        Assert.True(ES2.Exists("DoneStarterPackEarth"));
        Assert.True(Active("WeekendDealsHandler/DealBtn"));
    }

    // No purchase can be made here: the store's message is sent by the test alone.
    [Fact]
    public void APurchaseAddsMoneyAndEndsThePack()
    {
        Send("OnCloseTutorial", 13);
        pack.OnShowStarterPackFromUpgrade();
        MessageDispatcher.SendMessage(null, "OnSuccessBuyStarterPack", 0, 0f);
        FrameDriver.Run(0.1f);
        // 1e9 is added on top of 1000, the total that UfoTests also sees when no reward is paid.
        Assert.Equal(1e9 + 1000, Money.totalMoney);
        Assert.False(Active("StarterPack/PackBtn"));
        Assert.True(ES2.Exists("DoneStarterPackEarth"));
    }
}
