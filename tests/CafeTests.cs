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
        Level.Plan[1].Unlock();
        var customer = Spawned();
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
}
