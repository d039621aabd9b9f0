/*
 * Drives the wheel scene: spinning with a saved spin, claiming the reward, re-spinning and
 * passing. It also covers earning a spin through a rewarded ad whose result the host sets. Without
 * CanSpin the button reads FREE SPIN and shows an ad instead of spinning.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

public class WheelTests : GameTest
{
    [Fact]
    public void Wheel_SpinsAWonSpinToARewardThatIsClaimedOnce()
    {
        Set("CanSpin", 1);
        Do("load Wheel", "click Wheel Manager Spin");
        Assert.False(Shown("Button Spin") || Shown("Button Pass"));
        Do("wait 4");
        WheelOfFortune wheel = Get<WheelOfFortune>("Wheel");
        Assert.True(Shown("Panel Reward"));
        // The reward sprite is named reward_ plus the won reward's lower-case name, and prize is
        // the only sound.
        Assert.Equal("reward_" + wheel.WonReward.ToString().ToLower(), Get<Image>("Image Reward").sprite.name);
        Assert.Equal(new[] { "prize" }, Host.Sounds);
        Assert.Equal(0, Pref("CanSpin"));
        // The reward is replaced before each claim. The first claim unlocks hat 6, and the second,
        // for 25 gems, must pay nothing.
        wheel.WonReward = Reward.HAT_CAP_BLUE;
        Do("click Wheel Manager ClaimReward");
        wheel.WonReward = Reward.GEM25;
        Do("click Wheel Manager ClaimReward", "wait 1");
        Assert.Equal((1, 0), (Pref("HatUnlocked6"), Pref("Gems")));
        Assert.Equal("Game Scene", Host.SceneName);
    }

    [Fact]
    public void Wheel_ReSpinShowsTheWheelAgainAndPassLocksItAndMovesOn()
    {
        Set("CanSpin", 1);
        Do("load Wheel", "click Wheel Manager Spin", "wait 4", "click Wheel Manager ReSpin");
        Assert.True(Shown("Panel Wheel") && Shown("Button Spin") && !Shown("Panel Reward"));
        Set("CanSpin", 1);
        // After Pass the wheel is locked: a new spin does nothing and the saved spin stays 1.
        Do("click Wheel Manager Pass", "click Wheel Manager Spin", "wait 4");
        Assert.Equal(("Game Scene", 1), (Host.SceneName, Pref("CanSpin")));
    }

    [Fact]
    public void RewardedAd_AFreeSpinWaitsForTheAdThenGrantsASpin()
    {
        Do("load Main Menu", "load Wheel");
        Assert.Equal("FREE SPIN", Text("Label Spin"));
        // The wait label replaces the button until the ad ends, which grants one credit and a
        // spin.
        Do("click Wheel Manager Spin");
        Assert.True(Shown("Label Wait") && !Shown("Button Spin"));
        Assert.Contains("Ad shown: rewardedVideo", Host.Said);
        Do("wait 1");
        Assert.Equal((1, 1, "SPIN"), (Pref("Credits"), Pref("CanSpin"), Text("Label Spin")));
        Assert.True(!Shown("Label Wait") && Shown("Button Spin"));
    }

    [Fact]
    public void RewardedAd_SkippedOrFailedGivesNothing()
    {
        Do("load Main Menu", "load Wheel");

        // Host.AdResult sets how each ad ends, and neither ending may add a credit or a spin.
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Host.AdResult = result;
            Do("click Wheel Manager Spin", "wait 1");
        }

        Assert.Equal((0, 0), (Pref("Credits"), Pref("CanSpin")));
    }

    [Fact]
    public void RewardedAd_InTheRaceGrantsASpinAndGoesToTheWheel()
    {
        Do("load Main Menu", "load Game Scene", "click Unity Ad Manager ShowRewardAd", "wait 2");
        Assert.Equal(("Wheel", 1, 1), (Host.SceneName, Pref("CanSpin"), Pref("Credits")));
    }

    [Fact]
    public void Ordinal_MarksFirstAndGivesTeensTh()
    {
        // Only 1 gets the exclamation mark. 12 and 111 end in TH even though their last digits are
        // 2 and 1.
        Assert.Equal(new[] { "1ST!", "2ND", "12TH", "23RD", "111TH" }, new[] { 1, 2, 12, 23, 111 }.Select(UIManager.Ordinal));
    }
}
