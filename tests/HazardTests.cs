/*
 * Each test boots a save through Boot and drives a run or the headquarters screen with host
 * commands, then checks the game's singletons, saved data and printed log. Setting strings go into
 * Scenes.Overrides only for the boot and are cleared in a finally, so one test's map settings
 * never reach the next boot. Menu stops on the main menu with the run paused. Play taps Play. ToHQ
 * plays on plain ground and reaches the first checkpoint. NextVisit continues from the
 * headquarters to the next checkpoint, which is where the offers' price steps show. Unit moves an
 * existing unit into a known spot, so timings and hits can be asserted exactly.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Hazards and items in a run (snipers, grenadiers, air raids, EMP, flash grenade, power-ups) and the headquarters'
/// offers with their video or offline prices, through the real scenes.
/// </summary>
public class HazardTests {
    /// <summary>
    /// These are expression-bodied, so each access reads the current Instance rather than one
    /// captured before a later Boot.Start rebuilt the scenes.
    /// </summary>
    static GameMaster GM => GameMaster.Instance;
    static UiManager UM => UiManager.Instance;
    static HQPreferences HQ => HQPreferences.Instance;
    static Vector3 P => GM.player.transform.position;
    static BaseBomb Bomb => BombManager.Instance.bombList[0];
    /// <summary>
    /// Each string has the form "Type.field=value" for Scenes.Overrides; roadChance=0 and
    /// waterChance=0 leave only plain ground, so no car or water can injure the player or block a
    /// tile.
    /// </summary>
    const string AllGround = "GroundGeneration.roadChance=0", NoWater = "GroundGeneration.waterChance=0";
    const string Sniper1 = "GroundGeneration.sniperLevel=1", Grenadier1 = "GroundGeneration.grenadierLevel=1";
    /// <summary>
    /// This gives a long wait before a sniper rotates, so that the facing Unit gives it stays in
    /// place for the seconds a test waits.
    /// </summary>
    const string SniperHolds = "Sniper.waitTimeBeforeRotation=1000";

    /// <summary>The main menu on a save whose tutorial is done, the settings overridden; the first run's ground (and
    /// its units) is there already, the run still paused. The equipped character has 3 hearts.</summary>
    static void Menu(params string[] settings) {
        // Overrides must be in place before the boot generates the first ground; the finally
        // clears them even when the boot throws.
        Scenes.Overrides.AddRange(settings);
        try { Boot.ToMainMenu(); } finally { Scenes.Overrides.Clear(); }
        // This is set after the boot has loaded the save; the health assertions start from this
        // character's 3 hearts, so one hit leaves 2.
        Boot.Data.characterEquipped = 3;
    }

    /// <summary>
    /// The tap starts the run, and one second lets the game screen take over before the test acts.
    /// </summary>
    static void Play(params string[] settings) {
        Menu(settings);
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1");
    }

    /// <summary>The first unit of a type moved onto the player's column, dz tiles ahead; a sniper aims at the player.</summary>
    static T Unit<T>(float dz) where T : BaseUnit {
        var u = Object.FindObjectOfType<T>();
        // x 0.5 is the centre of the player's column, and z is dz tiles ahead; y is reset to 0.
        u.transform.position = new Vector3(0.5f, 0, dz);
        // The sniper child is turned 180° about y to face back down the z axis toward the player.
        if (u is Sniper s) s.sniper.localRotation = Quaternion.Euler(0, 180, 0);
        return u;
    }

    static void WaitFor(Func<bool> done, int seconds) {
        // This polls in one-second steps and stops as soon as done is true; if done never turns
        // true within the given seconds, it returns without failing, so the caller's next line
        // meets the missing state.
        for (int i = 0; i < seconds && !done(); i++) Boot.Run("wait 1");
    }

    /// <summary>The run's first gate reached in time with the segment's coins: the headquarters open.</summary>
    static void ToHQ(int coins = 0) {
        Play(AllGround, NoWater);
        // Coins added here count as the segment's coins, which the double-coins card shows at the
        // headquarters.
        GM.AddCoin(coins);
        Visit();
    }

    static void Visit() {
        GM.CheckpointReached(false);
        // Two seconds let the headquarters screen open before the offers are read.
        Boot.Run("wait 2");
    }

    static void NextVisit() {
        // Continue leaves the headquarters and Visit reaches the next gate, so each offer's price
        // index is read on a new visit.
        Boot.Run("tap UiScreenHQ.ExecuteButtonContinue");
        Visit();
    }

    static string Price(GameObject button) => button.transform.FindChild("Price").GetComponent<Text>().text;

    [Fact]
    public void ASniperThatSeesThePlayerShootsAndCostsArmor() {
        Menu(AllGround, NoWater, Sniper1, SniperHolds);
        Unit<Sniper>(1);
        Assert.Contains("injure sniper", Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1.7"));
        Assert.Equal(2, GM.health);
    }

    [Fact]
    public void AGrenadeThrownOntoThePlayersTileInjures() {
        Menu(AllGround, NoWater, Grenadier1);
        // Three tiles ahead is within throwing range; after 2.5 s exactly one shell has been used
        // and the player has lost one heart.
        var g = Unit<Grenadier>(3);
        Assert.Contains("injure explosion", Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 2.5"));
        Assert.Equal(g.shells - 1, g.currentShells);
        Assert.Equal(2, GM.health);
    }

    [Fact]
    public void AnAirRaidTileUnderThePlayerInjures() {
        Play(AllGround, NoWater, "GameSettings.firstLevelDifficulty=3", "GameSettings.bombNotExploding=true",
            "GroundGeneration.sniperLevel=99", "GroundGeneration.grenadierLevel=99");
        // This waits up to 30 s for the first air-raid tile to appear, then puts the player on its
        // x and z.
        WaitFor(() => Object.FindObjectOfType<ExplosionSquare>() != null, 30);
        var tile = Object.FindObjectOfType<ExplosionSquare>().transform.position;
        GM.player.transform.position = new Vector3(tile.x, 0, tile.z);
        Assert.Contains("injure explosion", Boot.Run("wait 3"));
        Assert.Equal(2, GM.health);
    }

    [Fact]
    public void EmpWithNoneLeftDoesNothingAndWithOneStopsTheBombsAndCoolsDown() {
        Play(AllGround, NoWater);
        // Nothing sets the EMP count before this tap, and the bomb stays armed; after the count is
        // set to 1, the next tap spends it, defuses every bomb and starts a cooldown read just
        // below 25 s.
        Boot.Run("tap UiScreenGame.ExecuteButtonEmp");
        Assert.False(Bomb.isDisabled);
        Boot.Data.empCount = 1;
        Boot.Run("tap UiScreenGame.ExecuteButtonEmp");
        Assert.Equal(0, (int)Boot.Data.empCount);
        Assert.True(Bomb.isDisabled && BombManager.Instance.isAllBombsDefused);
        Assert.InRange(GM.empCooldown, 24f, 25f);
    }

    [Fact]
    public void AFlashGrenadeStunsTheUnitsAndAStunnedSniperHoldsFire() {
        Menu(AllGround, NoWater, Sniper1, Grenadier1, SniperHolds);
        var sniper = Unit<Sniper>(1);
        // The grenadier is placed at 8 tiles so that it cannot hit the player, and only the
        // sniper's stun is tested.
        Unit<Grenadier>(8);   // out of throwing range
        Boot.Data.flashCount = 1;
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1", "tap UiScreenGame.ExecuteButtonFlash");
        Assert.Equal(0, (int)Boot.Data.flashCount);
        Assert.All(Object.FindObjectsOfType<BaseUnit>(), u => Assert.True(u.isStunned));
        Assert.True(sniper.stars.activeSelf);
        // Four seconds after the flash the stunned sniper has not fired, so health is still 3;
        // four seconds later the stun and its stars are gone and the sniper's shot has landed.
        Boot.Run("wait 4");
        Assert.Equal(3, GM.health);
        Boot.Run("wait 4");
        Assert.False(sniper.isStunned || sniper.stars.activeSelf);
        Assert.Equal(2, GM.health);
    }

    [Fact]
    public void ACarsSlowdownLevelMakesTheCarsSlower() {
        // Overrides are added here instead of through Menu because there are two boots: one to
        // reach the main menu, and a restart on the same save after the power-up level is saved,
        // so the lanes are built with the new level.
        Scenes.Overrides.Add("GroundGeneration.roadChance=1");
        try {
            Boot.ToMainMenu();
            Boot.Data.powerups[(int)PowerUp.CarsSlowdown].index = 2;
            GameSettings.Instance.SaveAll();
            PlayerPrefs.Save();
            Boot.Start(sameSave: true);
        } finally { Scenes.Overrides.Clear(); }
        var lanes = Object.FindObjectsOfType<ObjectGeneration>();
        // NotEmpty is needed because Assert.All passes on an empty set; 9.6 × 1.2 = 11.52 and 9.8
        // × 1.2 = 11.76, which the range 11.5–11.8 brackets.
        Assert.NotEmpty(lanes);
        // level 1 crosses in 9.6-9.8 s; 1.2 times that with the power-up
        Assert.All(lanes, l => Assert.InRange(l.actualTweenPos.duration, 11.5f, 11.8f));
    }

    [Fact]
    public void DoubleCoinsByVideoDoublesTheSegmentsCoinsAndStepsItsPrice() {
        // The 7 segment coins are shown as the video price; after the video they are doubled to 14
        // in both the save and the run total, the card locks, and on the next visit the offer is
        // sold for 200 coins.
        ToHQ(7);
        var card = UM.screenHQ.subDoubleCoins;
        Assert.Equal(("7", Currency.video), (card.textCoins.text, card.currency));
        Assert.Contains("Fyber: show rewarded video", Boot.Run("tap UiSubDoubleCoins.ExecuteBuyButton"));
        Assert.Equal((14, 14, 1), ((int)Boot.Data.coins, GM.totalCoins, HQ.doubleCoinsIndex));
        Assert.True(UM.screenHQ.previousUsedDoubleCoins && !card.button.interactable);
        NextVisit();
        Assert.Equal((Currency.coins, "200"), (card.currency, Price(card.buyButtonCoins)));
    }

    [Fact] // a short balance on a coins price
    public void AnEmpIsBoughtWithCoinsAndTooFewCoinsOpenTheStoreOnCoins() {
        // 149 coins is one short of the 150 price, so the tap opens the Store on its coins page
        // and changes nothing. Escape returns to the headquarters, where 150 coins buys exactly,
        // leaving 0.
        ToHQ();
        Boot.Data.coins = 149;
        Boot.Run("tap UiSubEmpBomb.ExecuteBuyButton", "wait 1");
        Assert.Equal(UiManager.Screens.Store, Boot.Screen);
        Assert.Equal(UiScreenStore.ScreenType.coins, UM.screenStore.shouldSwitchToScreen);
        Assert.Equal((0, 149), ((int)Boot.Data.empCount, (int)Boot.Data.coins));
        Boot.Run("key Escape", "wait 1");
        Assert.Equal(UiManager.Screens.HQ, Boot.Screen);
        Boot.Data.coins = 150;
        Boot.Run("tap UiSubEmpBomb.ExecuteBuyButton");
        Assert.Equal((1, 0, 1), ((int)Boot.Data.empCount, (int)Boot.Data.coins, HQ.empIndex));
        Assert.InRange((int)Boot.Data.empDeathsToReset, 3, 7);
    }

    [Fact] // the price steps wrap to the first
    public void AFlashIsBoughtWithCoinsAndItsPriceStepWraps() {
        // The first step costs 100, so 300 → 200 and the index is 1; the second costs 200, so 200
        // → 0, and the index wraps back to 0.
        ToHQ();
        Boot.Data.coins = 300;
        Boot.Run("tap UiSubFlash.ExecuteBuyButton");
        Assert.Equal((1, 200, 1), ((int)Boot.Data.flashCount, (int)Boot.Data.coins, HQ.flashIndex));
        NextVisit();
        Assert.Equal("200", Price(UM.screenHQ.subFlash.buyButtonCoins));
        Boot.Run("tap UiSubFlash.ExecuteBuyButton");
        Assert.Equal((2, 0, 0), ((int)Boot.Data.flashCount, (int)Boot.Data.coins, HQ.flashIndex));
    }

    [Fact] // the price steps stop at the last
    public void FreeMoneyByVideoThenForCoinsStopsAtItsLastPrice() {
        // The video step gives +5 and moves the index to 1. The next visit shows +10 for coins,
        // and buying it spends all 300 coins; the index stays at 1, the last step.
        ToHQ();
        int money = Boot.Data.money;
        Boot.Run("tap UiFreeMoney.ExecuteBuyButton");
        Assert.Equal((money + 5, 1), ((int)Boot.Data.money, HQ.freeMoneyIndex));
        NextVisit();
        Assert.Equal("+10", UM.screenHQ.subFreeMoney.text.text);
        Boot.Data.coins = 300;
        Boot.Run("tap UiFreeMoney.ExecuteBuyButton");
        Assert.Equal((money + 15, 0, 1), ((int)Boot.Data.money, (int)Boot.Data.coins, HQ.freeMoneyIndex));
    }

    [Fact]
    public void TheNextCharacterIsOnSaleAndBoughtItIsEquipped() {
        // At rank 1 with the second character bought, the sale offers character 2 at 10% off for
        // 900 coins. Buying it equips it, sets health to its hearts and hides the sale label.
        Menu(AllGround, NoWater);
        Boot.Data.rank = 1;
        Boot.Data.characters[1].bought = 1;
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1");
        Visit();
        var sale = UM.screenHQ.characterSale;
        Assert.Equal((2, "SALE 10%", "900"), (sale.index, sale.saleText.text, Price(sale.buttonBuyCoins)));
        Boot.Data.coins = 900;
        Boot.Run("tap UiCharacterItem.ExecuteButtonBuy");
        Assert.Equal((2, 1, 0), ((int)Boot.Data.characterEquipped, (int)Boot.Data.characters[2].bought, (int)Boot.Data.coins));
        Assert.Equal(2, GM.health);   // its hearts
        Assert.True(UM.screenHQ.previousUsedCharacterSale);
        Assert.False(sale.saleText.gameObject.activeInHierarchy);
    }

    [Fact] // a heart back, capped at the character's hearts; too few coins open the Store
    public void AHeartIsBoughtBackUpToTheCharactersHeartsAndTooFewCoinsOpenTheStore() {
        // After one heart is lost, 100 coins buys it back to 3; a second tap at full hearts is
        // blocked. On the next visit, 200 coins are charged, with health still 3 and the index
        // still 1. On the third visit, no coins are left, so the tap plays the Wrong sound and
        // opens the Store.
        ToHQ();
        GM.RemoveArmor(1, DeathType.car);
        Boot.Data.coins = 100;
        Boot.Run("tap UiSubHeal.ExecuteBuyButton");
        Assert.Equal((3, 0, 1), (GM.health, (int)Boot.Data.coins, HQ.healIndex));
        Assert.Contains("tap blocked", Boot.Run("tap UiSubHeal.ExecuteBuyButton"));
        NextVisit();
        Boot.Data.coins = 200;
        Boot.Run("tap UiSubHeal.ExecuteBuyButton");
        Assert.Equal((3, 0, 1), (GM.health, (int)Boot.Data.coins, HQ.healIndex));
        NextVisit();
        Boot.Run("tap UiSubHeal.ExecuteBuyButton", "wait 1");
        Assert.Equal(AudioManager.Instance.sounds[(int)AudioManager.SoundType.Wrong].audioClip, AudioManager.Instance.soundAudioSource.lastOneShot);
        Assert.Equal(UiManager.Screens.Store, Boot.Screen);
    }

    [Fact] // BombMalfunction at its chance
    public void AMalfunctioningBombLeavesUncountedAndTheGateOpens() {
        // LevelUp gives the power-up a level, the value at index 1 is forced to 1 so the
        // malfunction cannot miss, and a 0.1 s timer makes the bomb go off within the one-second
        // wait. It leaves the list without counting as defused and without ending the game, and
        // the gate timer shows.
        Play(AllGround, NoWater);
        PowerUpManager.Instance.LevelUp(PowerUp.BombMalfunction);
        PowerUpManager.Instance.BombMalfunctionSettings[1].value = 1f;   // a sure malfunction
        Bomb.time = 0.1f;
        Assert.Contains("Bomb malfunction", Boot.Run("wait 1"));
        Assert.Empty(BombManager.Instance.bombList);
        Assert.Equal((0, false), (GM.totalDefusedBombs, GM.isGameEnded));
        Assert.True(UM.screenGame.gateTimer.activeSelf);
    }

    [Fact]
    public void WithNoVideoAVideoOfferShowsAndChargesItsOfflinePrice() {
        // With the network off, the video offers switch to their offline prices: the double-coins
        // card costs 1 money and free money costs 100 coins. Paying still doubles 7 coins to 14,
        // and turning the network on restores the video currency.
        ToHQ(7);
        Boot.Run("net off");
        var coins = UM.screenHQ.subDoubleCoins;
        Assert.True(coins.isOfflineCurrency && coins.buyButtonMoney.activeSelf && !coins.buyButtonVideo.activeSelf);
        Assert.Equal(("1", "100"), (Price(coins.buyButtonMoney), Price(UM.screenHQ.subFreeMoney.buyButtonCoins)));
        int money = Boot.Data.money;
        Boot.Run("tap UiSubDoubleCoins.ExecuteBuyButton");
        Assert.Equal((money - 1, 14), ((int)Boot.Data.money, (int)Boot.Data.coins));
        Boot.Run("net on");
        Assert.False(UM.screenHQ.subFreeMoney.isOfflineCurrency);
    }

    [Fact] // a failed video
    public void AFailedVideoGivesNothingAndStaysAtHeadquarters() {
        ToHQ();
        int money = Boot.Data.money;
        // With no video available, the tap grants nothing, leaves the price index at 0 and stays
        // on the headquarters.
        Fyber.RewardedVideo.IsAvailable = false;
        Boot.Run("tap UiFreeMoney.ExecuteBuyButton", "wait 1");
        Assert.Equal((money, 0), ((int)Boot.Data.money, HQ.freeMoneyIndex));
        Assert.Equal(UiManager.Screens.HQ, Boot.Screen);
    }

    [Fact] // one grenade on a tile in 4 s; an empty clip reloads
    public void AGrenadierThrowsOnceOnATileIn4SecondsAndReloadsItsEmptyClip() {
        // By 4 s one of the 2 shells is thrown. The tile frees after 4 s, so the next throw at 6.5
        // s empties the clip, and by 9 s it has reloaded to 2.
        Menu(AllGround, NoWater, Grenadier1);
        var g = Unit<Grenadier>(3);
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 4");
        Assert.Equal((2, 1), (g.shells, g.currentShells));
        Boot.Run("wait 2.5");   // the tile is free again after 4 s: the second throw empties the clip
        Assert.Equal(0, g.currentShells);
        Boot.Run("wait 2.5");
        Assert.Equal(2, g.currentShells);
    }

    [Fact] // a tile's next explosion gets its own decal and light; a pooled explosion released at once
           // (or with all) is not turned off later by its earlier delayed release
    public void ATilesNextExplosionIsSetUpAndAPooledOneIsNotFreedTwice() {
        // Getting and releasing a tile first makes the pool hand the same object back on each
        // loop, which Assert.Same checks. The loop activates it once with decal and light, then
        // once without.
        Play(AllGround, NoWater);
        var tiles = ObjectPoolManager.Instance.explosionSquarePool;
        var tile = tiles.Get();
        tiles.Release(tile);
        var blasts = ObjectPoolManager.Instance.smallBombExplosionPool;
        // This gathers the pool manager's active children that carry PlaySound, in child order, so
        // index 0 is the first loop's blast.
        GameObject[] Blasts() => ObjectPoolManager.Instance.transform.Cast<Transform>().Select(t => t.gameObject)
            .Where(g => g.activeSelf && g.GetComponent<PlaySound>() != null).ToArray();
        foreach (var decals in new[] { true, false }) {
            Assert.Same(tile, tiles.Get());
            tile.SetActive(true);
            tile.GetComponent<ExplosionSquare>().Activate(0.1f, decals, decals);
            Boot.Run("wait 0.5");   // the tile explodes and goes back to its pool
        }
        var (first, second) = (Blasts()[0], Blasts()[1]);
        Assert.True(first.transform.FindChild("BurntGround").gameObject.activeSelf && first.transform.FindChild("Light").gameObject.activeSelf);
        Assert.False(second.transform.FindChild("BurntGround").gameObject.activeSelf || second.transform.FindChild("Light").gameObject.activeSelf);
        // The first blast is released singly and then again by ReleaseAll. The object got next
        // must stay active for 10 s, past any delayed release scheduled earlier, and the pool must
        // not hand it out a second time.
        blasts.Release(first);
        blasts.ReleaseAll();
        var again = blasts.Get();
        again.SetActive(true);
        Boot.Run("wait 10");
        Assert.True(again.activeSelf);
        Assert.NotSame(again, blasts.Get());
    }

    [Fact] // no explosion is marked on water
    public void NoGrenadeOrAirRaidTileGoesOnWater() {
        // Water is forced on with roads off. The search runs x from -6.5 to 6.5 at z 2, and First
        // throws if no water tile is found.
        Play("GroundGeneration.waterChance=1", AllGround);
        var em = ExplosionManager.Instance;
        float x = Enumerable.Range(-7, 14).Select(i => i + 0.5f).First(i => GroundGeneration.TileAt(new Vector3(i, 0, 2)).tag == "Water");
        // A single grenade aimed at water makes no tile; the random Generate(3, 5, false) raid is
        // then left 12 s to explode, and none of its blasts may sit on water.
        em.GenerateBombToPosition(new Vector3(x, 0.03f, 2));
        Assert.Null(Object.FindObjectOfType<ExplosionSquare>());
        em.Generate(3, 5, false);
        Boot.Run("wait 12");
        var blasts = Object.FindObjectsOfType<PlaySound>();
        Assert.NotEmpty(blasts);
        Assert.DoesNotContain(blasts, b => em.DetectObject(b.transform.position) == "Water");
    }

    [Fact] // none left or cooling down does nothing; the cooldown counts unpaused time only
    public void ItemsNeedOneLeftAndTheirCooldownCountsOnlyUnpausedTime() {
        // The sniper at x 6.5, z 9 is off the player's lines, so it cannot shoot during the long
        // waits. The flash tap fails with none left, and the sniper is not stunned.
        Menu(AllGround, NoWater, Sniper1);
        Object.FindObjectOfType<Sniper>().transform.position = new Vector3(6.5f, 0, 9);   // off the player's lines
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1", "tap UiScreenGame.ExecuteButtonFlash");
        Assert.False(Object.FindObjectOfType<Sniper>().isStunned);
        Boot.Data.empCount = 2;
        // The first EMP tap leaves 1. The 30 s paused do not count, so 1.5 s after resuming the
        // cooldown still blocks the tap; 24 s more makes 25.5 unpaused seconds, past the cooldown,
        // and the third tap spends the last one.
        Boot.Run("tap UiScreenGame.ExecuteButtonEmp", "tap UiScreenGame.ExecuteButtonPause", "wait 30",
            "tap UiScreenPause.ExecuteButtonResumeGame", "wait 1.5", "tap UiScreenGame.ExecuteButtonEmp");
        Assert.Equal(1, (int)Boot.Data.empCount);
        Boot.Run("wait 24", "tap UiScreenGame.ExecuteButtonEmp");
        Assert.Equal(0, (int)Boot.Data.empCount);
    }

    [Fact] // the SniperSlowdown level stretches the delay before a shot
    public void TheSniperSlowdownDelaysTheShot() {
        // At power-up index 2, the 1.7 s that sufficed for a shot in the first sniper test leaves
        // health at 3; by 2.5 s the shot has landed.
        Menu(AllGround, NoWater, Sniper1, SniperHolds);
        Boot.Data.powerups[(int)PowerUp.SniperSlowdown].index = 2;
        Unit<Sniper>(1);
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1.7");
        Assert.Equal(3, GM.health);   // without it, shot by now
        Boot.Run("wait 0.8");
        Assert.Equal(2, GM.health);
    }

    [Fact] // the big sale once, at its checkpoint; a short money price opens the Store on money
    public void TheBigSaleComesOnceAtItsCheckpointAndTooLittleMoneyOpensTheStoreOnMoney() {
        // The first visit sells character 1 at 10% and the third at 30%; the fourth is back to
        // 10%, so the big sale comes once. With character 1 bought, character 2 needs rank 2 and
        // is sold for 36 money, and 35 money opens the Store on its money page.
        ToHQ();
        var sale = UM.screenHQ.characterSale;
        Assert.Equal((1, "SALE 10%"), (sale.index, sale.saleText.text));
        NextVisit();
        NextVisit();
        Assert.Equal("SALE 30%", sale.saleText.text);
        NextVisit();
        Assert.Equal("SALE 10%", sale.saleText.text);
        Boot.Data.characters[1].bought = 1;   // the next one, 2, needs rank 2: early access for money
        NextVisit();
        Assert.Equal((2, "36"), (sale.index, Price(sale.buttonBuyMoney)));
        Boot.Data.money = 35;
        Boot.Run("tap UiCharacterItem.ExecuteButtonBuy", "wait 1");
        Assert.Equal(UiManager.Screens.Store, Boot.Screen);
        Assert.Equal(UiScreenStore.ScreenType.money, UM.screenStore.shouldSwitchToScreen);
    }
}
