/*
 * Plays runs end to end through the real scenes with scripted swipes, taps and waits, and checks
 * position, hearts, coins, bombs, the gate and the screens. Menu boots to the main menu with
 * ground overrides that are cleared afterwards, and turns the D-pad off. Play starts a run from
 * the menu. Walk, Defuse, RankUpNext and WaitFor move the player, defuse the first bomb, make the
 * next defusal a rank up, and poll for a condition. Every test boots through Boot first, then
 * works on the game's singletons and on the save in Boot.Data.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A run from the main menu (or the first start's tutorial run) through the real scenes, steered by swipes.
/// </summary>
public class RunTests {
    static GameMaster GM => GameMaster.Instance;
    static UiManager UM => UiManager.Instance;
    static Vector3 P => GM.player.transform.position;
    static BaseBomb Bomb => BombManager.Instance.bombList[0];
    /// <summary>
    /// z of the last ground line of the current level; walking to it reaches the gate.
    /// </summary>
    static float Gate => GroundGeneration.Instance.lines.Last(l => l.level == GM.level).transform.position.z;
    /// <summary>
    /// Overrides in "Name=value" form for Menu: no road lines and no water, so cars and water stay
    /// out of the walked paths.
    /// </summary>
    const string AllGround = "GroundGeneration.roadChance=0", NoWater = "GroundGeneration.waterChance=0";

    /// <summary>The main menu on a save whose tutorial is done, the ground's settings overridden; swipes steer.</summary>
    static void Menu(params string[] settings) {
        Scenes.Overrides.AddRange(settings);
        // Clearing in finally keeps the overrides away from later boots, even when booting throws.
        try { Boot.ToMainMenu(); } finally { Scenes.Overrides.Clear(); }
        // With the D-pad on, swipes do not move the player (see the pause test), so it is turned
        // off.
        Boot.Data.options.dpad = false;
    }

    static void Play(params string[] settings) {
        Menu(settings);
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1");
    }

    /// <summary>Swipes the player onto a tile: sideways first, then along the lines.</summary>
    static void Walk(Vector3 to) {
        // At most 20 swipes per axis, stopping within 0.1 of the target. If the player is blocked
        // the loop just ends, and the test's own asserts catch it.
        for (int i = 0; i < 20 && Math.Abs(P.x - to.x) > 0.1f; i++) Boot.Run(P.x < to.x ? "swipe right" : "swipe left");
        for (int i = 0; i < 20 && Math.Abs(P.z - to.z) > 0.1f; i++) Boot.Run(P.z < to.z ? "swipe up" : "swipe down");
    }

    static void Defuse() {
        Walk(Bomb.transform.position);
        // Standing on the bomb for 2.5 s defuses it.
        Boot.Run("wait 2.5");
    }

    /// <summary>The next bomb defused is a rank up.</summary>
    static void RankUpNext() => Boot.Data.defusedBombs = RankPreferences.Instance.settings[0].defusedBombs - 1;

    static void WaitFor(Func<bool> done, int seconds = 40) {
        // Polls once per simulated second and returns quietly on timeout, so callers assert the
        // condition afterwards.
        for (int i = 0; i < seconds && !done(); i++) Boot.Run("wait 1");
    }

    [Fact]
    public void PlayStartsARunWithTheHeartsOfTheCharacterAndCountersReset() {
        Menu();
        // Coins added in the menu must not show in the new run's total.
        GM.AddCoin(5);
        Boot.Data.characterEquipped = 1;
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1");
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);
        // Character 1 gives two hearts.
        Assert.Equal((1, 2, 0, 0), (GM.level, GM.health, GM.totalCoins, GM.totalDefusedBombs));
        Assert.False(GameStateManager.isPaused);
        Assert.True(Bomb.gameObject.activeSelf && Bomb.transform.position.z > 0);
        Assert.False(UM.screenGame.gateTimer.activeSelf);
    }

    [Fact]
    public void ASwipeHopsOneTileOnTheGroundAndCountsAMove() {
        Play(AllGround, NoWater);
        Boot.Run("swipe down", "swipe up", "swipe right");
        Assert.Equal(new Vector3(1.5f, 0, 1), P);   // nothing behind the start line
        // The blocked swipe down is not counted, so there are two moves.
        Assert.Equal(2, (int)Boot.Data.stats.moves);
        Assert.Contains("player at x 1.5 z 1", Boot.Run("show"));
    }

    [Fact]
    public void ACarOnTheRoadCostsArmor() {
        Menu("GroundGeneration.roadChance=1");
        Boot.Data.characterEquipped = 1;
        // Two hops up stand the player on a road line, where a car drives.
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1", "swipe up", "swipe up");
        Assert.Equal(2, P.z);
        Assert.Contains(Object.FindObjectsOfType<Collider>(), c => c.tag == "Car" && c.transform.position.z == 2);
        WaitFor(() => GM.health < 2, 30);
        Assert.Equal(1, GM.health);
        // After the hit the player is immortal, and the lost-armor text shows -1.
        Assert.True(GM.player.immortal);
        Assert.Equal("-1", UM.screenGame.armorLostText.text);
    }

    [Fact]
    public void APickedCoinCountsForTheRun() {
        Play(AllGround, NoWater);
        // The coin with the lowest z is walked onto directly.
        var coin = Object.FindObjectsOfType<CollectableCoin>().OrderBy(c => c.transform.position.z).First();
        Walk(coin.transform.position);
        Assert.False(coin.gameObject.activeSelf);
        Assert.True(GM.coins >= 1);
        Assert.Equal(GM.coins, GM.totalCoins);
    }

    [Fact]
    public void StandingOnTheBombDefusesItAndTheGateOpensWithItsTimer() {
        Play(AllGround, NoWater);
        Defuse();
        // The defusal counts both in the run and in the save.
        Assert.Equal((1, 1), (GM.totalDefusedBombs, (int)Boot.Data.defusedBombs));
        Assert.True(BombManager.Instance.isAllBombsDefused);
        var shown = Boot.Run("show");
        Assert.Contains("gameBar/defusedBombs: 1", shown);
        Assert.Matches("gateTimer/gateTimerText: [1-9]", shown);
    }

    [Fact] // a gate that closes when its bombs go live again and reopens keeps its countdown
    public void AGateReopenedAfterAnEmpKeepsItsCountdown() {
        Play(AllGround, NoWater);
        Boot.Data.empCount = 2;
        // The first EMP opens the gate; 11 s later the bombs are live again. Clearing the cooldown
        // lets a second EMP open it once more.
        Boot.Run("tap UiScreenGame.ExecuteButtonEmp", "wait 11");
        Assert.False(BombManager.Instance.isAllBombsDefused);
        GM.empCooldown = 0;
        Boot.Run("tap UiScreenGame.ExecuteButtonEmp", "wait 0.5");
        Assert.True(BombManager.Instance.isAllBombsDefused);
        Assert.InRange(int.Parse(UM.screenGame.gateTimerText.text), 1, 9);   // 20 s from the first opening, less 11.5
    }

    [Fact]
    public void TheGateBanksTheLootOpensHeadquartersAndContinueGoesOneLevelUp() {
        Play(AllGround, NoWater);
        Boot.Data.rank = 1;   // no rank up
        GM.AddCoin(7);
        Defuse();
        // Walk straight along the current x to the gate line.
        Walk(new Vector3(P.x, 0, Gate));
        Boot.Run("wait 1");
        Assert.Equal(UiManager.Screens.HQ, Boot.Screen);
        // Coins are at least the 7 added, and the run's coins are written to the save.
        Assert.True(GM.coins >= 7);
        Assert.Equal(GM.coins, (int)Boot.Data.coins);
        float gate = P.z;
        Boot.Run("tap UiScreenHQ.ExecuteButtonContinue", "wait 1");
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);
        Assert.Equal((2, 2, 0), (GM.level, GM.checkpointCount, GM.defusedBombs));
        // Continue starts level 2 at x 0.5, one line past the gate, with two undefused bombs
        // beyond it.
        Assert.Equal(new Vector3(0.5f, 0, gate + 1), P);
        Assert.Equal(2, BombManager.Instance.bombList.Count);
        Assert.All(BombManager.Instance.bombList, b => Assert.True(b.transform.position.z > gate && !b.isDefused));
    }

    [Fact]
    public void ALateArrivalAtTheGateDropsTheLoot() {
        Play(AllGround, NoWater);
        RankUpNext();
        GM.AddCoin(7);
        Defuse();
        // Waits until the gate countdown shows 0, for at most 40 s.
        WaitFor(() => UM.screenGame.gateTimerText.text == "0");
        Assert.Empty(Object.FindObjectsOfType<CollectableTime>());   // time coins go with the countdown
        Walk(new Vector3(P.x, 0, Gate));
        Boot.Run("wait 2");
        // Arriving after the countdown banks nothing: saved coins and run total are both 0. The
        // rank up then leads to the promotion screen.
        Assert.Equal((0, 0), ((int)Boot.Data.coins, GM.totalCoins));
        Assert.Equal(UiManager.Screens.Promotion, Boot.Screen);
    }

    [Fact]
    public void HomeFromPauseEndsTheRunWithItsHighscoreOnTheAftermatch() {
        Play(AllGround, NoWater);
        RankUpNext();
        Defuse();
        Boot.Run("tap UiScreenGame.ExecuteButtonPause", "wait 1");
        Assert.Equal(UiManager.Screens.Pause, Boot.Screen);
        // Pausing stops time with timeScale 0.
        Assert.True(GameStateManager.isPaused && Time.timeScale == 0);
        Boot.Run("tap UiScreenPause.ExecuteButtonHome", "wait 3");
        Assert.Equal(UiManager.Screens.Aftermatch, Boot.Screen);
        Assert.Equal(1, (int)Boot.Data.highscore);
        // The highscore and the aftermatch both show the run's one defused bomb.
        Assert.Equal(("1", "Highscore: 1"), (UM.screenAftermatch.defusedBombsText.text, UM.screenAftermatch.highscoreText.text));
        Boot.Run("tap UiScreenAftermatch.ExecuteButtonContinue", "wait 1");
        // RankUpNext made this defusal a rank up, so Continue leads to promotion.
        Assert.Equal(UiManager.Screens.Promotion, Boot.Screen);
    }

    [Fact]
    public void TheAftermatchOpensTheStoreOnCoins() {
        Play(AllGround, NoWater);
        Boot.Run("tap UiScreenGame.ExecuteButtonPause", "wait 1", "tap UiScreenPause.ExecuteButtonHome", "wait 3",
            "tap UiScreenAftermatch.ExecuteButtonStore", "wait 1");
        Assert.Equal(UiManager.Screens.Store, Boot.Screen);
        // Escape leaves the store and returns to the aftermatch it was opened from.
        Boot.Run("key Escape", "wait 1");
        Assert.Equal(UiManager.Screens.Aftermatch, Boot.Screen);
    }

    [Fact]
    public void WaterCostsAHeartAndOnTheLastHeartEndsTheGame() {
        Menu("GroundGeneration.waterChance=1", AllGround);
        Boot.Data.characterEquipped = 1;
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1");
        // Tile centres run from -6.5 to 6.5 at z 2. The first water tile is chosen, and First
        // throws if none is water.
        float x = Enumerable.Range(-7, 14).Select(i => i + 0.5f).First(i => GroundGeneration.TileAt(new Vector3(i, 0, 2)).tag == "Water");
        Walk(new Vector3(x, 0, 1));
        // Hopping into water costs one of the two hearts and puts the player back at z 1.
        Boot.Run("swipe up", "wait 2");
        Assert.Equal(new Vector3(x, 0, 1), P);   // back on the shore
        Assert.Equal(1, GM.health);
        // The second hop takes the last heart and ends the game.
        Boot.Run("swipe up", "wait 3");
        Assert.True(GM.isGameEnded);
        Assert.Equal(UiManager.Screens.Aftermatch, Boot.Screen);
    }

    [Fact]
    public void PauseTogglesSoundMusicAndControlsAndResumes() {
        Play(AllGround, NoWater);
        Boot.Run("tap UiScreenGame.ExecuteButtonPause", "wait 1");
        Assert.Contains("Sounds: ON", Boot.Run("show"));
        // Each button toggles its option, so sound and music go off and the D-pad comes on.
        Boot.Run("tap UiScreenPause.ExecuteButtonSound", "tap UiScreenPause.ExecuteButtonMusic", "tap UiScreenPause.ExecuteButtonControls");
        Assert.False(Boot.Data.options.sound || Boot.Data.options.music);
        Assert.Contains("Sounds: OFF", Boot.Run("show"));
        Boot.Run("tap UiScreenPause.ExecuteButtonResumeGame", "wait 1.5");
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);
        Assert.False(GameStateManager.isPaused || Time.timeScale == 0);
        Assert.True(Boot.Data.options.dpad && UM.screenGame.dpad.activeSelf);
        Boot.Run("swipe up");
        Assert.Equal(0, P.z);   // the D-pad steers now
        Boot.Run("tap UiScreenGame.ExecuteButtonUp");
        Assert.Equal(1, P.z);
    }

    [Fact]
    public void TheTutorialRunShowsItsHintsAndStartsOverWhenItsBombExplodes() {
        // Boot.Start rather than Menu: a first start, which opens the tutorial run.
        Boot.Start();
        Boot.Data.options.dpad = false;
        var tutorial = TutorialManager.Instance;
        Boot.Run("swipe up");
        Assert.Equal(TutorialManager.State.SlideVertical, tutorial.state);
        // No bomb exists until the tutorial reaches DefuseBomb.
        Assert.Empty(BombManager.Instance.bombList);
        Boot.Run("swipe up", "swipe up");
        Assert.Equal(TutorialManager.State.SlideHorizontal, tutorial.state);
        Boot.Run("swipe up", "swipe up");
        Assert.Equal(TutorialManager.State.DefuseBomb, tutorial.state);
        Assert.Single(BombManager.Instance.bombList);
        Assert.True(Bomb.transform.position.z > 5);
        // Nobody defuses the bomb, so its explosion sends the tutorial back to Start and the
        // player to the start tile, without ending the game.
        WaitFor(() => tutorial.state == TutorialManager.State.Start);
        Boot.Run("wait 1");
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);
        Assert.Equal(new Vector3(0.5f, 0, 0), P);
        Assert.False(GM.isGameEnded);
    }

    [Fact] // from rank 2 a level's bomb is defused through a mini game
    public void FromRankTwoTheBombOfALevelOpensAMiniGame() {
        Menu(AllGround, NoWater);
        Boot.Data.rank = 2;
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 1");
        Assert.IsType<BombMiniGame>(Assert.Single(BombManager.Instance.bombList));
        Walk(Bomb.transform.position);
        Boot.Run("wait 2");
        Assert.Equal(UiManager.Screens.MiniGames, Boot.Screen);
    }

    [Fact] // stepping off stops defusing; a bomb's timer out ends the run
    public void SteppingOffStopsDefusingAndTheBombExplodesWhenItsTimerRunsOut() {
        Play(AllGround, NoWater);
        Walk(Bomb.transform.position);
        // One second on the bomb, then off it: defusing stops without finishing.
        Boot.Run("wait 1", "swipe down", "wait 2");
        Assert.False(Bomb.isDefused || Bomb.isDefusing);
        // The bomb's own timer runs out, and its explosion ends the run with a highscore of 0.
        WaitFor(() => Boot.Screen == UiManager.Screens.Aftermatch);
        Assert.Equal(UiManager.Screens.Aftermatch, Boot.Screen);
        Assert.False(Bomb.gameObject.activeSelf);
        Assert.Equal(0, (int)Boot.Data.highscore);
    }

    [Fact] // armor cap, one end per run, EMP/flash price steps on deaths
    public void ArmorIsCappedTheGameEndsOnceAndDeathsStepTheHeadquartersPrices() {
        Play();
        // Armor is capped, so adding 3 leaves health at 1.
        GM.AddArmor(3);
        Assert.Equal(1, GM.health);
        Boot.Data.empDeathsToReset = 1;
        Boot.Data.flashDeathsToReset = 2;
        GM.AddCoin(5);
        // Taking the last heart ends the game. The flash counter dropping only from 2 to 1 shows
        // that the extra EndGame call counted no second death.
        GM.RemoveArmor(1, DeathType.car);
        GM.EndGame();
        Boot.Run("wait 3");
        Assert.Equal(UiManager.Screens.Aftermatch, Boot.Screen);
        Assert.Equal(5, (int)Boot.Data.coins);
        // The EMP counter was at 1, so this death moves the EMP price one step and resets its
        // counter to between 3 and 7. The flash price stays and its counter only drops.
        Assert.Equal((1, 0), (HQPreferences.Instance.empIndex, HQPreferences.Instance.flashIndex));
        Assert.InRange((int)Boot.Data.empDeathsToReset, 3, 7);
        Assert.Equal(1, (int)Boot.Data.flashDeathsToReset);
    }
}
