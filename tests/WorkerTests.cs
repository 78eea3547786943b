/*
 * These tests cover the hired worker and the upgrade panel. The worker is bought by button or by
 * zone, and the tests check that it sells tickets, fetches cola and popcorn for waiting customers,
 * takes the hall's trash to the bin, shares counters with the player, and stays hired after a
 * restart. The panel tests check labels and costs for the walking, supplies and rewarded-ad
 * upgrades, and that their effects are applied and saved. Private speed and respawn fields are
 * read by reflection, so the tests can compare values before and after an upgrade. Loops step time
 * in small increments until a condition holds, up to a bound, and assert afterwards.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class WorkerTests : LevelTest
{
    /// <summary>
    /// Unlike the other `Tap` helpers, this one takes only active buttons and does not step time
    /// after the click.
    /// </summary>
    static void Tap(string name) => UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke();
    static string Label(string name) => UnityEngine.Object.FindObjectsOfType<TMP_Text>(true).First(t => t.name == name).text;
    static float Speed(Level level) => (float)typeof(PlayerMovement).GetField("_speed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(level.Player.movement);
    /// <summary>
    /// The worker's straight-line distance to a component, used to tell when it has reached or left
    /// a place.
    /// </summary>
    float Near(Component to) => Vector3.Distance(Level.Worker.transform.position, to.transform.position);

    [Fact]
    public void ABoughtWorkerAloneSellsTicketsServesSnacksCleansTheHallAndStaysBought()
    {
        Assert.False(Level.Worker.gameObject.activeSelf);
        Tap("WorkerBuyButton");
        Engine.Step(1);
        // Hiring takes 30 of the 50. The loop then runs up to 300 one-second steps, until a sixth
        // customer appears, while recording whether the worker ever moved more than 5 from the
        // ticket desk.
        Assert.Equal(20, Level.Wallet.GetMoneyAmount());
        // The next round comes once the first has had tickets, cola, popcorn and the film, and the hall is clean for the last two.
        var away = false;
        for (var t = 0; t < 300 && !UnityEngine.Object.FindObjectsOfType<Customer>().Any(c => c.name == "Customer6"); t++)
        {
            Engine.Step(1);
            away |= Near(Level.Tickets) > 5;
        }
        Assert.True(away);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Customer>(), c => c.name == "Customer6");
        var level = Restart();
        Engine.Step(1);
        Assert.True(level.Worker.gameObject.activeSelf);
    }

    [Fact]
    public void TheWorkerFetchesColaForItsWaitingCustomersAndHoldsTheCounterNotThePile()
    {
        Walk(Level.Tickets.WorkerPlace.position);
        Tap("WorkerBuyButton");
        // With the player holding the ticket desk, the worker goes to the cola pile. The test
        // waits until the pile reports a worker, and at that point the counter has a client and
        // the queue is full.
        for (var t = 0f; t < 20 && !Level.Cola.HasWorker; t += 0.1f) Engine.Step(0.1f);
        Assert.True(Level.ColaCounter.HasClient());
        Assert.False(Level.Cola._queue.HasAvailablePlace());
        // Steps of 0.02 s let the check catch the worker within 0.4 of the counter. At that point
        // the counter, not the pile, holds the worker.
        for (var t = 0f; t < 10 && Near(Level.ColaCounter) > 0.4f; t += 0.02f) Engine.Step(0.02f);
        Assert.True(Near(Level.ColaCounter) < 0.4f);
        Assert.True(Level.ColaCounter.HasWorker);
        Assert.False(Level.Cola.HasWorker);
    }

    [Fact]
    public void AWorkerLeavingACounterLeavesThePlayersHoldOnIt()
    {
        Walk(Level.Tickets.WorkerPlace.position);
        // The player already stands at the desk. After the worker reserves and frees it, the desk
        // must still report a worker, from the player.
        Level.Tickets.ReservePlace(Level.Worker);
        Level.Tickets.FreePlace();
        Assert.True(Level.Tickets.HasWorker);
    }

    [Fact]
    public void TheBuyWorkerZoneHiresTheWorkerForGood()
    {
        Level.Wallet.AddMoney(100);
        // Standing in the hire zone for 12 s takes 60 of the 150 and leaves 90.
        Walk(new Vector3(-3, 0, -8));
        Engine.Step(12);
        Assert.True(Level.Worker.gameObject.activeSelf);
        Assert.Equal(90, Level.Wallet.GetMoneyAmount());
        var level = Restart();
        Engine.Step(1);
        Assert.True(level.Worker.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(ItemsType.Cola)]
    [InlineData(ItemsType.Popcorn)]
    public void WithThePlayerAtTicketsTheWorkerFetchesSuppliesAndHandsThemOver(ItemsType type)
    {
        // For the popcorn case, the cola queue's place is reserved with a `null` client so that
        // the worker goes to the popcorn instead.
        if (type == ItemsType.Popcorn) Level.Cola._queue.Reserve(null, 1);
        Walk(Level.Tickets.WorkerPlace.position);
        Tap("WorkerBuyButton");
        var hands = Level.Worker.GetComponent<Hands>();
        int most = 0, handed = 0;
        for (var t = 0f; t < 40 && handed <= 0; t += 0.1f)
        {
            Engine.Step(0.1f);
            // `handed` is how far the held count has fallen below its earlier maximum. It becomes
            // positive once the worker gives supplies away.
            handed = most - hands.ItemsAmount(type);
            most = System.Math.Max(most, hands.ItemsAmount(type));
        }
        Assert.True(handed > 0);
    }

    [Fact]
    public void TheWorkerTakesAHallsTrashToTheBin()
    {
        // The desk is marked as staffed and both snack queues are reserved. The only work left for
        // the worker is the three pieces of trash.
        Level.Tickets.HasWorker = true;
        Level.Cola._queue.Reserve(null, 1);
        Level.Popcorn._queue.Reserve(null, 1);
        for (var i = 0; i < 3; i++) { Level.Hall.TakePlace(); Level.Hall.FreePlace(); }
        Tap("WorkerBuyButton");
        var hands = Level.Worker.GetComponent<Hands>();
        for (var t = 0f; t < 20 && hands.ItemsAmount(ItemsType.Trash) < 3; t += 0.1f) Engine.Step(0.1f);
        Assert.False(Level.Hall.HasTrash());
        Assert.True(Level.Hall.CanTakePlace());
        // After the hands are empty, a further 0.5 s lets the worker settle at the bin. The bin's
        // count is then 0, and no trash of this hall is left.
        for (var t = 0f; t < 20 && hands.ItemsAmount() > 0; t += 0.1f) Engine.Step(0.1f);
        Engine.Step(0.5f);
        Assert.True(Near(Level.Bin) < 0.4f);
        Assert.Equal(0, Level.Bin._count);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<IStack>(), s => s.type == ItemsType.Trash && s.HomeCinema == Level.Hall);
    }

    [Fact]
    public void WithoutMoneyTheWorkerIsNotBought()
    {
        // The wallet is left with 10, below the 30 the worker costs, so the tap neither hires nor
        // pays.
        Level.Wallet.AddMoney(-40);
        Tap("WorkerBuyButton");
        Engine.Step(1);
        Assert.False(Level.Worker.gameObject.activeSelf);
        Assert.Equal(10, Level.Wallet.GetMoneyAmount());
    }

    [Fact]
    public void TheZoneOpensThePanelAndLeavingClosesIt()
    {
        var panel = Level.Upgrades.UpgradePanelAnimator;
        // 25 remains: enough for the walking upgrade, which shows `OPEN`, but not for the worker,
        // which shows `LIMITED`.
        Level.Wallet.AddMoney(-25);
        Walk(Level.Upgrades.transform.position);
        Assert.Equal("Open", panel.currentState);
        Assert.Equal(5, panel.GetFloat("Speed"));
        Assert.Equal("OPEN", Label("WalkingBuyButtonText"));
        Assert.Equal("LIMITED", Label("WorkerBuyButtonText"));
        // Leaving the zone plays the panel animation backwards, with a speed of -6.
        Walk(new Vector3(0, 0, -1));
        Assert.Equal(-6, panel.GetFloat("Speed"));
    }

    [Fact]
    public void BuyingALevelPaysAppliesShowsAndSavesIt()
    {
        // The speeds are recorded first, so the upgrade can be checked as +2 on both the player's
        // `_speed` and the worker agent's speed.
        var player = Speed(Level);
        var worker = Level.Worker.GetComponent<NavMeshAgent>().speed;
        Tap("WalkingBuyButton");
        Assert.Equal(30, Level.Wallet.GetMoneyAmount());
        Assert.Equal("LVL 1", Label("WalkingLVL"));
        Assert.Equal("LIMITED", Label("WalkingBuyButtonText"));
        Assert.Equal(player + 2, Speed(Level));
        Assert.Equal(worker + 2, Level.Worker.GetComponent<NavMeshAgent>().speed);
        var level = Restart();
        Assert.Equal("LVL 1", Label("WalkingLVL"));
        Assert.Equal(player + 2, Speed(level));
        Assert.Equal(30, level.Wallet.GetMoneyAmount());
    }

    [Fact]
    public void LevelsCostTheirPriceUpToTheMaxAndAllComeBack()
    {
        Level.Wallet.AddMoney(500);
        // The levels cost 20, 40 and 80. The fourth tap is at the maximum level and pays nothing,
        // leaving 550 - 140 = 410.
        for (var i = 0; i < 4; i++) Tap("SuppliesBuyButton");
        Assert.Equal(550 - 20 - 40 - 80, Level.Wallet.GetMoneyAmount());
        Assert.Equal("LVL 3", Label("SuppliesLVL"));
        Assert.Equal("MAX LEVEL", Label("SuppliesBuyButtonText"));
        Assert.Equal("MAX", Label("SuppliesRewardedButtonText"));
        var respawn = typeof(Supplier).GetField("_respawnTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // Three levels give a respawn time of 1 / 1.5³, about 0.296, and the restart restores it.
        Assert.Equal(1 / (1.5f * 1.5f * 1.5f), (float)respawn.GetValue(Level.Cola), 3);
        var level = Restart();
        Assert.Equal("LVL 3", Label("SuppliesLVL"));
        Assert.Equal(1 / (1.5f * 1.5f * 1.5f), (float)respawn.GetValue(level.Cola), 3);
    }

    [Fact]
    public void ARewardedLevelNeedsAnAd()
    {
        MaxSdk.AdsReady = false;
        // With no ad ready the tap must not raise the level. `finally` makes ads ready again even
        // if the tap throws, so the rest of the test is not affected.
        try { Tap("SellingRewardedButton"); }
        finally { MaxSdk.AdsReady = true; }
        Assert.Equal("LVL 0", Label("SellingLVL"));
        Tap("SellingRewardedButton");
        Assert.Equal("LVL 1", Label("SellingLVL"));
        Assert.Equal(30, Level.Wallet.GetMoneyAmount());
    }
}
