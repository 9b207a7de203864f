/*
 * Plays the bomb mini games inside the booted game with scripted taps, drags and waits, then
 * checks the game's state. Open sets the rank thresholds so that a rank-2 run gets a single
 * mini-game bomb, and moves that bomb under the player so its mini game opens. The helpers read
 * the open mini game and turn its code, or its fuse sockets, into tap and drag commands. Each test
 * waits out the hint, gives right or wrong input and checks rewards, hearts, bomb timers and
 * screens. The last test checks the order in which difficulty settings are generated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests {
    /// <summary>
    /// Order of the code lock's buttons: a symbol's position here, counted from 1, is the N in
    /// "UiCodeButton#N".
    /// </summary>
    const string Symbols = "0123456789#$%&@*";

    /// <summary>
    /// A run at rank 2 with a 3-heart character; the level's mini-game bomb is moved onto the player's tile, so the
    /// player's trigger opens its mini game. Returns at the mini game's hint.
    /// </summary>
    static BombMiniGame Open(int rankFuses = 2, int rankCodeLock = 2, System.Action setup = null) {
        Boot.ToMainMenu();
        // setup runs after the main menu has loaded, so it can change preference assets before the
        // run starts.
        setup?.Invoke();
        Boot.Data.rank = 2;
        Boot.Data.characterEquipped = 3;
        // At rank 2, a threshold of 3 rules that mini game out. Passing rankFuses 3 gives the code
        // lock, and rankCodeLock 3 gives fuses.
        MiniGamePreferences.Instance.rankFuses = rankFuses;
        MiniGamePreferences.Instance.rankCodeLock = rankCodeLock;
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonPlay", "wait 2");
        // Single throws unless the level holds exactly one mini-game bomb.
        var bomb = BombManager.Instance.bombList.OfType<BombMiniGame>().Single();
        bomb.transform.position = GameMaster.Instance.player.transform.position;
        Boot.Run("wait 2");
        return bomb;
    }

    static UiMiniGameCodeLock CodeLock => (UiMiniGameCodeLock)MiniGameManager.Instance.currentMiniGame;
    static UiScreenMiniGames Screen => UiManager.Instance.screenMiniGames;
    /// <summary>
    /// For example '0' becomes a tap on UiCodeButton#1, and '#' becomes a tap on UiCodeButton#11.
    /// </summary>
    static string Press(char symbol) => "tap UiCodeButton#" + (1 + Symbols.IndexOf(symbol)) + ".OnPointerDown";
    static string[] Code => CodeLock.code.Select(Press).ToArray();

    /// <summary>The host's "Type#N" of an active component.</summary>
    static string Spec(Component c) => c.GetType().Name + "#" + (1 + Engine.Objects.Where(g => g.activeInHierarchy)
        .SelectMany(g => g.GetComponents<Component>()).Where(x => x.GetType() == c.GetType()).ToList().IndexOf(c));

    /// <summary>Each socket asking for a fuse, with the fuses of its colour and letter.</summary>
    static List<(UiFuseSocket socket, UiFuse[] fuses)> Pairs() {
        var f = (UiMiniGameFuses)MiniGameManager.Instance.currentMiniGame;
        // Sockets with an empty letter are skipped. A fuse matches when it is active and has the
        // socket's letter and exactly its body colour, so a socket can get zero or several fuses.
        return f.sockets.Where(s => s.letterText.text != "").Select(s => (s, f.fuses.Where(x => x.gameObject.activeSelf
            && x.letter == s.letterText.text && x.color.Equals(s.bodyImage.color)).ToArray())).ToList();
    }

    [Fact]
    public void MiniGameBombOpensTheMiniGameItsRankAllows() {
        var bomb = Open(rankFuses: 3);
        Assert.Equal(UiManager.Screens.MiniGames, Boot.Screen);
        Assert.IsType<UiMiniGameCodeLock>(MiniGameManager.Instance.currentMiniGame);
        Assert.Same(bomb, MiniGameManager.Instance.currentBomb);
        Assert.True(GameStateManager.isPaused);
    }

    [Fact]
    public void HintShowsTheCodeAndBlocksInputForFourSeconds() {
        Open(rankFuses: 3);
        // While the hint shows the whole code, taps are reported as blocked and the timer stays at
        // its maximum.
        Assert.Equal(CodeLock.code, Screen.hintCodeLockText.text);
        Assert.Contains("tap blocked", Boot.Run(Press('0')));
        Assert.Equal(CodeLock.timeMax, CodeLock.time);
        // After a further 3.7 s the hint is gone, taps go through and the timer runs down.
        Assert.DoesNotContain("tap blocked", Boot.Run("wait 3.7", Press('0')));
        Assert.True(CodeLock.time < CodeLock.timeMax);
    }

    [Fact]
    public void TouchCutsTheHintShort() {
        Open(rankFuses: 3);
        // A touch in its Began phase ends the hint at once.
        Input.SetTouches(new Touch { phase = TouchPhase.Began });
        Assert.DoesNotContain("tap blocked", Boot.Run("wait 0.1", Press('0')));
    }

    [Fact]
    public void RightCodeInOrderSucceedsWrongSymbolRestarts() {
        Open(rankFuses: 3);
        string code = CodeLock.code;
        // One right symbol, then a symbol that is not in the code. Entering the whole code from
        // its start still succeeds, so the wrong symbol reset the progress.
        Boot.Run("wait 4.5", Press(code[0]), Press(Symbols.First(c => !code.Contains(c))));
        Boot.Run(Code);
        Assert.True(Screen.containerReward.activeSelf);
        Assert.Equal(50, GameMaster.Instance.coins);
    }

    [Fact]
    public void RightFusePlugsWrongFuseFailsAllPluggedSucceeds() {
        var bomb = Open(rankCodeLock: 3);
        var blank = ((UiMiniGameFuses)MiniGameManager.Instance.currentMiniGame).sockets.Where(s => s.blinder.activeSelf).ToList();
        Assert.NotEmpty(blank);
        // Sockets whose blinder is showing carry the colour-blind colour.
        Assert.All(blank, s => Assert.Equal(s.colorBlind, s.bodyImage.color));
        var pairs = Pairs();
        Boot.Run("wait 4.5", $"drag {Spec(pairs[0].fuses[0])} {Spec(pairs[0].socket)}");
        Assert.True(pairs[0].socket.isPlugged);
        // A fuse meant for the third socket, dropped on the second, fails the game: one heart lost
        // (3 to 2) and back to the run. This needs at least three sockets with fuses.
        Boot.Run($"drag {Spec(pairs[2].fuses[0])} {Spec(pairs[1].socket)}", "wait 0.5");
        Assert.Equal(2, GameMaster.Instance.health);
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);

        // Restarting the defusal opens a new fuses game, so Pairs is read again after the hint.
        bomb.StartDefusing();
        Boot.Run("wait 6");
        foreach (var (socket, fuses) in Pairs()) Boot.Run($"drag {Spec(fuses.First(f => f.gameObject.activeSelf))} {Spec(socket)}");
        Assert.True(Screen.containerReward.activeSelf);
    }

    [Fact]
    public void SuccessGrantsCoinsMoneyAndTimeOnEveryBomb() {
        Open(rankFuses: 3, setup: () => MGCodeLockPreferences.Instance.settings[0].rewards = new[] {
            new MiniGame.Reward { type = MiniGame.RewardType.Coins, value = 30 }, new MiniGame.Reward { type = MiniGame.RewardType.Money, value = 2 },
            new MiniGame.Reward { type = MiniGame.RewardType.Time, value = 5 } });
        QuestManager.Instance.quests[0].IsActive = false;
        QuestManager.Instance.quests[1].IsActive = true;   // "Saver": money counts when banked, not when won
        // Each bomb's timer is recorded before the win, so the Time reward can be checked as +5 on
        // every bomb.
        var times = BombManager.Instance.bombList.ToDictionary(b => b, b => b.time);
        Boot.Run("wait 4.5");
        string shown = Boot.Run(Code.Append("show").ToArray());
        // Money stays out of saveOrBuyMoney until it is banked, so that stat is still 0.
        Assert.Equal((30, 2, 0), (GameMaster.Instance.coins, GameMaster.Instance.money, (int)Boot.Data.stats.saveOrBuyMoney));
        Assert.All(times, t => Assert.Equal(t.Value + 5, t.Key.time));
        Assert.Contains(": +30", shown); Assert.Contains(": +2", shown); Assert.Contains(": +5.0", shown);
    }

    [Fact]
    public void CollectDefusesTheBombAndTheRunGoesOn() {
        var bomb = Open(rankFuses: 3);
        Boot.Run("wait 4.5");
        Boot.Run(Code.Append("tap UiScreenMiniGames.ExecuteButtonCollect").ToArray());
        Assert.True(bomb.isDefused);
        Assert.Equal(1, GameMaster.Instance.totalDefusedBombs);
        // Collecting activates at least one reward child under the bomb's BombBonus.
        Assert.Contains(bomb.GetComponent<BombBonus>().rewardPlayer.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        Boot.Run("wait 1");
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);
        Assert.False(GameStateManager.isPaused);
        Assert.False(bomb.gameObject.activeSelf);
    }

    [Fact]
    public void TimeOutCostsArmorAndReturnsToTheRun() {
        var bomb = Open(rankFuses: 3);
        // Just short of timeMax after the hint the heart is still there; 1.5 s more runs the timer
        // out and costs one.
        Boot.Run("wait 4.5", "wait " + (CodeLock.timeMax - 1));
        Assert.Equal(3, GameMaster.Instance.health);
        Boot.Run("wait 1.5");
        Assert.Equal(2, GameMaster.Instance.health);
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);
        Assert.False(bomb.isDefused);
    }

    [Fact]
    public void SettingsGiveTutorialsOnceInOrderThenEachOtherOnceBeforeRepeats() {
        Boot.ToMainMenu();
        var codeLock = MGCodeLockPreferences.Instance;
        var fuses = MGFusesPreferences.Instance;
        // Settings 0 and 3 are tutorials (i % 3 == 0); 1, 2 and 4 are not.
        codeLock.settings = Enumerable.Range(0, 5).Select(i => new MGCodeLockPreferences.Settings { tutorial = i % 3 == 0 }).ToList();
        fuses.settings = Enumerable.Range(0, 5).Select(i => new MGFusesPreferences.Settings { tutorial = i % 3 == 0 }).ToList();
        foreach (System.Action generate in new System.Action[] { () => codeLock.GenerateSettings(), () => fuses.GenerateSettings() }) {
            // Eight generations for each preference type: the two tutorials in order, then the
            // three others once each in any order, then the same three again.
            var got = Enumerable.Range(0, 8).Select(_ => { generate(); return MiniGameManager.Instance.currentDifficulty; }).ToList();
            Assert.Equal(new[] { 0, 3 }, got.Take(2));
            Assert.Equal(new[] { 1, 2, 4 }, got.Skip(2).Take(3).OrderBy(x => x));
            Assert.Equal(new[] { 1, 2, 4 }, got.Skip(5).OrderBy(x => x));
        }
    }
}
