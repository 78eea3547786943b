/*
 * These tests check what the level keeps across `Restart`: the wallet, per-game money saves, step
 * purchases paid in parts, the progression through the buy plan, the prefs-backed saves, and the
 * sound and vibration settings. Most tests change state through the wallet, `Walk` or `BuyIfCan`,
 * then step time so payments and reveals can happen. They then assert before and after a restart.
 * The helpers look objects up by name, including inactive ones. A `null` from `Find` is how a
 * destroyed object is detected.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SaveTests : LevelTest
{
    static string Text(string name) => Object.FindObjectsOfType<TMP_Text>(true).First(t => t.name == name).text;
    /// <summary>
    /// `FirstOrDefault` gives `null` rather than throwing, so tests can assert that an object was
    /// destroyed.
    /// </summary>
    static GameObject Find(string name) => Object.FindObjectsOfType<Transform>(true).FirstOrDefault(t => t.name == name)?.gameObject;
    /// <summary>
    /// Checks `activeInHierarchy`, so an object also counts as hidden when only its parent is off.
    /// </summary>
    static bool Shown(string name) => Find(name) is { } go && go.activeInHierarchy;

    [Fact]
    public void Wallet_StartsOnceAndKeepsItsBalanceAfterRestart()
    {
        // The wallet starts with 50. Adding 25 shows `"75"` at once, and the restarted level loads
        // 75 instead of starting again at 50.
        Assert.Equal(50, Level.Wallet.GetMoneyAmount());
        Level.Wallet.AddMoney(25);
        Assert.Equal("75", Text("MoneyText"));
        var level = Restart();
        Assert.Equal(75, level.Wallet.GetMoneyAmount());
        Assert.Equal("75", Text("MoneyText"));
    }

    [Fact]
    public void Wallet_BuysOnlyWhatItCanAfford()
    {
        // 51 is one more than the 50 held, so both the check and the purchase refuse. A purchase
        // of 20 leaves 30.
        Assert.False(Level.Wallet.CanAfford(51));
        Assert.False(Level.Wallet.Buy(51));
        Assert.True(Level.Wallet.Buy(20));
        Assert.Equal(30, Level.Wallet.GetMoneyAmount());
    }

    [Fact]
    public void Wallet_X2MultiplierAddsHalfTheBalanceEachSecond()
    {
        // With the multiplier on, about two seconds turn 50 into 75 and then 112 (75 plus half of
        // 75, 37.5, ends as 112). The extra 0.05 makes sure the second tick has happened. After
        // `EndMultiplier` the balance stays at 112.
        Level.Wallet.StartMultiplier();
        Engine.Step(2.05f);
        Assert.Equal(112, Level.Wallet.GetMoneyAmount());
        Level.Wallet.EndMultiplier();
        Engine.Step(2f);
        Assert.Equal(112, Level.Wallet.GetMoneyAmount());
    }

    [Fact]
    public void MoneySave_KeepsATotalPerGame()
    {
        // The total is saved under the current game id. Switching `_gameId` to 1 finds no save for
        // that game.
        Level.Player.GetComponent<MoneySave>().SaveMoney(77);
        var save = Restart().Player.GetComponent<MoneySave>();
        Assert.True(save.LoadMoney(out var total));
        Assert.Equal(77, total);
        GameController._gameId = 1;
        Assert.False(save.LoadMoney(out _));
    }

    // The decor zone (120) is the plan's second step: pays 60, 30, 20, 14, then 0, and shows the decor.
    [Fact]
    public void BuyObject_PaysInStepsThenUnlocks()
    {
        // Buys the first plan step, then waits 0.6 so the next step's zone is shown before walking
        // to it.
        Level.Plan[0].BuyIfCan();
        Engine.Step(0.6f);
        var level = Level;
        level.Wallet.AddMoney(150);
        var costs = new List<string>();
        Walk(Find("BuyDecor").transform.position);
        // Six samples 2.5 apart record the remaining cost after each payment. `Distinct` drops the
        // repeats seen once the cost reaches 0.
        for (var i = 0; i < 6; i++) { Engine.Step(2.5f); costs.Add(Text("BuyDecorCost")); }
        Assert.Equal(new[] { "60", "30", "20", "14", "0" }, costs.Distinct());
        // 80 is the starting 50 plus the added 150, minus the decor's full 120.
        Assert.Equal(80, level.Wallet.GetMoneyAmount());
        Assert.True(Shown("Decor"));
        // Once bought, the fence is destroyed and the buy canvas is scaled to zero.
        Assert.Null(Find("DecorFence"));
        Assert.Equal(Vector3.zero, Find("BuyDecorCanvas").transform.localScale);
        level = Restart();
        Engine.Step(1f);
        Assert.True(level.Plan[1].IsBought());
        Assert.True(Shown("Decor"));
        Assert.Equal(0, level.Saves.GetProgression()); // the last step, after the tutorial, starts the next level
    }

    [Fact]
    public void BuyObject_StepNeedsTheWholeCostAffordable()
    {
        // With only 50 against the decor's 120, standing in its zone for six seconds pays nothing.
        // Both the cost and the wallet stay as they were.
        Level.Plan[0].BuyIfCan();
        Engine.Step(0.6f);
        var level = Level;
        Walk(Find("BuyDecor").transform.position);
        Engine.Step(6f);
        Assert.Equal("120", Text("BuyDecorCost"));
        Assert.Equal(50, level.Wallet.GetMoneyAmount());
    }

    [Fact]
    public void BuyWithProgress_ResumesAfterRestartAndStaysBought()
    {
        // Leaves 20 in the wallet. The cafe zone takes all of it, and `"30"` remains to pay, which
        // must also be the cost shown after the restart.
        Level.Wallet.AddMoney(-30);
        Walk(Level.Plan[0].transform.position);
        Engine.Step(3f);
        Assert.Equal(0, Level.Wallet.GetMoneyAmount());
        Assert.Equal("30", Text("BuyCafeCost"));
        var level = Restart();
        Assert.Equal("30", Text("BuyCafeCost"));
        // 40 covers the remaining 30 and leaves 10. The zone is reached by setting the position
        // directly rather than walking.
        level.Wallet.AddMoney(40);
        level.Player.transform.position = level.Plan[0].transform.position;
        Engine.Step(3f);
        Assert.Equal(10, level.Wallet.GetMoneyAmount());
        Assert.True(level.Cafe.gameObject.activeSelf);
        level = Restart();
        // After buying, the restart removes the buy zone and keeps the cafe active.
        Assert.Null(Find("BuyCafe"));
        Assert.True(level.Cafe.gameObject.activeSelf);
    }

    [Fact]
    public void Progression_ShowsTheNextStepHalfASecondAfterAPurchaseAndKeepsIt()
    {
        Assert.True(Shown("BuyCafe"));
        Assert.False(Shown("BuyDecor"));
        Level.Plan[0].BuyIfCan();
        // At 0.3 s the next step is still hidden; by 0.6 s it is shown. The half-second delay
        // falls between the two checks.
        Engine.Step(0.3f);
        Assert.False(Shown("BuyDecor"));
        Engine.Step(0.3f);
        Assert.True(Shown("BuyDecor"));
        Assert.False(Shown("Step0"));
        Assert.Equal(1, Level.Saves.GetProgression());
        Restart();
        Assert.True(Shown("BuyDecor"));
        Assert.False(Shown("Step0"));
    }

    [Fact]
    public void Progression_StartsWithNoGameControllerInTheScene()
    {
        // With no game controller, the progression controller is built by hand from the scene's
        // plan steps, sorted by name. It must still apply the saved progression of 1.
        GameController.Current = null;
        Level.Saves.SetProgression(1);
        new GameObject("Progression").AddComponent<ProgressionController>().Set("BuyPlan", Object.FindObjectsOfType<SinglePlan>(true).OrderBy(p => p.name).ToArray());
        Engine.Step(0.1f);
        Assert.False(Shown("Step0"));
        Assert.True(Shown("BuyDecor"));
    }

    [Fact]
    public void SaveInPrefs_ClearSaveAtTheRootDeletesItsKey()
    {
        var save = new GameObject("RootSave").AddComponent<SaveInPrefs>();
        // The `"Root"` parameter is used as it stands. `ClearSave` must remove the saved key, so
        // `Load` then reports nothing saved.
        save._saveType = SaveType.Buys;
        save.parameter = "Root";
        save.Save(3);
        Assert.True(save.Load());
        save.ClearSave();
        Assert.False(save.Load());
    }

    [Fact]
    public void Progression_AfterTheTutorialAPurchaseFinishesTheLevelAndTheLastStartsAgainAt0()
    {
        // Marks the tutorial complete through its private field. After that, each purchase
        // finishes a level: the first opens the shop and unlocks game 1.
        Level.Tutorial.Set("_isTutorialCompleted", true);
        Level.Plan[0].BuyIfCan();
        Engine.Step(0.6f);
        Assert.True(Shown("ShopPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt("Game1.Unlocked"));
        Assert.Equal(1, Level.Saves.GetProgression());
        Level.Plan[1].BuyIfCan();
        Engine.Step(0.6f);
        // Buying the second and last step shows the win text and sets the progression back to 0.
        Assert.Equal("You win", Text("WinText"));
        Assert.Equal(0, Level.Saves.GetProgression());
    }

    [Fact]
    public void SingleBuyArcadeMachine_OpensItsMachineForFree()
    {
        // The machine is switched off first, so walking into the buy zone must turn it back on.
        // The wallet stays at 50.
        Level.Arcade.arcadeControl.gameObject.SetActive(false);
        Walk(Find("BuyArcade").transform.position);
        Assert.True(Level.Arcade.arcadeControl.gameObject.activeSelf);
        Assert.Equal(50, Level.Wallet.GetMoneyAmount());
    }

    [Fact]
    public void SaveController_UnlockAndLockBuys()
    {
        Level.Saves.UnlockBuys();
        Engine.Step(0.1f);
        // Unlocking marks every plan step bought and shows what each one unlocks. Locking undoes
        // this, and the decor's buy canvas returns to full scale.
        Assert.All(Level.Plan, b => Assert.True(b.IsBought()));
        Assert.True(Level.Cafe.gameObject.activeSelf);
        Assert.True(Find("Decor").activeSelf);
        Level.Saves.LockBuys();
        Engine.Step(0.1f);
        Assert.All(Level.Plan, b => Assert.False(b.IsBought()));
        Assert.Equal(Vector3.one, Find("BuyDecorCanvas").transform.localScale);
    }

    [Fact]
    public void SaveController_ResetSavedDataStopsSavingAndGoesBackToStep0()
    {
        Level.Saves.SetProgression(1);
        Level.Saves.ResetSavedData();
        // After `ResetSavedData`, progress-paid purchases are no longer saved. The 20 paid toward
        // the cafe is therefore lost on restart: the wallet is back to 50 and the cost shows
        // `"50"` again.
        Assert.False(Level.Saves.NeedToSave(SaveType.BuysWithProgress));
        Assert.Equal(0, Level.Saves.GetProgression());
        Level.Wallet.AddMoney(-30);
        Walk(Level.Plan[0].transform.position);
        Engine.Step(3f);
        Assert.Equal("30", Text("BuyCafeCost"));
        var level = Restart();
        Assert.Equal(50, level.Wallet.GetMoneyAmount());
        Assert.Equal("50", Text("BuyCafeCost"));
    }

    [Fact]
    public void SettingsManager_KeepsSoundAndVibration()
    {
        // Both settings start on. Turning them off must survive the restart.
        Assert.True(SettingsManager.Current.IsSoundsActive());
        Assert.True(SettingsManager.Current.IsVibrationActive());
        SettingsManager.Current.SetSoundSettings(false);
        SettingsManager.Current.SetVibrationSettings(false);
        Restart();
        Assert.False(SettingsManager.Current.IsSoundsActive());
        Assert.False(SettingsManager.Current.IsVibrationActive());
    }
}
