/*
 * Follows customers through spawning, the ticket queue and counter, snack counters, the hall's
 * film, and the exit, and checks the choices CinemaMap offers them. The tests sample the scene at
 * fixed steps and compare customer positions with the queue's points, allowing a 0.3 tolerance.
 * Snack counters are deactivated where a test needs customers to go straight from tickets to the
 * hall.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Customers: the spawner, the ticket queue and counter, the hall's film, the exit; and CinemaMap's choices.</summary>
public class CustomerTests : LevelTest
{
    static readonly Vector3 TicketZone = new Vector3(5, 0, 3.5f);
    static Customer[] Customers => Object.FindObjectsOfType<Customer>();

    /// <summary>
    /// The set is refilled before each 0.5 s step, so it holds every customer alive at any sample,
    /// including those destroyed later.
    /// </summary>
    HashSet<Customer> StepCollecting(float seconds)
    {
        var seen = new HashSet<Customer>();
        for (var t = 0f; t < seconds; t += 0.5f) { seen.UnionWith(Customers); Engine.Step(0.5f); }
        return seen;
    }

    [Fact]
    public void SpawnerSpawnsOneEveryDelayUpToTheSlotsAndTheRoundsLastCustomerLeavingStartsTheNext()
    {
        // One customer exists after the base class's first step. Two are seen within 3.5 s, and
        // six over the next 20 s. None appear while every slot is taken.
        Assert.Single(Customers);
        Assert.Equal(2, StepCollecting(3.5f).Count);
        Assert.Equal(6, StepCollecting(20).Count);
        var before = Customers;
        Assert.Empty(StepCollecting(3.5f).Except(before));
        // Sending the whole round to the exit must start the next round within 12 s, and all
        // earlier customers must be destroyed.
        foreach (var customer in before) customer.GetComponentInChildren<OrdersController>().GoToExit();
        var next = StepCollecting(12).Except(before).ToList();
        Assert.NotEmpty(next);
        Assert.All(before, customer => Assert.True(customer == null));
    }

    [Fact]
    public void AwayFromTheCounterTheQueueFillsToCapacityOnItsPointsAndNoMoreJoin()
    {
        Engine.Step(20);
        Assert.Equal(4, Level.TicketQueue.GetClientsAmount());
        Assert.False(Level.Map.IsThereEmptyTickets());
        Assert.Equal(4, Customers.Length);
        // The four queue points lie on x = 5 at z = 7, 8, 9 and 10.
        var points = Enumerable.Range(0, 4).Select(i => new Vector3(5, 0, 7 + i)).ToList();
        Assert.All(Customers, c => Assert.Contains(points, p => Vector3.Distance(p, c.transform.position) < 0.3f));
    }

    [Fact]
    public void ThePlayerAtTheCounterSellsTicketsOneEveryDelayAndTheQueueMovesUp()
    {
        Engine.Step(20);
        Walk(TicketZone);
        var sales = new List<float>();
        // Each frame in which the queue shrinks records the time as one sale.
        for (int frame = 0, count = Level.TicketQueue.GetClientsAmount(); frame < 150; frame++)
        {
            Engine.Step(Engine.FrameTime);
            if (Level.TicketQueue.GetClientsAmount() < count) sales.Add(Time.time);
            count = Level.TicketQueue.GetClientsAmount();
        }
        Assert.True(sales.Count >= 2);
        // Zip pairs each sale with the one before it. Consecutive sales must be at least 0.99 s
        // apart, which allows for frame rounding.
        Assert.All(sales.Skip(1).Zip(sales), p => Assert.True(p.First - p.Second >= 0.99f));
    }

    [Fact]
    public void AWorkerHoldingThePlaceServesLeavingItStopsAndTheQueueMovesUp()
    {
        Engine.Step(20);
        // A worker holding the place sells one ticket within 1.2 s, so 4 becomes 3. Once the
        // worker frees the place, no more are sold, and the three remaining customers move to the
        // first three points.
        Level.Tickets.TakePlace();
        Engine.Step(1.2f);
        Assert.Equal(3, Level.TicketQueue.GetClientsAmount());
        Level.Tickets.FreePlace();
        Engine.Step(3);
        Assert.Equal(3, Level.TicketQueue.GetClientsAmount());
        var points = Enumerable.Range(0, 3).Select(i => new Vector3(5, 0, 7 + i)).ToList();
        Assert.All(points, p => Assert.Contains(Customers, c => Vector3.Distance(p, c.transform.position) < 0.3f));
    }

    [Fact]
    public void TicketHoldersSitTheFilmRunsAndTheyLeaveTrashAndGo()
    {
        Level.ColaCounter.gameObject.SetActive(false); // no snacks on the way to the hall
        Level.PopcornCounter.gameObject.SetActive(false);
        Level.Hall.GetStartStack().Set("_itemsAmount", 3); // each pays 4 for what the film leaves them
        Walk(TicketZone);
        var filmRan = false;
        var seen = new HashSet<Customer>();
        // The film is sampled every 0.5 s because it may already be over when the loop ends.
        for (var t = 0f; t < 60; t += 0.5f)
        {
            Engine.Step(0.5f);
            filmRan |= Level.Hall.IsFilmRunning();
            seen.UnionWith(Customers);
        }
        Assert.True(filmRan);
        // Four trash items and four destroyed customers show the whole hall sat, watched and left.
        // Two customers are still queuing.
        Assert.Equal(4, Level.Hall.GetTrash().Count);
        Assert.Equal(0, Level.Map.GetEmptySeatsAmount());
        Assert.Equal(4, seen.Count(c => c == null));
        Assert.Equal(2, Level.TicketQueue.GetClientsAmount());
    }

    [Fact]
    public void StandingUpLeavesAChairThatTheNextCustomerHasTaken()
    {
        Engine.Step(4);
        var chair = Level.Hall.GetComponentsInChildren<Chair>()[0];
        // Two customers sit on the same chair. When the first stands up, the second owns the
        // chair.
        Customers[0].SitDown(chair);
        Customers[1].SitDown(chair);
        Customers[0].StandUp();
        Assert.Same(Customers[1], chair.owner);
    }

    [Fact]
    public void ACounterNeedingResourcesServesOnlyWithTheItemInThePlayersHands()
    {
        Engine.Step(1);
        var customer = Customers[0];
        var served = false;
        // The customer is moved from the ticket queue straight into the cola queue. For 6 s the
        // player stands there with empty hands, so the customer is not served.
        Level.TicketQueue.RemoveClientFromQueue(customer);
        Level.ColaCounter.queue.AddToQueue(customer);
        customer.OnServe += () => served = true;
        Walk(new Vector3(-8, 0, 0)); // around the cola supplier
        Walk(new Vector3(-8, 0, 3.5f));
        Engine.Step(6);
        Assert.False(served);
        // A Cola item is cloned from a template that may be inactive and handed to the player. The
        // customer is served within 1.2 s, and the item is used up.
        var cola = Object.Instantiate(Object.FindObjectsOfType<IStack>(true).First(s => s.name == "Cola"));
        cola.OnFromSupplytake();
        Level.Hands.TakeItem(cola);
        Engine.Step(1.2f);
        Assert.True(served);
        Assert.False(Level.Hands.HasItem(ItemsType.Cola));
    }

    [Fact]
    public void CustomersWaitAtASnackCounterThatCallsUntilThePlayerServesThemAndGoOn()
    {
        Walk(TicketZone);
        Engine.Step(20);
        Walk(new Vector3(-4, 0, 3.5f)); // the cola pile
        Engine.Step(3);
        Assert.True(Level.ColaCounter.queue.GetClientsAmount() > 0);
        Assert.True(Level.ColaCounter.Sign.gameObject.activeSelf);
        Assert.True(Level.ColaCounter.TipAnimator.GetBool("IsVisible"));
        // Standing at the counter serves the waiting customers. The tip hides, and served
        // customers move on to the popcorn queue.
        Walk(new Vector3(-8, 0, 3.5f));
        Engine.Step(5);
        Assert.False(Level.ColaCounter.TipAnimator.GetBool("IsVisible"));
        Assert.True(Level.PopcornCounter.queue.GetClientsAmount() > 0); // served, on to the next order
    }

    [Fact]
    public void TheMapOffersCountersInTheLevelWithRoomAndHallsOnlyWithAFreeSeatAndNoFilm()
    {
        Engine.Step(20);
        // CanServe is false for a full queue, true for an empty counter, and false once a counter
        // is deactivated.
        Assert.False(Level.Map.CanServe(ServeType.Ticket)); // the queue is full
        Assert.True(Level.Map.CanServe(ServeType.Cola)); // nobody stands there
        Level.PopcornCounter.gameObject.SetActive(false);
        Assert.False(Level.Map.CanServe(ServeType.Popcorn));
        Assert.Same(Level.ColaCounter, Level.Map.GetService(ServeType.Cola));
        Assert.Equal(4, Level.Map.GetSeatsAmount());
        Assert.Same(Level.Hall, Level.Map.GetClosestEmptyCinema(Customers[0]));
        // Taking all four seats leaves no empty seats, so GetClosestEmptyCinema returns null.
        for (var i = 0; i < 4; i++) Level.Hall.TakePlace();
        Assert.Equal(0, Level.Map.GetEmptySeatsAmount());
        Assert.Null(Level.Map.GetClosestEmptyCinema(Customers[0]));
        Assert.False(Level.Map.CanServe(ServeType.Cinema));
    }
}
