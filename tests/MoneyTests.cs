/*
 * Checks money packs from being thrown onto a money point through collection into the wallet and
 * reuse from a pool. Sell stops the spawner and destroys every customer, so only the packs thrown
 * by the test are present. It then drives the ticket counter's MoneySpawnController directly:
 * Init, then SetNewGoal, then ThrowMoney. The expected balances assume the wallet starts at 50 and
 * each pack adds 5.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MoneyTests : LevelTest
{
    static Transform Find(string name) => Object.FindObjectsOfType<Transform>().First(t => t.name == name);
    static MoneyPack[] Packs(Transform at) => at.GetComponentsInChildren<MoneyPack>();

    // What a ticket sale does on the counter: packs laid out at its money point.
    Transform Sell(int count)
    {
        Level.Spawner.enabled = false; // no real customers paying in between
        foreach (var c in Object.FindObjectsOfType<Customer>()) Object.Destroy(c.gameObject);
        var point = Find("TicketCounterMoneyPoint");
        var money = Level.Tickets.GetComponent<MoneySpawnController>();
        money.Init();
        money.SetNewGoal(point);
        money.ThrowMoney(count);
        Engine.Step(0.1f);
        return point;
    }

    [Fact]
    public void ACounterSalePilesPooledPacksAtItsMoneyPoint()
    {
        var point = Sell(5);
        Assert.Equal(5, Packs(point).Length);
        // All packs must sit within 1.5 units of the point.
        Assert.All(Packs(point), p => Assert.True((p.transform.position - point.position).magnitude < 1.5f));
    }

    [Fact]
    public void WalkingOverThePileBanksItsTotalAndPoolsThePacks()
    {
        var point = Sell(5);
        var packs = Packs(point);
        Walk(point.position);
        Walk(point.position + Vector3.right);
        Engine.Step(1);
        // Five packs give 50 + 5 × 5 = 75. The collected packs are deactivated, the manager's list
        // is emptied, and the next sale reuses one of them.
        Assert.Equal(50 + 5 * 5, Level.Wallet.GetMoneyAmount());
        Assert.Empty(Packs(point));
        Assert.All(packs, p => Assert.False(p.gameObject.activeSelf));
        Assert.Empty(MoneyMovementManager.Current._moneyPacks);
        Assert.Contains(Packs(Sell(1)).Single(), packs);
    }

    [Fact]
    public void ACustomerThrowsAPackToTheChairsMoneyPoint()
    {
        Engine.Step(4);
        var money = Object.FindObjectOfType<Customer>().GetComponent<MoneySpawnController>();
        var point = Object.FindObjectOfType<Chair>().moneyPoint;
        money.Init();
        money.SetNewGoal(point);
        money.ThrowMoney();
        Engine.Step(1);
        Assert.Equal(point.position, Packs(point).Single().transform.position);
    }

    [Fact]
    public void TheSpawnerLaysBillsOnTheGroundTilesAndFliesThemToItsPoint()
    {
        var spawner = Object.FindObjectOfType<MoneySpawner>();
        var point = Find("MoneySpawnPoint");
        spawner.SetSpawnPoint(point);
        spawner.SpawnMoney(3);
        var bills = spawner.GetComponentsInChildren<MoneyPack>();
        // Three bills land at x = -12, -11 and -11, then fly to the spawn point within 1 s.
        Assert.Equal(new[] { -12f, -11f, -11f }, bills.Select(b => b.transform.position.x));
        Engine.Step(1);
        Assert.All(bills, b => Assert.Equal(point.position, b.transform.position));
        Walk(new Vector3(-12, 0, 0));
        Walk(point.position);
        Engine.Step(1);
        Assert.Equal(50 + 3 * 5, Level.Wallet.GetMoneyAmount());
        // ClearLoopData resets the next slot to the first one, at x = -12.
        spawner.ClearLoopData();
        Assert.Equal(-12f, spawner.GetPositionForMoneyRaycast().x);

        // Ground above the height limit under the first slot: the bill goes on to the next row.
        spawner.ClearLoopData();
        spawner.Set("_maxYHeight", 0.5f).Set("_moneyZperiodSpawn", 1f).Set("_leanDelay", 1f);
        // Two ground boxes are placed on layer 8. One has its top above the 0.5 height limit; the
        // other is thin with its top at 0.
        foreach (var (at, size) in new[] { (new Vector3(-12, 0.5f, -10), Vector3.one), (new Vector3(-11, -0.05f, -11), new Vector3(1, 0.1f, 1)) })
            Scene.Make("Ground", at).Box(size, false).gameObject.layer = 8;
        Engine.Step(0.1f);
        // SpawnMoney runs on a task with a 5 s wait, so a search for a slot that never ends fails
        // the test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => spawner.SpawnMoney(1)).Wait(5000));
        // The bill skips the too-high slot and lands on the low ground at (-11, 0, -11).
        Assert.Equal(new Vector3(-11, 0, -11), spawner.GetComponentsInChildren<MoneyPack>().Except(bills).Single().transform.position);
    }

    [Fact]
    public void PacksStackUnderTheMaxHeightThenStartTheNextRow()
    {
        var start = Find("TicketCounterMoneyPoint").position;
        var point = Sell(13);
        var at = Packs(point).Select(p => p.transform.position).ToArray();
        Assert.Equal(start, point.position); // the point stays, and the packs parented to it
        Assert.Equal(start, at[0]);
        // Packs stack 0.4 apart in y. The fourth returns to y = 0, shifted 0.6 along x.
        Assert.Equal(new[] { 0f, 0.4f, 0.8f }, at.Take(3).Select(p => System.MathF.Round(p.y, 1)));
        Assert.Equal(0f, at[3].y);
        Assert.True(System.MathF.Abs(at[3].x - at[0].x - 0.6f) < 0.01f);
        Assert.All(at, p => Assert.InRange(p.x - start.x, -0.01f, 1.81f)); // four packs across twice the x range (1.2)
    }

    [Fact]
    public void APackDeactivatedForATimeComesBack()
    {
        var pack = Packs(Sell(1)).Single();
        // Without a position, the pack returns after 0.5 s. With a position, it reappears there;
        // 0.6 s later it is inactive again.
        pack.DiactivateForATime(0.5f);
        Assert.False(pack.gameObject.activeSelf);
        Engine.Step(0.6f);
        Assert.True(pack.gameObject.activeSelf);
        pack.DiactivateForATime(0.5f, new Vector3(1, 0, 1));
        Engine.Step(0.6f);
        Assert.True(pack.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 0, 1), pack.transform.position);
        Engine.Step(0.6f);
        Assert.False(pack.gameObject.activeSelf);
    }

    [Fact]
    public void NoPacksForAZeroCount()
    {
        // A count of zero lays out no packs.
        Assert.Empty(Packs(Sell(0)));
    }
}
