/*
 * Drives the splash, splash ad and main menu scenes with typed commands, then checks the scene
 * reached, label texts, sounds, what the host said and the saved preferences. The price and unlock
 * helpers are also called directly. Each test seeds PlayerPrefs before loading a scene to pick a
 * branch. Later steps in a test see what earlier steps saved, so several tests load or click twice
 * to reach a second branch. Panels count as shown only when GameObject.Find returns them.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void Splash_GoesToTheMenuOnFirstLaunchAndToTheAdLater()
    {
        // The first launch is expected to go to the menu after six seconds and to leave behind
        // what makes the second launch show the ad instead.
        Do("load Splash", "wait 6");
        Assert.Equal("Main Menu", Host.SceneName);
        Do("load Splash", "wait 6");
        Assert.Equal("Splash Ad", Host.SceneName);
    }

    [Fact]
    public void Splash_SkipsTheAdWithNoAdsOrSkip()
    {
        // SeenAd preset to 1 passes the first-launch check, so NoAds alone sends this run to the
        // menu.
        Set("SeenAd", 1);
        Set("NoAds", 1);
        Do("load Splash", "wait 6");
        Assert.Equal("Main Menu", Host.SceneName);
        Set("NoAds", 0);
        Do("load Splash");
        // With NoAds back at 0, the splash script is given skip as true after the scene loads and
        // before the wait, so skipping alone must keep the ad away.
        Get<SplashScreenScript>("Splash").With("skip", true);
        Do("wait 6");
        Assert.Equal("Main Menu", Host.SceneName);
    }

    [Fact]
    public void SplashAd_PlaysTheVideoCountsDownAndMovesOn()
    {
        Do("load Splash Ad", "wait 2");
        Assert.Equal("splash video", Get<RawImage>("Video").texture.name);
        Assert.Contains("splash video", Host.Sounds);
        // Two seconds in, 0.6 of the countdown is expected to remain, compared to three decimals.
        // The further 3.1 seconds, 5.1 in all, must pass its end.
        Assert.Equal(0.6f, Get<Image>("Countdown").fillAmount, 3);
        Do("wait 3.1");
        Assert.Equal("Main Menu", Host.SceneName);
    }

    [Fact]
    public void SplashAd_OpenAdOpensTheStorePageAndMovesOn()
    {
        // Clicking OpenAd is expected both to log the store page being opened and to leave for the
        // menu at once, with no wait.
        Do("load Splash Ad", "click Splash Ad OpenAd");
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.dragons", Host.Said);
        Assert.Equal("Main Menu", Host.SceneName);
    }

    [Fact]
    public void MainMenu_ShowsOnePanelTheGemsTheBannerAndAppliesMute()
    {
        Set("Gems", 42);
        Set("MuteAudio", 1);
        Do("load Main Menu", "wait 1", "click Main Menu Manager ShowPanelOptions");
        // Gems are shown as four digits, so 42 reads 0042.
        Assert.Equal("0042", Text("Label Gems"));
        Assert.Contains("Banner shown: banner", Host.Said);
        Assert.True(AudioListener.pause);
        Assert.True(Shown("Panel Options") && !Shown("Panel Main"));
        // Escape on the options panel brings back the main panel, and with NoAds unset the No Ads
        // button stays.
        Do("key Escape");
        Assert.True(Shown("Panel Main") && !Shown("Panel Options"));
        Assert.True(Shown("Button No Ads"));
    }

    [Fact]
    public void MainMenu_WithNoAdsHidesTheButtonAndTheBanner()
    {
        Set("NoAds", 1);
        Do("load Main Menu", "wait 1");
        Assert.False(Shown("Button No Ads"));
        Assert.DoesNotContain("Banner shown: banner", Host.Said);
    }

    [Fact]
    public void BeginGame_ShowsHelpFirstThenFadesToTheRace()
    {
        Do("load Main Menu", "click Main Menu Manager BeginGame");
        Assert.True(Shown("Panel Help"));
        // The second BeginGame starts a fade: still the menu at 0.9 seconds, the race by 1.1.
        Do("click Main Menu Manager BeginGame", "wait 0.9");
        Assert.Equal("Main Menu", Host.SceneName);
        Do("wait 0.2");
        Assert.Equal("Game Scene", Host.SceneName);
    }

    [Fact]
    public void Colours_BuyWithGemsThenChooseAndRefuseWhenShort()
    {
        Set("Gems", 7);
        Do("load Main Menu", "click Main Menu Manager ShowPanelTeamColours");
        Assert.Equal("5", Text("Team Colour 2 Cost"));
        // Colour 2 costs 5, so 7 gems become 2 and the colour unlocks, while colour 3 keeps its
        // lock.
        Do("click Unlock Manager SelectTeamColourClicked 2");
        Assert.Equal("0002", Text("Label Gems"));
        Assert.False(Shown("Team Colour 2 Cost") || Shown("Team Colour 2 Lock"));
        Assert.True(Shown("Team Colour 3 Lock"));
        // A click on an unlocked colour chooses it, saves it and returns to the customise panel,
        // with no sound of its own.
        Do("click Unlock Manager SelectTeamColourClicked 2");
        Assert.Equal(2, Pref("Team Colour"));
        Assert.True(Shown("Panel Customise"));
        // Wool colour 1 costs 15, more than the 2 gems left. So the only sounds are unlock then
        // error, and neither gems nor wool colour change.
        Do("click Main Menu Manager ShowPanelWoolColour", "click Unlock Manager SelectWoolColourClicked 1");
        Assert.Equal(new[] { "unlock", "error" }, Host.Sounds);
        Assert.Equal((2, 0), (Pref("Gems"), Pref("Wool Colour")));
    }

    [Fact]
    public void Hats_BrowseBuyChooseAndDropAnUnboughtPreview()
    {
        Set("Gems", 30);
        // HatUnlocked11 makes the hat reached by stepping back from hat 0 an owned one, so
        // PreviousHat still shows CHOOSE.
        Set("HatUnlocked11", 1);
        Do("load Main Menu", "click Main Menu Manager ShowPanelCustomise");
        Assert.Equal("CHOOSE", Text("Label Choose Hat"));
        Assert.False(Shown("Image Hat Lock"));
        Do("click Unlock Manager PreviousHat");
        Assert.Equal("CHOOSE", Text("Label Choose Hat"));
        // Two steps forward reach hat 1, which costs 25 and is not owned.
        Do("click Unlock Manager NextHat", "click Unlock Manager NextHat");
        Assert.Equal(("UNLOCK", "25"), (Text("Label Choose Hat"), Text("Label Hat Cost")));
        Assert.True(Shown("Image Hat Lock"));
        // Buying with 30 gems leaves 5, unlocks and chooses hat 1 and returns to the main panel.
        Do("click Unlock Manager SelectHat");
        Assert.Equal((5, 1, 1), (Pref("Gems"), Pref("Hat"), Pref("HatUnlocked1")));
        Assert.True(Shown("Panel Main"));
        // Stepping to an unbought hat and leaving with Escape must drop that preview: reopening
        // shows the chosen hat with CHOOSE.
        Do("click Main Menu Manager ShowPanelCustomise", "click Unlock Manager NextHat", "key Escape", "click Main Menu Manager ShowPanelCustomise");
        Assert.Equal("CHOOSE", Text("Label Choose Hat"));
    }

    [Fact]
    public void Avatars_BrowseBuyChooseBeginAndGoToTheWheelWhenShort()
    {
        Set("Gems", 25);
        // Stepping back from avatar 0 wraps to avatar 13, whose clone is the spawn point's first
        // child and which costs 50.
        Do("load Main Menu", "click Unlock Manager PreviousAvatar");
        Assert.Equal("Avatar13(Clone)", Find("Avatar Spawn Point").transform.GetChild(0).name);
        Assert.Equal(("UNLOCK", "50"), (Text("Label Start"), Text("Label Avatar Cost")));
        // Two steps forward reach avatar 1, costing exactly the 25 gems held.
        Do("click Unlock Manager NextAvatar", "click Unlock Manager NextAvatar");
        Assert.Equal("25", Text("Label Avatar Cost"));
        // The purchase spends all 25 gems, unlocks and chooses avatar 1, and the button turns to
        // START.
        Do("click Unlock Manager SelectAvatar");
        Assert.Equal((0, 1, 1), (Pref("Gems"), Pref("AvatarUnlocked1"), Pref("Avatar")));
        Assert.Equal("START", Text("Label Start"));
        // Selecting an owned avatar begins the game, which first shows help as BeginGame does.
        Do("click Unlock Manager SelectAvatar");
        Assert.True(Shown("Panel Help"));
        // Avatar 2 with no gems left is refused with the error sound, and a second later the wheel
        // scene is open.
        Do("click Unlock Manager NextAvatar", "click Unlock Manager SelectAvatar", "wait 1");
        Assert.Equal("error", Host.Sounds.Last());
        Assert.Equal("Wheel", Host.SceneName);
    }

    [Fact]
    public void Options_ToggleAudioAndControlsAndCycleTheQuality()
    {
        Do("load Main Menu", "click Main Menu Manager ShowPanelOptions");
        Assert.Equal(new[] { "ON", "TOUCH", "HIGH" }, new[] { Text("Label Audio"), Text("Label Controls"), Text("Label Quality") });
        Do("click Options Manager ToggleAudio", "click Options Manager ToggleControls");
        Assert.Equal(("OFF", 1, true), (Text("Label Audio"), Pref("MuteAudio"), AudioListener.pause));
        Assert.Equal(("FOLLOW", 1), (Text("Label Controls"), Pref("ControlMethod")));
        // Two steps from level 3 reach 5, Ultra, which is saved as QualityLevel.
        Do("click Options Manager ToggleQuality", "click Options Manager ToggleQuality");
        Assert.Equal(("ULTRA", 5), (Text("Label Quality"), Pref("QualityLevel")));
        // One more step wraps from 5, the last of the six names, to 0.
        Do("click Options Manager ToggleQuality");
        Assert.Equal(("VERY LOW", 0), (Text("Label Quality"), Pref("QualityLevel")));
    }

    [Fact]
    public void NoAds_ARefusedPurchaseLeavesAdsOnAndAPaidOrRestoredOneSetsNoAds()
    {
        // The store declines by default, so the first purchase only logs the failure and NoAds
        // stays 0.
        Do("load Main Menu", "wait 1", "click Main Menu Manager RemoveAds");
        Assert.Contains("Purchase of dragon_noads failed: PaymentDeclined", Host.Said);
        Assert.Equal(0, Pref("NoAds"));
        Host.StorePays = true;
        Do("click Main Menu Manager RemoveAds");
        Assert.Equal(1, Pref("NoAds"));
        Assert.Contains("Banner hidden", Host.Said);
        // NoAds is cleared before each later path, so the restore and the race's UI Manager
        // purchase each prove on their own that they set it.
        Set("NoAds", 0);
        Do("click Main Menu Manager RestorePurchase");
        Assert.Equal(1, Pref("NoAds"));
        Set("NoAds", 0);
        Do("load Game Scene", "click UI Manager RemoveAds");
        Assert.Equal(1, Pref("NoAds"));
    }

    [Fact]
    public void Prices_IndexZeroIsFreeAndTheBalanceStopsAtZero()
    {
        // These are the costs of the first paid item of each kind. Avatars 6 and 7 show that
        // avatar prices differ by index.
        Assert.Equal(new[] { 5, 15, 15, 25, 25, 50 }, new[]
        {
            UnlockManager.GetTeamColourCost(1), UnlockManager.GetWoolColourCost(1), UnlockManager.GetHeadColourCost(1),
            UnlockManager.GetHatCost(1), UnlockManager.GetAvatarCost(6), UnlockManager.GetAvatarCost(7)
        });
        Assert.True(UnlockManager.IsTeamColourUnlocked(0) && UnlockManager.IsWoolColourUnlocked(0) && UnlockManager.IsHeadColourUnlocked(0)
            && UnlockManager.IsHatUnlocked(0) && UnlockManager.IsAvatarUnlocked(0));
        Assert.False(UnlockManager.IsTeamColourUnlocked(1));
        Set("Gems", 3);
        // Colour 1 costs 5 with only 3 gems held. The unlock still happens, and gems stop at 0
        // rather than reaching -2.
        UnlockManager.UnlockTeamColour(1);
        Assert.Equal((0, true), (Pref("Gems"), UnlockManager.IsTeamColourUnlocked(1)));
    }
}
