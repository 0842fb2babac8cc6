/*
 * Drives the spinner scene through its buttons and messages, then checks the wheel reward, the
 * saved multiplier and its countdown, chip rewards, ad-gated spins, pause handling and the
 * spin-again prompt. Each test acts on the Spinner object by taps or sent messages and advances
 * time with FrameDriver. It then reads button states, texts, stored ES2 values and the Money
 * totals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SpinWheelTests : SceneTest
{
    SpinHandler spin { get { return Get<SpinHandler>("Spinner"); } }
    const string SpinBtn = "Spinner/SpinPanel/Content/WheelGrp/SpinBtn";

    [Fact]
    public void TheWheelGivesTheRewardOfTheSlotItStopsAt()
    {
        spin.OnShowSpinner();
        Tap(SpinBtn);
        // The button stays locked while the wheel turns, and the 3.5 s run lets the spin finish
        // before the reward is read.
        Assert.False(Get<Button>(SpinBtn).interactable);
        FrameDriver.Run(3.5f);
        float angle = -Scene.Find("Spinner/SpinPanel/Content/WheelGrp/Wheel").transform.localEulerAngles.z;
        int slot = (int)Math.Round((angle - 360 * 5) / 90);
        Assert.Equal(spin.Rewards[slot] == "Multiplier" ? spin.giveRewards[slot] : 0, spin.TotalMultiplier);
        Assert.Equal(spin.Rewards[slot] == "Chips" ? 10 : 0, Money.totalGold);
        Assert.Equal("Watch & Spin", Text(SpinBtn + "/Text"));
        Assert.True(Get<Button>(SpinBtn).interactable);
    }

    [Fact]
    public void AMultiplierIsSavedAndClearedWhenItsTimeRunsOut()
    {
        // Reward index 0 is expected to store a x2 multiplier for 3600 seconds.
        Send("OnSpinnerGiveReward", 0);
        Assert.Equal(2, ES2.Load<double>("SpinMultiplierMain"));
        Assert.Equal(3600, ES2.Load<float>("SpinMultiplierTimeMain"));
        Assert.Equal("x2", Text("Spinner/SpinPanel/Content/DefaultPanel/Time-x/Multiplier"));
        FrameDriver.Run(0.5f);
        // After half a second of the 3600 s timer, 3599.5 s remain, which shows as 00:59:59.
        Assert.Equal("00:59:59", Text("Spinner/FreeSpinBtn/Text"));

        // With 1 s left, the 1.1 s run passes the expiry. The multiplier and its stored value then
        // drop to zero, the weekend deal button shows and canSpin is false.
        spin.timeEventHolder = 1;
        FrameDriver.Run(1.1f);
        Assert.Equal(0, spin.TotalMultiplier);
        Assert.Equal(0, ES2.Load<double>("SpinMultiplierMain"));
        Assert.True(Active("WeekendDealsHandler/DealBtn"));
        Assert.False(Get<SpinnerDG>("Spinner").canSpin);
    }

    [Fact]
    public void ChipsGoToGoldAndShowTheRewardPanel()
    {
        Send("OnSpinnerGiveReward", 1);
        Assert.Equal(10, Money.totalGold);
        Assert.Equal("10 Diamond", Text("Spinner/SpinPanel/Content/RewardPanel/RewardText"));
        Assert.False(Active("Spinner/SpinPanel/Content/WheelGrp"));
        Tap("Spinner/SpinPanel/Content/RewardPanel/okaybtn");
        Assert.True(Active("Spinner/SpinPanel/Content/WheelGrp"));
    }

    [Fact]
    public void ASpinAfterAWatchedAdAddsFourHours()
    {
        // With canSpin false, the spin needs a watched ad, and it should store at least 4 × 3600 =
        // 14400 seconds.
        Get<SpinnerDG>("Spinner").canSpin = false;
        spin.OnShowSpinner();
        Tap(SpinBtn);
        FrameDriver.Run(3.5f);
        Assert.True(ES2.Load<float>("SpinMultiplierTimeMain") >= 4 * 3600);
    }

    [Fact]
    public void WithNoAdsTheSpinButtonIsOff()
    {
        Get<AdManagerScript>("Managers/AdManager").ifHasAdsAvailable = false;
        Get<SpinnerDG>("Spinner").canSpin = false;
        spin.OnShowSpinner();
        Assert.False(Get<Button>(SpinBtn).interactable);
        Assert.Equal("No Ads Available", Text(SpinBtn + "/Text"));
    }

    // The game counts the time spent away from the time saved at pause.
    [Fact]
    public void PauseAndResumeKeepTheTimeAndTimeAwayUsesItUp()
    {
        Send("OnSpinnerGiveReward", 0);
        FrameDriver.Pause(true);
        FrameDriver.Pause(false);
        FrameDriver.Run(1.1f);
        // A pause followed straight away by a resume costs almost nothing, so only about 1 s of
        // the 3600 s is gone.
        Assert.InRange(spin.timeEventHolder, 3590, 3600);
        Assert.Equal(2, spin.TotalMultiplier);

        FrameDriver.Pause(true);
        // The saved pause time is moved two hours back. Being away for 7200 s uses up the
        // remaining hour, so resuming clears both the timer and the multiplier.
        ES2.Save(DateTime.Now.AddHours(-2).ToBinary().ToString(), "sysString_Main");
        FrameDriver.Pause(false);
        FrameDriver.Run(1.1f);
        Assert.Equal(0, spin.TotalMultiplier);
        Assert.Equal(0, spin.timeEventHolder);
    }

    // Once a spin tutorial step is done, a reopened game shows the free-spin button and, when the
    // time is up and the free spin is used, offers to spin again.
    [Fact]
    public void AfterTheTutorialTheTimeRunningOutOffersASpinAgain()
    {
        Send("OnCloseTutorial", 9);
        // Turning the object off and on reruns its enable logic, as a reopened game would.
        Scene.Find("Spinner").SetActive(false);
        Scene.Find("Spinner").SetActive(true);
        FrameDriver.Run(1);
        Assert.True(Active("Spinner/FreeSpinBtn"));
        Assert.Equal("Spin Now!", Text("Spinner/FreeSpinBtn/Text"));

        Send("OnSpinnerGiveReward", 0);
        Tap("Spinner/SpinPanel/Content/ExitBtn");
        Get<SpinnerDG>("Spinner").canSpin = false;
        // With 0.5 s left, the 1 s run reaches expiry and opens the spin-again popup along with
        // the panel.
        spin.timeEventHolder = 0.5f;
        FrameDriver.Run(1);
        Assert.True(Active("Spinner/SpinAgainPopup"));
        Assert.True(Active("Spinner/SpinPanel"));
    }
}
