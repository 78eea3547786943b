/*
 * Drives café and arcade customers through their whole visit: taking a place, ordering or playing,
 * being served, paying, and leaving. It also checks the places' capacity and worker locks through
 * CinemaMap. Helpers step the engine until a condition holds. Each flow test ends by scanning
 * Engine.Errors stack traces for failures raised in the customer, single-place or chair code.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CafeTests : LevelTest
{
    /// <summary>
    /// Advances one 0.1 s step so the spawner can act, then takes the last customer found.
    /// </summary>
    Customer Spawned() { Engine.Step(0.1f); return Object.FindObjectsOfType<Customer>().Last(); }

    static Vector3 At(string name) => Object.FindObjectsOfType<Transform>().First(t => t.name == name).position;

    // None of the errors may come from the café's or arcade's parts.
    static void NoErrors() => Assert.DoesNotContain(Engine.Errors, e => new[] { "Customer", "Single", "Chair" }.Any(e.StackTrace.Contains));

    /// <summary>
    /// Polls found in 0.1 s steps until it returns non-null or seconds run out; the default of 60
    /// allows up to 600 steps. IsAssignableFrom fails on null, so a timeout fails the test rather
    /// than returning null.
    /// </summary>
    static T Until<T>(Func<T> found, float seconds = 60) where T : class
    {
        for (var t = 0f; t < seconds && found() == null; t += 0.1f) Engine.Step(0.1f);
        return Assert.IsAssignableFrom<T>(found());
    }

    // The player sells tickets; with no snack counters in the level, the customers go from the film to their next orders.
    void SellTickets()
    {
        Level.ColaCounter.gameObject.SetActive(false);
        Level.PopcornCounter.gameObject.SetActive(false);
        Walk(At("TicketCounterZone"));
    }

    Chair[] CafeChairs => Level.Cafe.GetComponentsInChildren<Chair>();

    /// <summary>
    /// A chair counts as taken only once its owner has stopped moving, meaning the customer is
    /// seated rather than still walking there.
    /// </summary>
    Chair TakenChair() => Until(() => CafeChairs.FirstOrDefault(c => c.owner != null && !c.owner.isMoving));

    [Fact]
    public void ACafeCustomerSitsOrdersIsServedFromTheHandsPaysAndLeaves()
    {
        // Unlocking the first plan step opens the café. Before that, GetClosestEmptyCafe returns
        // null (see 443).
        Level.Plan[0].Unlock();
        SellTickets();
        var chair = TakenChair();
        var customer = chair.owner;
        Engine.Step(1.5f);
        // Precision 1 compares the x values rounded to one decimal place.
        Assert.Equal(chair.sitPlace.position.x, customer.transform.position.x, 1);
        // At the table the order shows over the player; the player fetches it at the café's supplier of that food.
        Walk(chair.ClientTable.Trigger.transform.position);
        Engine.Step(0.3f);
        // The order is read from the sprite name shown over the player. The test expects it to be
        // Burger or Lobster and uses the name to find that food's supplier zone.
        var order = Level.Player.GetComponentInChildren<SpriteRenderer>().sprite.name;
        Assert.Contains(order, new[] { "Burger", "Lobster" });
        Walk(At(order + "SupplierZone"));
        Walk(At(order + "Supplier"));
        var carried = Level.Hands.GetLastItem();
        // A carried item has its collider disabled. Delivering it removes one item from the hands
        // and parents it to the table's OrderPlace.
        Assert.False(carried.GetComponent<Collider>().enabled);
        var inHands = Level.Hands.ItemsAmount();
        Walk(chair.ClientTable.Trigger.transform.position);
        Assert.Equal(inHands - 1, Level.Hands.ItemsAmount());
        Assert.Same(chair.ClientTable.OrderPlace, carried.transform.parent);
        Engine.Step(6);
        Assert.Null(chair.owner);
        var balance = Level.Wallet.GetMoneyAmount();
        Walk(chair.moneyPoint.position);
        Engine.Step(1);
        Assert.True(Level.Wallet.GetMoneyAmount() > balance);
        Engine.Step(10);
        Assert.True(customer == null);
        NoErrors();
    }

    [Fact]
    public void AMoneyPackInATablesZoneTripsNothingAndThePlayerStillPicksItUp()
    {
        Level.Plan[0].Unlock();
        Engine.Step(1);
        var zone = Level.CafeTable.Trigger.transform.position;
        // The template is found including inactive objects and cloned into the table's zone. The
        // private _isPlayer flag must stay false, so the pack does not count as the player
        // arriving.
        var pack = Object.Instantiate(Object.FindObjectsOfType<MoneyPack>(true).First(p => p.name == "MoneyPack"), zone, Quaternion.identity);
        Engine.Step(0.5f);
        Assert.False((bool)typeof(SingleClientTable).GetField("_isPlayer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Level.CafeTable));
        var balance = Level.Wallet.GetMoneyAmount();
        Walk(zone);
        Engine.Step(1);
        Assert.True(Level.Wallet.GetMoneyAmount() > balance);
    }

    [Fact]
    public void AWaitingCafeCustomerGetsAngryAndStandsUp()
    {
        Level.Plan[0].Unlock();
        SellTickets();
        var chair = TakenChair();
        var customer = chair.owner;
        // Walking the player away leaves the order unserved. After 21 s the customer must have
        // left the chair and stopped its sitting animation.
        Walk(Vector3.zero);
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
        // Instantiate clones the spawned customer, so all nine are distinct objects. The ninth is
        // refused because the first eight fill the café.
        var customers = Enumerable.Range(0, 9).Select(_ => Object.Instantiate(Spawned())).ToList();
        foreach (var c in customers.Take(8))
            Level.Map.GetClosestEmptyCafe(c).PassSingleClient(c);
        Assert.Null(Level.Map.GetClosestEmptyCafe(customers[8]));
        Engine.Step(12);
        // Each customer got a chair of its own.
        Assert.Equal(8, CafeChairs.Select(c => c.owner).Where(o => o != null).Distinct().Count());
        // Freeing one chair makes room again. A worker taking that place hides the café from
        // customers until FreePlace is called.
        customers[0].StandUp();
        Assert.True(Level.Cafe.CanTakePlace());
        Level.Cafe.TakePlace();
        Assert.Null(Level.Map.GetClosestEmptyCafe(customers[8]));
        Level.Cafe.FreePlace();
        Assert.Same(Level.Cafe, Level.Map.GetClosestEmptyCafe(customers[8]));
    }

    [Fact]
    public void ArcadeCustomersPlayPayFreeThePlaceTakeTheirTrashToThePileAndGoOn()
    {
        Assert.False(Level.Map.isThereEmptyArcade());
        Walk(At("BuyArcade")); // the machine opens as its zone is entered
        SellTickets();
        // Until returns the first play place that has a client, after the arcade opens and ticket
        // holders reach it.
        var played = Until(() => Level.Arcade.GetComponentsInChildren<SinglePlayPlace>().FirstOrDefault(p => p._hasClient));
        var customer = Object.FindObjectsOfType<Customer>().OrderBy(c => Vector3.Distance(c.transform.position, played.StandPlace.position)).First();
        Assert.Equal(played.StandPlace.position.x, customer.transform.position.x, 1);
        Assert.True(played.GetComponent<Animator>().enabled);
        Assert.True(customer.GetComponent<Animator>().GetBool("StartPlaying"));
        // It pays 1 to 3 packs at its place.
        Walk(played.StandPlace.position - Vector3.forward * 2);
        var balance = Level.Wallet.GetMoneyAmount();
        Walk(played.StandPlace.position);
        Engine.Step(1);
        Assert.InRange(Level.Wallet.GetMoneyAmount() - balance, 5, 15);
        // The lambda returns null while the place is occupied, so Until waits for the client to
        // finish. Afterwards the place needs a working player.
        Until(() => played._hasClient ? null : played);
        Assert.False(played.GetComponent<Animator>().enabled);
        Assert.True(played.NeedsWorkingPlayer);
        // The customer is returned only as a non-null marker once the arcade's trash stack holds
        // an item.
        Until(() => Level.Arcade.GetComponentInChildren<IStack>().GetAmountOfItems() > 0 ? customer : null);
        // With no café to go on to, it leaves.
        Until(() => customer == null ? played : null);
        NoErrors();
    }

    [Fact]
    public void APlayPlaceIsTakenFromTheCustomerSentToItUntilItIsFreed()
    {
        Level.Arcade.arcadeControl.Activity(true); // as SingleBuyArcadeMachine does once bought
        var first = Spawned();
        // Assigning a customer claims the place at once, before the customer arrives, so after two
        // assignments a third customer gets null.
        Level.Map.GetClosestEmptyArcade(first).PassSingleClient(first);
        var second = Object.Instantiate(first);
        Level.Map.GetClosestEmptyArcade(second).PassSingleClient(second);
        Assert.False(Level.Arcade.CanTakePlace());
        Assert.Null(Level.Map.GetClosestEmptyArcade(Object.Instantiate(first)));
        Engine.Step(14);
        var places = Level.Arcade.GetComponentsInChildren<SinglePlayPlace>();
        Assert.NotEqual(places[0].StandPlace.position, places[1].StandPlace.position);
        Assert.All(places, p => Assert.True(p._hasClient));
        // Freeing one place makes the arcade available again.
        Level.Arcade.FreeThePlace(places[0]);
        Assert.True(Level.Arcade.CanTakePlace());
    }

    [Fact]
    public void TheArcadeMachinesUnlockOpensTheArcadeAndMovesNoPlanStepOn()
    {
        // Unlocking the machine opens the arcade while the first plan step stays active.
        Object.FindObjectOfType<SingleBuyArcadeMachine>().Unlock();
        Engine.Step(1);
        Assert.True(Level.Map.isThereEmptyArcade());
        Assert.True(Level.Plan[0].gameObject.activeInHierarchy);
        NoErrors();
    }
}
