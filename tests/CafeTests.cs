using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CafeTests : LevelTest
{
    Customer Spawned() { Engine.Step(0.1f); return Object.FindObjectsOfType<Customer>().Last(); }

    // Other areas may still fail in this level; none of the errors may come from the café's or arcade's parts.
    static void NoErrors() { foreach (var e in Engine.Errors.Where(e => new[] { "Customer", "Single", "Chair" }.Any(e.StackTrace.Contains))) System.IO.File.AppendAllText("/tmp/cafe_err.txt", "ERR " + e + "\n"); Assert.DoesNotContain(Engine.Errors, e => new[] { "Customer", "Single", "Chair" }.Any(e.StackTrace.Contains)); }

    // A carried item, its collider off as when picked up.
    void Give(ItemsType type)
    {
        var item = Object.Instantiate(Object.FindObjectsOfType<IStack>(true).First(i => i.type == type));
        item.GetComponent<Collider>().enabled = false;
        Level.Hands.TakeItem(item);
    }

    Chair[] CafeChairs => Level.Cafe.GetComponentsInChildren<Chair>();

    [Fact]
    public void ACafeCustomerSitsOrdersIsServedEatsAndFreesTheChair()
    {
        Level.Plan[0].Unlock();
        var customer = Spawned();
        Level.TicketQueue.RemoveClientFromQueue(customer); customer.Set("OnServe", null); // sent on from the tickets, as GetNextOrder does
        Level.Map.GetClosestEmptyCafe(customer).PassSingleClient(customer);
        Engine.Step(10);
        var chair = CafeChairs.Single(c => c.owner == customer);
        Assert.Equal(chair.sitPlace.position.x, customer.transform.position.x, 1);
        // The order is one of the café's two foods; the player brings both, the ordered one on top.
        var table = chair.ClientTable;
        foreach (var type in new[] { ItemsType.Burger, ItemsType.Lobster })
        {
            Give(type);
            Walk(table.Trigger.transform.position);
            Walk(Vector3.zero);
        }
        Assert.Equal(1, Level.Hands.ItemsAmount());
        Engine.Step(6);
        Assert.Null(chair.owner);
        Assert.True(Level.Cafe.CanTakePlace());
        NoErrors();
    }

    [Fact]
    public void AWaitingCafeCustomerGetsAngryAndStandsUp()
    {
        Level.Plan[0].Unlock();
        var customer = Spawned();
        Level.Map.GetClosestEmptyCafe(customer).PassSingleClient(customer);
        Engine.Step(10);
        Assert.Contains(CafeChairs, c => c.owner == customer);
        Engine.Step(21);
        Assert.DoesNotContain(CafeChairs, c => c.owner == customer);
        Assert.False(customer.GetComponent<Animator>().GetBool("SitDown"));
        NoErrors();
    }

    [Fact]
    public void TheCafeTakesEightCustomersAtMostAndNoneWhileAWorkerHoldsIt()
    {
        Assert.Null(Level.Map.GetClosestEmptyCafe(Spawned()));
        Level.Plan[0].Unlock();
        var customers = Enumerable.Range(0, 9).Select(_ => Object.Instantiate(Spawned())).ToList();
        foreach (var c in customers.Take(8))
            Level.Map.GetClosestEmptyCafe(c).PassSingleClient(c);
        Assert.Null(Level.Map.GetClosestEmptyCafe(customers[8]));
        Engine.Step(12);
        // Each customer got a chair of its own.
        Assert.Equal(8, CafeChairs.Select(c => c.owner).Where(o => o != null).Distinct().Count());
        customers[0].StandUp();
        Assert.True(Level.Cafe.CanTakePlace());
        Level.Cafe.TakePlace();
        Assert.Null(Level.Map.GetClosestEmptyCafe(customers[8]));
        Level.Cafe.FreePlace();
        Assert.Same(Level.Cafe, Level.Map.GetClosestEmptyCafe(customers[8]));
    }

    [Fact]
    public void ArcadeCustomersPlayPayFreeThePlaceAndTakeTheirTrashToThePile()
    {
        var customer = Spawned();
        Assert.Null(Level.Map.GetClosestEmptyArcade(customer));
        Level.Arcade.arcadeControl.Activity(true); // as SingleBuyArcadeMachine does once bought
        var place = Level.Arcade.GetComponentsInChildren<SinglePlayPlace>()[0];
        Level.Map.GetClosestEmptyArcade(customer).PassSingleClient(customer);
        Engine.Step(14);
        var played = Level.Arcade.GetComponentsInChildren<SinglePlayPlace>().Single(p => p.GetComponent<Animator>().enabled);
        Assert.Equal(played.StandPlace.position.x, customer.transform.position.x, 1);
        Assert.True(customer.GetComponent<Animator>().GetBool("StartPlaying"));
        Assert.True(played._hasClient);
        Engine.Step(8);
        Assert.False(played.GetComponent<Animator>().enabled);
        Assert.True(played.NeedsWorkingPlayer);
        Assert.Equal(1, Level.Arcade.GetComponentInChildren<IStack>().GetAmountOfItems());
        NoErrors();
    }

    [Fact]
    public void APlayPlaceIsTakenFromTheCustomerSentToItUntilItIsFreed()
    {
        Level.Arcade.arcadeControl.Activity(true); // as SingleBuyArcadeMachine does once bought
        var first = Spawned();
        Level.Map.GetClosestEmptyArcade(first).PassSingleClient(first);
        var second = Object.Instantiate(first);
        Level.Map.GetClosestEmptyArcade(second).PassSingleClient(second);
        Assert.False(Level.Arcade.CanTakePlace());
        Assert.Null(Level.Map.GetClosestEmptyArcade(Object.Instantiate(first)));
        Engine.Step(14);
        var places = Level.Arcade.GetComponentsInChildren<SinglePlayPlace>();
        Assert.NotEqual(places[0].StandPlace.position, places[1].StandPlace.position);
        Assert.All(places, p => Assert.True(p._hasClient));
        Level.Arcade.FreeThePlace(places[0]);
        Assert.True(Level.Arcade.CanTakePlace());
    }
}
