/*
 * These tests cover how items move between supply piles, hands, the hall and the trash bin:
 * filling the hands to their limit, piles respawning under their timer, upgrades adding room,
 * blocked suppliers, row stacking past the maximum, and trash being picked up and thrown away.
 * Time is advanced with `Engine.Step`. Movement goes through `Walk`, to the fixed zone positions
 * held in the static fields. Counts are read through the pile and hands events, which are hooked
 * before stepping.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SupplyTests : LevelTest
{
    /// <summary>
    /// Fixed world positions of the cola zone, the popcorn zone and the bin, as the tests expect
    /// them in this level.
    /// </summary>
    static readonly Vector3 ColaZone = new Vector3(-4, 0, 3.5f), PopcornZone = new Vector3(-4, 0, -4.5f), BinAt = new Vector3(6, 0, 12);

    static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>(true).First(c => c.name == name);

    IStack NewItem(string prefab, Vector3 at)
    {
        // Copies the named scene item at the given position. Calling `OnFromSupplytake` treats it
        // as already taken from a supply, so it cannot be picked up until it is turned to trash.
        var item = Object.Instantiate(Find<IStack>(prefab), at, Quaternion.identity);
        item.OnFromSupplytake();
        return item;
    }

    List<IStack> LeaveTrash(int count)
    {
        // Taking and freeing a hall place once is expected to leave one piece of trash. The
        // returned list is the hall's trash after all the rounds.
        for (var i = 0; i < count; i++) { Level.Hall.TakePlace(); Level.Hall.FreePlace(); }
        return Level.Hall.GetTrash().ToList();
    }

    [Fact]
    public void TheColaSupplierFillsTheHandsToTheirLimitAndTheCounterShowsIt()
    {
        Walk(ColaZone);
        Engine.Step(1.5f);
        // Standing in the cola zone for 1.5 s fills the hands to 5. The counter text, the max
        // panel and the last item's parent confirm the items went to the hands, and the pile still
        // has supplies.
        Assert.Equal(5, Level.Hands.ItemsAmount(ItemsType.Cola));
        Assert.Equal("5", Find<TMP_Text>("ColaCounterText").text);
        Assert.True(Level.Player.transform.Cast<Transform>().First(t => t.name == "MaxPanel").gameObject.activeSelf);
        Assert.Equal(Level.Hands.transform, Level.Hands.GetLastItem().transform.parent);
        Assert.True(Level.Cola.HasSupply());
    }

    [Fact]
    public void ThePileComesBackOneEveryRespawnTimeWhileItsTimerShows()
    {
        var counts = new List<int>();
        Level.Cola.onSuppliesCountChange += counts.Add;
        Walk(ColaZone);
        Engine.Step(1.5f);
        var timer = Find<ProgressTimer>("ColaSupplierTimer");
        // The last reported count after the hands are full is the baseline. One second later one
        // more supply has respawned, with the timer visible and its progress in 0 to 1.
        var before = counts[^1];
        Engine.Step(1);
        Assert.Equal(before + 1, counts[^1]);
        Assert.True(timer.gameObject.activeSelf);
        Assert.InRange(timer.GetProgressPercent(), 0, 1);
        // Eight further seconds refill the pile to 6, and the timer hides once the pile is full.
        Engine.Step(8);
        Assert.Equal(6, counts[^1]);
        Assert.False(timer.gameObject.activeSelf);
    }

    [Fact]
    public void APlacedPileIsFoundAndStartsWithItsCountAndRespawnTimeCanChange()
    {
        Assert.True(Level.Popcorn.GetLastSupplyPosition(out var top));
        Assert.Equal("PopcornSupplierItem1", top.name);
        Assert.True(Level.Popcorn.HasItem(Find<IStack>("Popcorn")));
        Assert.False(Level.Popcorn.HasItem(Find<IStack>("Cola")));
        var counts = new List<int>();
        Level.Popcorn.onSuppliesCountChange += counts.Add;
        // Lowering the respawn time to 0.25 is expected to leave the pile at its count of 6 after
        // two seconds.
        Level.Popcorn.ChangeRespawnTime(0.25f);
        Engine.Step(2);
        Level.Popcorn.UpdateSuppliesCount();
        Assert.Equal(6, counts[^1]);
    }

    [Fact]
    public void RoomMadeByAnUpgradeIsFilledOnTopOfThePile()
    {
        // The upgrade makes room for 2 more items. The pile fills it as 7 and then 8, and the
        // newest top item cannot yet be picked up.
        Level.Cola.AddUpgrade(UpgradeType.Speeding, 2);
        var counts = new List<int>();
        Level.Cola.onSuppliesCountChange += counts.Add;
        Engine.Step(2.5f);
        Assert.Equal(new[] { 7, 8 }, counts);
        Assert.True(Level.Cola.GetLastSupplyPosition(out var top));
        Assert.False(top.GetComponent<IStack>().CanPickUp());
    }

    [Fact]
    public void StandingAtAnEmptiedPileTakesAgainAsSuppliesComeBack()
    {
        var counts = new List<int>();
        Level.Popcorn.onSuppliesCountChange += counts.Add;
        // After `ChangeStackSize(5)` the hands are expected to hold 10 popcorn, more than the
        // pile's 6. The pile therefore passes through 0 and keeps giving as supplies respawn.
        Level.Hands.ChangeStackSize(5);
        Walk(PopcornZone);
        Engine.Step(2);
        Assert.Contains(0, counts);
        Engine.Step(6);
        Assert.Equal(10, Level.Hands.ItemsAmount(ItemsType.Popcorn));
    }

    [Fact]
    public void ABlockedSupplierGivesNothingUntilUnblocked()
    {
        var blocker = new GameObject("Blocker").AddComponent<SupplierBlocker>()
            .Set("_trigger", Find<HandsTrigger>("ColaSupplierZone")).Set("_itemsFilter", ItemsType.Cola);
        // While blocked, standing in the zone gives nothing. After unblocking, the test walks out
        // and back in, so the zone is entered afresh and then fills the hands to 5.
        blocker.BlockSupplier();
        Walk(ColaZone);
        Engine.Step(1);
        Assert.True(Level.Hands.HasNoItems());
        blocker.UnBlockSupplier();
        Walk(new Vector3(-4, 0, 0));
        Walk(ColaZone);
        Engine.Step(1.5f);
        Assert.Equal(5, Level.Hands.ItemsAmount());
    }

    [Fact]
    public void HandsRefusePastTheirMaxAndHoldRowsOfMaxInLine()
    {
        // A line offset of 1.5 means items past the maximum start a new row 1.5 lower.
        var hands = Level.Hands.Set("_lineOffset", 1.5f);
        var counts = new List<int>();
        hands.onItemsCountChange += counts.Add;
        var items = Enumerable.Range(0, 6).Select(i => NewItem("Cola", new Vector3(30, 0, i))).ToList();
        Assert.True(items.Take(5).All(i => hands.TakeItem(i)));
        Assert.False(hands.CanTakeItems());
        Assert.False(hands.TakeItem(items[5]));
        // Five items fill the hands. The sixth is refused unless forced with `true`, and then it
        // sits at y -1.5 while the fifth stays at 0.
        Assert.True(hands.TakeItem(items[5], true));
        Engine.Step(0.5f);
        Assert.Equal(0, items[4].transform.localPosition.y, 3);
        Assert.Equal(-1.5f, items[5].transform.localPosition.y, 3);
        var maxPanel = hands.transform.Cast<Transform>().First(t => t.name == "MaxPanel").gameObject;
        Assert.True(maxPanel.activeSelf);
        hands.RemoveItem(items[5]);
        hands.RemoveItem(items[4]);
        Assert.False(maxPanel.activeSelf);
        // The counts rise 1 to 6 and then fall to 5 and 4 as the two removals are made. The max
        // panel hides once the hands drop below their limit.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 5, 4 }, counts);
    }

    [Fact]
    public void WalkingThroughTheHallPicksItsTrashUpAndTheBinThrowsItAway()
    {
        var trash = LeaveTrash(2);
        var used = 0;
        Level.Bin.onUse += () => used++;
        foreach (var t in trash) Walk(t.transform.position);
        Assert.Equal(2, Level.Hands.ItemsAmount(ItemsType.Trash));
        Assert.False(Level.Hall.HasTrash());
        // With both pieces of trash picked up, the hall's amount text reads `"0/0"`.
        Assert.Equal("0/0", Level.Hall.AmountText.text);
        Walk(BinAt);
        Engine.Step(1);
        Assert.True(Level.Hands.HasNoItems());
        Assert.Equal(2, used);
        // The bin is used once per piece of trash, and the trash objects are destroyed.
        Assert.True(trash.All(t => t == null));
    }

    [Fact]
    public void AnOnlyForTrashBinTakesNothingElse()
    {
        Walk(ColaZone);
        Engine.Step(1.5f);
        // The bin accepts only trash, so the 5 cola stay in the hands. Once `OnlyForTrash` is
        // false, stepping away and back makes the bin take them.
        Walk(BinAt);
        Engine.Step(1);
        Assert.Equal(5, Level.Hands.ItemsAmount());
        Level.Bin.OnlyForTrash = false;
        Walk(new Vector3(6, 0, 9));
        Walk(BinAt);
        Engine.Step(2);
        Assert.True(Level.Hands.HasNoItems());
    }

    [Fact]
    public void TrashWithPickUpDisabledForATimeIsTakenOnceItIsOver()
    {
        var trash = LeaveTrash(1)[0];
        // Pickup is disabled for 60 s, so walking onto the trash takes nothing. Once the 60 s have
        // passed, the player still standing there picks it up.
        trash.DisablePickUp(60);
        Walk(trash.transform.position);
        Assert.False(trash.CanPickUp());
        Assert.True(Level.Hands.HasNoItems());
        Engine.Step(60);
        Assert.Equal(trash, Level.Hands.GetLastItem());
    }

    [Fact]
    public void ACarriedItemTurnedToTrashOfTheHallIsPickedUpAsTrash()
    {
        var cup = NewItem("Cola", new Vector3(2, 0, 14));
        // A freshly taken cup cannot be picked up. Turning it to the hall's trash reparents it
        // under the hall with the trash type, and after that the player picks it up.
        Assert.False(cup.CanPickUp());
        cup.TransformToTrash(Level.Hall);
        Assert.Equal(ItemsType.Trash, cup.type);
        Assert.Equal(Level.Hall.transform, cup.transform.parent);
        Walk(cup.transform.position);
        Assert.Equal(cup, Level.Hands.GetLastItem());
        Assert.True(cup.pickedUp);
    }
}
