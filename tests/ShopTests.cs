/*
 * Plays the upgrade shop from a starting 1000 in money: after three seconds of frames the cards
 * show text, icon, price and affordability colour, and a tap on a card or on quick buy spends
 * money, hides the bought card, saves the bought flags under UpgradeList_Earth and raises
 * generator multipliers. Other tests cover the quick-buy button, a reset message, reshowing the
 * shop and the ticker.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest
{
    /// <summary>
    /// Fetched anew on each use, through the scene path.
    /// </summary>
    UpGradeScript shop { get { return Get<UpGradeScript>("Upgrades"); } }

    [Fact]
    public void SetupFillsTheCardsAndTheCheckMarksTheAffordableOnes()
    {
        FrameDriver.Run(3);
        Assert.Equal("Cat Farm Profits x2", Text("Upgrades/Card0/ItemBgGrp/Discript_Text"));
        Assert.Equal("Zombie Idols x2", Text("Upgrades/Card2/ItemBgGrp/Discript_Text"));
        Assert.Equal("UpgradeIcon10", Get<Image>("Upgrades/Card3/ItemBgGrp/Icon").sprite.name);
        Assert.Equal("$5K", Text("Upgrades/Card4/ItemBgGrp/Amount_Text"));
        // Card3 costs 800, within 1000, and Card4 costs 5000, beyond it.
        Assert.Equal(shop.availToBuy, Get<Image>("Upgrades/Card3/ItemBtn").color);
        Assert.Equal(shop.notAvailToBuy, Get<Image>("Upgrades/Card4/ItemBtn").color);
        Assert.True(Active("Managers/TutorialManager/Tutorial12"));
    }

    [Fact]
    public void BuyingACardTakesItsCostSavesItAndRaisesItsGenerator()
    {
        FrameDriver.Run(3);
        Tap("Upgrades/Card1/ItemBtn");
        Assert.False(Active("Upgrades/Card1"));
        // 1000 less Card1's 300.
        Assert.Equal(700, Money.totalMoney);
        // One flag per card, in card order; only Card1 is bought.
        Assert.Equal(new[] { false, true, false, false, false }, ES2.LoadList<bool>("UpgradeList_Earth"));
        // Card1 puts 3 on the second generator alone.
        Assert.Equal(new float[] { 0, 3, 0 }, shop.GenMultipliers.Take(3));
        Assert.True(ES2.LoadArray<bool>("TotalTutorial")[13]);

        Tap("Upgrades/Card2/ItemBtn");
        // Card2 adds 2 to each of the first three, on top of Card1's 3.
        Assert.Equal(new float[] { 2, 5, 2 }, shop.GenMultipliers.Take(3));
        Tap("Upgrades/Card3/ItemBtn");
        // Money is now 1000 − 300 − 500 = 200, short of Card3's 800, so nothing changes.
        Assert.Equal(new float[] { 2, 5, 2 }, shop.GenMultipliers.Take(3));
    }

    [Fact]
    public void ACardIsNotBoughtWhenMoneyIsShort()
    {
        FrameDriver.Run(3);
        Tap("Upgrades/Card4/ItemBtn");
        Assert.True(Active("Upgrades/Card4"));
        // 5000 is above the 1000 held, so nothing is taken or saved.
        Assert.Equal(1000, Money.totalMoney);
        Assert.DoesNotContain(true, ES2.LoadList<bool>("UpgradeList_Earth"));
    }

    // 1000 pays for 100, 300 and 500 in card order; 800 would not fit after them.
    [Fact]
    public void QuickBuyBuysTheCardsThatFitInCardOrderAndResetClearsThem()
    {
        FrameDriver.Run(3);
        Tap("QuickBuy/QuickBuyBtn/BuyBtn");
        FrameDriver.Run(0.1f);
        Assert.Equal(100, Money.totalMoney);
        Assert.Equal(new[] { true, true, true, false, false }, ES2.LoadList<bool>("UpgradeList_Earth"));
        Assert.False(Active("Upgrades/Card0"));
        Assert.True(Active("Upgrades/Card3"));

        Send("OnResetAllData", 0);
        Assert.DoesNotContain(true, ES2.LoadList<bool>("UpgradeList_Earth"));
        // Every multiplier, not just the first three, is back to 0.
        Assert.All(shop.GenMultipliers, m => Assert.Equal(0, m));
        Assert.True(Active("Upgrades/Card0"));
    }

    // 1000 pays for 100 and 500; the 5000 card between them is skipped, and the check goes on.
    [Fact]
    public void QuickBuySkipsACardThatDoesNotFitAndChecksAgain()
    {
        shop.upgradeCost[1] = 5000;
        FrameDriver.Run(3);
        Tap("QuickBuy/QuickBuyBtn/BuyBtn");
        FrameDriver.Run(0.1f);
        Assert.Equal(400, Money.totalMoney);
        Assert.Equal(new[] { true, false, true, false, false }, ES2.LoadList<bool>("UpgradeList_Earth"));
        FrameDriver.Run(1);
        // 400 is left and the cards still unbought cost 5000, 800 and 5000, so quick buy turns
        // off.
        Assert.False(Get<Button>("QuickBuy/QuickBuyBtn/BuyBtn").interactable);
    }

    // Hidden and shown again, the shop sets up again without counting a buy twice.
    [Fact]
    public void ShowingTheShopAgainKeepsItsBonusesAndBuysOnceATap()
    {
        FrameDriver.Run(3);
        Tap("Upgrades/Card1/ItemBtn");
        Scene.Find("Upgrades").SetActive(false);
        Scene.Find("Upgrades").SetActive(true);
        FrameDriver.Run(3);
        // Still 3, not 6: setting up again did not add Card1's bonus a second time.
        Assert.Equal(new float[] { 0, 3, 0 }, shop.GenMultipliers.Take(3));
        Tap("Upgrades/Card0/ItemBtn");
        // 700 less Card0's 100.
        Assert.Equal(600, Money.totalMoney);
    }

    [Fact]
    public void QuickBuyButtonFollowsWhatTheCheckFinds()
    {
        Button buy = Get<Button>("QuickBuy/QuickBuyBtn/BuyBtn");
        FrameDriver.Run(3);
        Assert.True(buy.interactable);
        // The label shows what quick buy would spend: 100 + 300 + 500 = 900.
        Assert.Equal("900", Text("QuickBuy/QuickBuyBtn/Label/Amount"));
        Assert.Equal(shop.availToBuy, buy.GetComponent<Image>().color);

        Money.totalMoney = 50;
        FrameDriver.Run(1);
        Assert.False(buy.interactable);
        // 50 is below every card's price, so the sum is 0 and the button is off.
        Assert.Equal("0", Text("QuickBuy/QuickBuyBtn/Label/Amount"));
        Assert.Equal(shop.notAvailToBuy, buy.GetComponent<Image>().color);
    }

    [Fact]
    public void TickerListsEarningsAndRefreshesWhenTheyChange()
    {
        FrameDriver.Run(1.5f);
        // Amounts are written with K and M and at most two decimal places, and each entry ends
        // with a PriceUp sprite tag.
        Assert.Equal("Cat Farm $10 <sprite name=PriceUp> Gold Mine $1.5K <sprite name=PriceUp> Toy Factory $2M <sprite name=PriceUp> ", Text("Ticker/Text2"));
        float x = Scene.Find("Ticker/Text1").transform.localPosition.x;
        FrameDriver.Run(0.1f);
        Assert.NotEqual(x, Scene.Find("Ticker/Text1").transform.localPosition.x);

        Get<GeneratorScript>("Generators/Gen0").earningsPerCycle = 1234567;
        FrameDriver.Run(2);
        // 1234567 is shown as $1.23M once the ticker refreshes.
        Assert.StartsWith("Cat Farm $1.23M ", Text("Ticker/Text1"));
    }
}
