/*
 * Sends the popup and particle messages and taps the bonus pill and sound button, then checks the
 * scene after set runs of frames: popup text and timing, the generator tint, reuse of pooled
 * particles, sprite toggling and the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupAndParticleTests : SceneTest
{
    [Fact]
    public void AnUnlockShowsTheGeneratorAndHidesAfterASecondAndAHalf()
    {
        Send("SmallUnlockTextUpgrade", "Profit x2");
        Send("OnShowPopupUnlocked", new[] { 1, 25 });
        // For generator 1 at level 25, with the upgrade text sent just before on a green second
        // line.
        Assert.Equal("Gold Mine Level 25\n<color=green>Profit x2", Text("Unlocks/UnlockPopup/Body/TextGrp/Text"));
        FrameDriver.Run(1);
        Assert.True(Active("Unlocks/UnlockPopup"));
        Assert.NotEqual(Color.white, Get<Image>("Generators/Gen1/GeneratorBaseGrp").color);

        // A second unlock starts the 1.5 seconds again.
        Send("OnShowPopupUnlocked", new[] { 2, 50 });
        // Two seconds after the first unlock, so only the restart keeps it shown.
        FrameDriver.Run(1);
        Assert.True(Active("Unlocks/UnlockPopup"));
        // 1.6 seconds after the second unlock.
        FrameDriver.Run(0.6f);
        Assert.False(Active("Unlocks/UnlockPopup"));
        FrameDriver.Run(10);
        Assert.Equal(Color.white, Get<Image>("Generators/Gen1/GeneratorBaseGrp").color);
    }

    [Fact]
    public void TheGoldPopupShowsItsAmountAndCloses()
    {
        Send("OnShowGoldPopupReward", new[] { "", "50", "Gold" });
        Assert.Equal("50", Text("Unlocks/GoldPopup/Amount"));
        Send("OnShowGoldPopupReward", new[] { "", "70", "Cash" });
        // A reward of a kind other than Gold leaves the amount as it was.
        Assert.Equal("50", Text("Unlocks/GoldPopup/Amount"));
        Tap("Unlocks/GoldPopup/CollectBtn");
        Assert.False(Active("Unlocks/GoldPopup"));
    }

    [Fact]
    public void AFinishedParticleIsReusedFromThePool()
    {
        Send("OnParticle", new Vector3(1, 2, 3));
        Send("OnParticle", new Vector3(1, 2, 3));
        Transform pool = GameObject.Find("BonusObjectPool").transform;
        Assert.Equal(2, pool.childCount);
        FrameDriver.Run(1.5f);
        Assert.False(pool.GetChild(0).gameObject.activeSelf);

        Send("OnParticle", new Vector3(5, 6, 7));
        FrameDriver.Run(0.5f);
        Assert.Equal(2, pool.childCount);
        // The third particle reused one of the two finished objects, so exactly one of them is on.
        Assert.True(pool.GetChild(0).gameObject.activeSelf ^ pool.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void TheBonusPillGoesWhenTappedAndTheSoundButtonTogglesItsSprite()
    {
        Tap("BonusPill");
        FrameDriver.Run(0.1f);
        // The tapped pill is gone from the scene only after frames have run.
        Assert.Null(Scene.Find("BonusPill"));

        Tap("SoundBtn");
        Assert.Equal("SoundOff", Get<Image>("SoundBtn").sprite.name);
        Assert.True(Get<ButtonScript>("SoundBtn").ObjStatus);
        Tap("SoundBtn");
        Assert.Equal("SoundOn", Get<Image>("SoundBtn").sprite.name);

        Assert.Equal(60, Application.targetFrameRate);
        Get<FrameRateScript>("FrameRate").numFrameRate = 20;
        FrameDriver.Run(0.1f);
        // Setting numFrameRate alone leaves the rate at 60.
        Assert.Equal(60, Application.targetFrameRate);
    }
}
