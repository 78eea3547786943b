/*
 * Exercises the level's ad features: the interstitial timer, rewarded pickups, offer panels, the
 * X2 zone, ad-gated upgrades, behaviour when no ad is ready, and impression forwarding. Each test
 * starts from a freshly built level supplied by LevelTest. The helpers find objects by type or
 * name on every call, so they always reflect the current scene. A test counts ad shows by
 * subscribing to the MaxSdkCallbacks revenue events and unsubscribing before its last assert,
 * because those events are static and would otherwise count shows in later tests. Private state
 * such as the player's speed is read through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class AdsTests : LevelTest
{
    /// <summary>
    /// Pickups are looked up again on each call, so one that has been collected disappears from the
    /// result; callers re-query after every action.
    /// </summary>
    static SingleRewardedCollectable[] Pickups() => Object.FindObjectsOfType<SingleRewardedCollectable>();
    /// <summary>
    /// Single throws if a pickup has no SingleReward in its children, or more than one.
    /// </summary>
    static SingleReward RewardOf(SingleRewardedCollectable c) => c.GetComponentsInChildren<SingleReward>().Single();
    /// <summary>
    /// First throws if no button has that name. The 0.1 s step gives the click's effects one frame
    /// to run before the caller asserts.
    /// </summary>
    static void Tap(string name) { Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke(); Engine.Step(0.1f); }
    /// <summary>
    /// Passing true includes inactive objects, which lets the test at 207 find a position that has
    /// been deactivated.
    /// </summary>
    static Transform Position(int i) => Object.FindObjectsOfType<Transform>(true).First(t => t.name == "RewardedPosition" + i);
    /// <summary>
    /// The private _speed field is read by name through reflection, so renaming that field breaks
    /// this only at runtime.
    /// </summary>
    static float Speed => (float)typeof(PlayerMovement).GetField("_speed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
        .GetValue(PlayerMovement._instance);

    [Fact]
    public void InterstitialEveryIntervalOnUnscaledTimeWhileNoPanelIsOpen()
    {
        var n = 0;
        System.Action<string, MaxSdkBase.AdInfo> count = (_, _) => n++;
        MaxSdkCallbacks.OnInterstitialAdRevenuePaidEvent += count;
        // With timeScale at 0, scaled time stands still; an interstitial can appear only if its
        // timer runs on unscaled time.
        Time.timeScale = 0;
        // The interval is bracketed: no show by 59 s, exactly one by 61 s.
        Engine.Step(59);
        Assert.Equal(0, n);
        Engine.Step(2);
        Assert.Equal(1, n);
        // While an offer panel is open, 70 s pass without a show. Closing the panel then triggers
        // the pending interstitial straight away.
        Level.Ads.OpenTrailerOffer();
        Engine.Step(70);
        Assert.Equal(1, n);
        Tap("X2CloseButton");
        MaxSdkCallbacks.OnInterstitialAdRevenuePaidEvent -= count;
        Assert.Equal(2, n);
    }

    [Fact]
    public void TheScreenStartsWithTheWinPanelHiddenAndTapsOnlyWhatItShows()
    {
        GameObject Panel(string name) => Object.FindObjectsOfType<Transform>(true).First(t => t.name == name).gameObject;
        // Neither panel is shown at start. A tap on the accept button while no offer is open must
        // not press anything.
        Assert.False(Program.Shown(Panel("WinPanel")));
        Assert.False(Program.Shown(Panel("RewardedPanel")));
        Program.Tap("RewardedAcceptButton"); // no offer is open: nothing is pressed
        Walk(Pickups()[0].transform.position);
        Assert.True(Program.Shown(Panel("RewardedPanel")));
        Program.Tap("RewardedCloseButton");
        Assert.False(Program.Shown(Panel("RewardedPanel")));
    }

    [Fact]
    public void CollectedMoneyPickupPaysMultipliedAndFreesItsOwnPosition()
    {
        // First throws unless at least one pickup pays money. The balance is captured before
        // walking, so the assert at 205 measures only the doubled reward.
        var money = Pickups().First(p => RewardOf(p).MoneyAmount > 0);
        var other = Pickups().First(p => p != money);
        var reward = RewardOf(money).MoneyAmount;
        var balance = Level.Wallet.GetMoneyAmount();
        Walk(money.transform.position);
        Assert.Equal(RewardOf(money).Type.ToString(), Object.FindObjectsOfType<TMPro.TMP_Text>().First(t => t.name == "RewardedName").text);
        Tap("RewardedAcceptButton");
        Assert.Equal(balance + 2 * reward, Level.Wallet.GetMoneyAmount());
        Assert.DoesNotContain(money, Pickups());
        // Picks index 0 if RewardedPosition0 sits where the collected pickup stood, otherwise
        // index 1. That position must now be inactive while the other pickup's position stays
        // active. This assumes exactly two positions.
        Assert.False(Position(Position(0).position == money.transform.position ? 0 : 1).gameObject.activeSelf);
        Assert.True(Position(Position(0).position == other.transform.position ? 0 : 1).gameObject.activeSelf);
    }

    [Fact]
    public void SpeedPickupRidesForItsTimeAndStops()
    {
        var speed = Pickups().First(p => RewardOf(p).RewardedSpeed > 0);
        // Any reward type other than Jetpack is assumed to show a Hoverboard model.
        var model = RewardOf(speed).Type == RewardedType.Jetpack ? "Jetpack" : "Hoverboard";
        Walk(speed.transform.position);
        Tap("RewardedAcceptButton");
        var x = Level.Player.transform.position.x;
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == model);
        Engine.Step(5);
        // There is no stick input, yet over 5 s the player's x must fall by 29 to 31 units. The
        // ride moves the player on its own, then ends and removes its model.
        Assert.InRange(x - Level.Player.transform.position.x, 29, 31);
        Assert.False(PlayerMovement._instance.HasRewarded());
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == model);
    }

    [Fact]
    public void PickupsTakeOnlyFreePositions()
    {
        Assert.Equal(2, Pickups().Length);
        Assert.NotEqual(Pickups()[0].transform.position, Pickups()[1].transform.position);
        // Both positions are taken, so asking for another pickup must leave the count at 2.
        Level.Ads.ShowRewardedCollectable(true);
        Engine.Step(0.1f);
        Assert.Equal(2, Pickups().Length);
    }

    [Fact]
    public void ClosingTheOfferLeavesThePickup()
    {
        var pickup = Pickups()[0];
        Walk(pickup.transform.position);
        Tap("RewardedCloseButton");
        Assert.Contains(pickup, Pickups());
    }

    [Fact]
    public void TrashOfferGivesX2MoneyForTheBoostAndOpensAgain()
    {
        // A 100 percent chance makes HasCinemaTableAds true and opens the trash offer. The trailer
        // offer then must not open over it.
        Level.Ads.TrashADPercentChance = 100;
        Assert.True(Level.Ads.HasCinemaTableAds());
        Assert.True(Level.UI.offerPanelIsOpened);
        Level.Ads.OpenTrailerOffer();
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "X2OfferPanel");
        Tap("TrashAcceptButton");
        Assert.True(Level.Wallet.IsMultipling);
        Assert.False(Level.UI.offerPanelIsOpened);
        Assert.DoesNotContain(Object.FindObjectsOfType<Button>(), b => b.name == "TrashAcceptButton");
        // After 10 s the boost has ended and the trash offer is available again. Closing it
        // instead grants nothing.
        Engine.Step(10);
        Assert.False(Level.Wallet.IsMultipling);
        Assert.True(Level.Ads.HasCinemaTableAds());
        Tap("TrashCloseButton");
        Assert.False(Level.UI.offerPanelIsOpened);
        Assert.False(Level.Wallet.IsMultipling);
        Level.Ads.TrashADPercentChance = 0;
        Assert.False(Level.Ads.HasCinemaTableAds());
    }

    [Fact]
    public void TrailerOfferDoublesSpeedForTheBoost()
    {
        var speed = Speed;
        Tap("TrailerOfferButton");
        Assert.True(Level.UI.offerPanelIsOpened);
        Tap("X2AcceptButton");
        // Speed must be exactly doubled while the boost lasts and back to the original value 10 s
        // later.
        Assert.Equal(2 * speed, Speed);
        Assert.False(Level.UI.offerPanelIsOpened);
        Engine.Step(10);
        Assert.Equal(speed, Speed);
    }

    [Fact]
    public void X2ZoneDoublesTheBalanceAndGoesAway()
    {
        var balance = Level.Wallet.GetMoneyAmount();
        Walk(Level.X2.transform.position);
        Assert.Equal(2 * balance, Level.Wallet.GetMoneyAmount());
        Engine.Step(5);
        // The == operator is used here because Assert.Null checks the reference itself.
        Assert.True(Level.X2 == null);
    }

    [Fact]
    public void RewardedUpgradeAppliesThenShowsAnInterstitial()
    {
        var option = Level.Upgrades.UpgradeOptions[1];
        // Empty supplier, hands and worker arrays are passed, so the upgrade applies to the hands
        // and movement given here.
        option.InitializeUpgradeOption(new Supplier[0], new Hands[0], new Worker[0], Level.Hands, Level.Player.movement, Color.white, Color.white, Level.Ads);
        var shown = new List<string>();
        System.Action<string, MaxSdkBase.AdInfo> log = (unit, _) => shown.Add(unit);
        MaxSdkCallbacks.OnRewardedAdRevenuePaidEvent += log;
        MaxSdkCallbacks.OnInterstitialAdRevenuePaidEvent += log;
        option.BuyUpgrade(Level.Wallet, Level.Ads);
        MaxSdkCallbacks.OnRewardedAdRevenuePaidEvent -= log;
        MaxSdkCallbacks.OnInterstitialAdRevenuePaidEvent -= log;
        // Order matters: the rewarded unit is shown first and the interstitial after it.
        Assert.Equal(new[] { "rewarded-unit", "interstitial-unit" }, shown);
        Assert.Equal("LVL 1", option.LVLText.text);
    }

    [Fact]
    public void AdsNotReady_NoPickupAndOffersGiveNothing()
    {
        // AdsReady is static. The finally block restores it so later tests see ads ready again.
        MaxSdk.AdsReady = false;
        try
        {
            // The level is rebuilt so that its startup also runs with ads unavailable.
            var level = Restart();
            Engine.Step(60);
            Assert.Empty(Pickups());
            var balance = level.Wallet.GetMoneyAmount();
            Assert.False(level.Ads.HasCinemaTableAds());
            level.Ads.OpenTrailerOffer();
            Tap("X2AcceptButton");
            // The player is placed directly on the X2 zone rather than walked there.
            level.Player.transform.position = level.X2.transform.position;
            Engine.Step(0.2f);
            Assert.Equal(balance, level.Wallet.GetMoneyAmount());
            Assert.False(level.Wallet.IsMultipling);
        }
        finally { MaxSdk.AdsReady = true; }
    }

    [Fact]
    public void TenjinForwardsImpressionsToTheFirstCallbackOnly()
    {
        var first = new List<string>();
        var later = new List<string>();
        // Each of the three integrations is registered twice. Only the first callback per
        // integration may receive impressions, so one rewarded show yields three entries in first
        // and none in later.
        TenjinAppLovinIntegration.ListenForImpressions(first.Add);
        TenjinIronSourceIntegration.ListenForImpressions(first.Add);
        TenjinHyperBidIntegration.ListenForImpressions(first.Add);
        TenjinAppLovinIntegration.ListenForImpressions(later.Add);
        TenjinIronSourceIntegration.ListenForImpressions(later.Add);
        TenjinHyperBidIntegration.ListenForImpressions(later.Add);
        Level.Ads.ShowRewardedAD(_ => { });
        Assert.Equal(3, first.Count);
        Assert.Contains("rewarded-unit", first[0]);
        Assert.Empty(later);
    }
}
