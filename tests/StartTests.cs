/*
 * Drives the game's start-up path under xunit. Each test boots through Boot, advances simulated
 * time with Engine.Run or with scripted commands through Boot.Run, then checks the save in
 * Boot.Data, the current screen, UI objects and the text log those commands return. Restart saves
 * through GameSettings, boots again on the same save and runs one more second so the menu's first
 * screen switch has finished before anything is asserted. Tests that change shared statics, such
 * as Engine.FrameStep or network reachability, set them back in finally blocks so the change does
 * not outlive the test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using S = UiManager.Screens;
using TS = TutorialManager.State;

public class StartTests {
    /// <summary>
    /// Expression-bodied, so each access reads the current singleton instead of keeping one across
    /// restarts.
    /// </summary>
    static GameSettings GS => GameSettings.Instance;
    static UiManager UM => UiManager.Instance;

    /// <summary>Saves, restarts on the same save and runs 1 s more (the menu's first switch).</summary>
    static void Restart() {
        GS.SaveAll();
        Boot.Start(sameSave: true);
        Engine.Run(1f);
    }

    /// <summary>
    /// Counts components of type T under the pop-up manager; the default GetComponentsInChildren
    /// overload skips inactive objects, so only pop-ups currently shown are counted.
    /// </summary>
    static int PopUps<T>() => PopUpManager.Instance.GetComponentsInChildren<T>().Length;

    [Fact]
    public void FirstStartCreatesEncryptedSaveAndStartsTutorialRun() {
        Boot.Start();
        var d = Boot.Data;
        // One tuple compares all first-save defaults at once: 0 coins, 10 money, character 0 owned
        // (bought is 1) and equipped.
        Assert.Equal((0, 10, 1, 0), ((int)d.coins, (int)d.money, (int)d.characters[0].bought, (int)d.characterEquipped));
        Assert.True(d.quests.Length >= 6 && d.quests[0].isActive);
        Assert.Equal(TS.Start, d.tutorialState);
        // The save is stored under the AES-encrypted form of the key "savedata", and the next
        // assert checks that nothing sits under the plain key.
        Assert.NotNull(PlayerPrefs.GetString(new AESKrypto().Encrypt("savedata"), null));
        Assert.Null(PlayerPrefs.GetString("savedata", null));
        Assert.True(SceneManager.GetSceneByName("Game").isLoaded);
        Assert.Equal(S.Game, Boot.Screen);
        Assert.False(UM.screenMainMenu.gameObject.activeSelf);
        // While the tutorial is running, Escape must not leave the game screen.
        Boot.Run("key Escape");   // Back is off until the tutorial is done
        Assert.Equal(S.Game, Boot.Screen);
    }

    [Fact]  // friend visits older than 24 h dropped
    public void SecondStartLoadsSaveOntoMainMenuDashboard() {
        Boot.Start();
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Boot.Data.highscore = 42;
        Boot.Data.tutorialState = TS.Done;
        // One visit is 25 h old, past the 24 h cut, and the other is 1 h old; Single then proves
        // that only the newer one survives loading.
        Boot.Data.visitedFriends.Add(new SL_VisitedFriend { lastVisited = now - 25 * 3600 });
        Boot.Data.visitedFriends.Add(new SL_VisitedFriend { lastVisited = now - 3600 });
        Restart();
        Assert.Equal(S.MainMenu, Boot.Screen);
        Assert.Equal(now - 3600, Boot.Data.visitedFriends.Single().lastVisited);
        var shown = Boot.Run("show");
        Assert.Contains("screenMainMenu/highscoreText: 42", shown);
        Assert.Contains("screenMainMenu/questName: " + QuestManager.Instance.GetAllQuests().First(q => q.IsActive).QuestAttributes.title, shown);
        Assert.Contains("screenMainMenu/questCountText: 5/5", shown);
        Assert.Contains("menuBar/moneyText: 10", shown);
    }

    [Fact]  // a save taken mid-run restarts the tutorial; a later step is kept
    public void MidRunTutorialSaveRestartsAtStart() {
        Boot.Start();
        // DefuseBomb is a mid-run step, so loading puts it back to Start on the game screen;
        // Promotion is later, so it moves on to SwitchToCharacters and opens the main menu.
        Boot.Data.tutorialState = TS.DefuseBomb;
        Restart();
        Assert.Equal((TS.Start, S.Game), (Boot.Data.tutorialState, Boot.Screen));
        Boot.Data.tutorialState = TS.Promotion;
        Restart();
        Assert.Equal((TS.SwitchToCharacters, S.MainMenu), (Boot.Data.tutorialState, Boot.Screen));
    }

    [Fact]
    public void MenuOpenedWithoutLoaderLoadsLoaderFirst() {
        // Booting straight into the Menu scene must still create the tagged GameSettings object,
        // and a fresh save still lands on the game screen.
        Boot.Start(scene: "Menu");
        Assert.NotNull(GameObject.FindWithTag("GameSettings"));
        Assert.Equal(S.Game, Boot.Screen);
    }

    [Fact]
    public void BackgroundSavesAndSchedulesFreeLootReminder() {
        Boot.ToMainMenu();
        Boot.Data.coins = 77;
        LootManager.Instance.GetFree();
        // "pause" sends the app to the background; the log must show a full save and the analytics
        // close, and a free-loot reminder scheduled at least 239 s ahead.
        var log = Boot.Run("pause");
        Assert.Contains("Save All", log);
        Assert.Contains("Analytics: close", log);
        Assert.Contains(Notifications.scheduled, n => n.title == "Free loot" && n.delay >= 239);
        Boot.Start(sameSave: true);
        Assert.Equal(77, (int)Boot.Data.coins);
        // Loot taken before the pause stays taken after the restart, just as the coins set before
        // it are kept.
        Assert.False(LootManager.Instance.IsFreeLoot());
    }

    [Fact]
    public void BackOnMainMenuOpensQuitWhoseYesQuitsAndSaves() {
        Boot.ToMainMenu();
        // Each key is followed by a second of waiting so the screen switch finishes; Space on the
        // Quit screen returns to the main menu without quitting.
        Boot.Run("key Escape", "wait 1");
        Assert.Equal(S.Quit, Boot.Screen);
        Boot.Run("key Space", "wait 1");
        Assert.Equal(S.MainMenu, Boot.Screen);
        Boot.Data.coins = 55;
        // The coins are changed after the earlier switches, so finding 55 after the restart proves
        // that the Yes path saves before quitting.
        Boot.Run("key Escape", "wait 1", "tap UiScreenQuit.ExecuteButtonYes");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("QUIT", Boot.Run("quit"));
        Boot.Start(sameSave: true);
        Assert.Equal(55, (int)Boot.Data.coins);
    }

    [Fact]  // each section button opens its screen, Back returns to the main menu
    public void MainMenuButtonsOpenTheirScreensAndBackReturns() {
        Boot.ToMainMenu();
        foreach (var (button, screen) in new[] { ("ExecuteButtonCharacters", S.Characters), ("ExecuteButtonStore", S.Store),
            ("ExecuteButtonQuests", S.Quests), ("ExecuteOptions", S.Options), ("ExecuteProfile", S.Profile),
            ("ExecuteButtonLeaderboard", S.Leaderboards), ("ExecuteButtonDebug", S.Debug), ("ExecuteButtonBarracks", S.Storage) }) {
            // Each tap must log an analytics screen event named after the target screen; Storage
            // is last in the list, so the loop stops there without pressing Back.
            Assert.Contains("Analytics: screen " + screen, Boot.Run("tap UiScreenMainMenu." + button, "wait 1"));
            Assert.Equal(screen, Boot.Screen);
            if (screen == S.Storage) break;   // its cards are the menus' part
            Boot.Run("key Escape", "wait 1");
            Assert.Equal(S.MainMenu, Boot.Screen);
        }
    }

    [Fact]  // a switch blocks input until it is done; a toast shows for its time
    public void SwitchBlocksInputAndToastHides() {
        Boot.ToMainMenu();
        UM.SwitchToScreen(S.Options);
        // The switch to Options has just started, so this Escape falls inside it and is dropped;
        // the screen stays Options.
        Boot.Run("key Escape", "wait 1");
        Assert.Equal(S.Options, Boot.Screen);
        // A 1 s toast is visible at 0.5 s and hidden by 2 s.
        UM.NotifyOnScreen("HELLO", 1f);
        Engine.Run(0.5f);
        Assert.Equal((true, "HELLO"), (UM.screenNotificationObject.activeSelf, UM.screenNotificationText.text));
        Engine.Run(1.5f);
        Assert.False(UM.screenNotificationObject.activeSelf);
    }

    [Fact]
    public void ConnectivityChangeReachesScreenAndRequestsVideo() {
        Boot.ToMainMenu();
        try {
            // Turning the network off must raise the connectivity event, request a rewarded video
            // and clear isInternet.
            var log = Boot.Run("net off");
            Assert.Contains("InternetConnectionChanged:False", log);
            Assert.Contains("Fyber: request rewarded video", log);
            Assert.False(UM.isInternet);
        } finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    [Fact]
    public void SlowFirstRunLowersGraphics() {
        Boot.Start();
        try {
            // Frames of 1/20 s give 20 frames per second for 11 simulated seconds, which must
            // switch off the 60 fps option and set the target rate to 30.
            Engine.FrameStep = 1f / 20;
            GraphicsManager.Instance.TakeFPS(10);
            Engine.Run(11f);
            Assert.False(Boot.Data.options.fps60);
            Assert.Equal(30, Application.targetFrameRate);
        } finally { Engine.FrameStep = 1f / 30; }
    }

    [Fact]
    public void MenuBarCountsUpToNewCoins() {
        Boot.ToMainMenu();
        // The debug screen's add-coins button adds 1 000, shown with a space as the thousands
        // separator, and the tween text shows the gain.
        var shown = Boot.Run("tap UiScreenMainMenu.ExecuteButtonDebug", "wait 1", "tap UiScreenDebug.ExecuteButtonAddCoins", "wait 1", "show");
        Assert.Contains("menuBar/coinsText: 1 000", shown);
        Assert.Contains("menuBar/coinsTweenText: +1 000", shown);
        Assert.Contains("menuBar/rank: 1", shown);
    }

    [Fact]  // Space plays, U queues the notification pop-up, I a voice line; pop-ups go one at a time, Back closes them first
    public void DebugKeysAndPopUpQueue() {
        Boot.ToMainMenu();
        var am = AudioManager.Instance;
        Boot.Run("key I");
        Assert.Same(am.characterSounds[(int)AudioManager.CharacterSoundType.BetterSuit].audioClip, am.characterAudioSource.lastOneShot);
        PopUpManager.Instance.ShowRateUs();
        Boot.Run("key U");
        // With Rate Us open, the notification from U waits in the queue, so only one of the two is
        // counted.
        Assert.Equal((1, 0), (PopUps<UiPopUpRateUs>(), PopUps<UiPopUpNotification>()));
        // The first Escape closes Rate Us (logged as its No) and lets the queued notification
        // appear; the second closes that one.
        Assert.Contains("RateUs-No", Boot.Run("key Escape", "wait 1"));
        Assert.Equal((0, 1), (PopUps<UiPopUpRateUs>(), PopUps<UiPopUpNotification>()));
        Assert.Contains("Notification-No", Boot.Run("key Escape", "wait 1"));
        Assert.False(PopUpManager.Instance.isAnyPopUpVisible);
        Assert.Equal(S.MainMenu, Boot.Screen);
        // Once no pop-up is left, Space goes back to starting a run.
        Boot.Run("key Space", "wait 1");
        Assert.Equal(S.Game, Boot.Screen);
    }

    [Fact]  // a close with no pop-up open, or a second close while one fades out, does nothing
    public void ASecondCloseOrACloseWithNoPopUpLeavesTheQueueAndInputAlone() {
        Boot.ToMainMenu();
        var pm = PopUpManager.Instance;
        // Closing when nothing is open must not leave input blocked.
        pm.ClosePopUp();
        Engine.Run(1f);
        Assert.True(UM.allowInputs);
        pm.ShowRateUs();
        pm.ShowNotification();
        Engine.Run(0.2f);
        pm.ClosePopUp();
        Engine.Run(0.2f);
        // This second close comes 0.2 s into Rate Us fading out and is ignored, so the queued
        // notification survives and stays shown with input allowed.
        pm.ClosePopUp();
        Engine.Run(1.5f);
        Assert.Equal((0, 1), (PopUps<UiPopUpRateUs>(), PopUps<UiPopUpNotification>()));
        Assert.True(pm.isAnyPopUpVisible && UM.allowInputs);
    }

    [Fact]  // rule: the save's value helpers and their defaults
    public void PrefValuesGiveDefaultsAndRoundTrip() {
        Boot.Start();
        // Missing keys give the passed default string for int (5), false, 0 and "-1" for string.
        Assert.Equal((5, false, 0f, "-1"), (GS.GetIntValue("x", true, "5"), GS.GetBoolValue("x", true), GS.GetFloatValue("x", true), GS.GetStringValue("x", true)));
        GS.SetIntValue("i", 7); GS.SetBoolValue("b", true); GS.SetFloatValue("f", 1.5f); GS.SetStringValue("s", "-1");
        Assert.Equal((7, true, 1.5f, "-1"), (GS.GetIntValue("i", true), GS.GetBoolValue("b", true), GS.GetFloatValue("f", true), GS.GetStringValue("s")));
    }
}
