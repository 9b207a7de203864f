/*
 * Menus are driven from a booted main menu: Boot.Run issues host commands (tap, key, swipe,
 * toggle, wait, quit) and managers are also called directly, then the save data, screen and
 * widgets are checked. A suffix like "#2" picks the second of several same-type cards: tapping
 * UiSubPowerUp#1 acts on Cards[0]. Tests often write Boot.Data between commands, such as coins,
 * money, rank or bought flags, because the screens read their state from the save. Promote sends
 * the test to the Promotion screen the way a gate with enough bombs would.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Promotion, barracks, power-ups, characters, quests, options, debug, pop-ups, tutorial menu steps.</summary>
public class MenuTests {
    /// <summary>
    /// Cards reads the Promotion screen's three power-up cards, and Level reads a power-up's saved
    /// level index.
    /// </summary>
    static UiManager UM => UiManager.Instance;
    static UiSubPowerUp[] Cards => UM.screenPromotion.subPowerUps;
    static QuestManager QM => QuestManager.Instance;
    static int Level(PowerUp p) => PowerUpManager.Instance.GetPowerUpData(p).index;
    /// <summary>
    /// This is true when the last one-shot clip played is the sound table's clip for s.
    /// </summary>
    static bool Played(AudioManager.SoundType s) => AudioManager.Instance.soundAudioSource.lastOneShot == AudioManager.Instance.sounds[(int)s].audioClip;

    /// <summary>
    /// Unlike the hazard tests' Menu, this one takes no setting overrides; its strings are host
    /// commands run after the boot.
    /// </summary>
    static void Menu(params string[] commands) {
        Boot.ToMainMenu();
        Boot.Run(commands);
    }

    /// <summary>A gate with enough defused bombs: rank check, then Promotion.</summary>
    static void Promote() {
        // One defused bomb is enough to raise rank 0 to 1 in Check. questScreen false leaves the
        // screen off the path the quest board uses, and 3 s let the screen switch finish.
        Boot.Data.defusedBombs = 1;
        RankPreferences.Instance.Check();
        UM.screenPromotion.questScreen = false;
        UM.SwitchToScreen(UiManager.Screens.Promotion);
        Engine.Run(3f);
    }

    /// <summary>
    /// Index i here is the card that the host addresses as UiCharacterItem#(i+1).
    /// </summary>
    static UiCharacterItem Character(int i) => UM.screenCharacters.characterList[i].GetComponent<UiCharacterItem>();

    [Fact]
    public void RankUpOpensPromotionWithFreeRewardCards() {
        Boot.ToMainMenu();
        Promote();
        Assert.Equal(UiManager.Screens.Promotion, Boot.Screen);
        Assert.Equal(1, (int)Boot.Data.rank);
        Assert.Equal("2", UM.screenPromotion.rankText.text);
        Assert.All(Cards, c => Assert.True(c.currency == Currency.free && c.box.gameObject.activeSelf && c.buyButtonFree.activeSelf));
        Assert.False(UM.screenPromotion.continueButtonFader.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact] // a short balance; a Store trip stores nothing, the cards come back, a quit there stores
    public void TakingARewardRaisesItsPowerUpAndRepricesTheRest() {
        Boot.ToMainMenu();
        Promote();
        Boot.Run("tap UiSubPowerUp#1.ExecuteBuyButton");
        Assert.Equal(1, Level(PowerUp.SniperSlowdown));
        Assert.Equal("LEVEL 1", Cards[0].rewardValue.text);
        Assert.True(Cards[0].isBought && Cards[0].reward.activeSelf && !Cards[0].buyButtonFree.activeSelf);
        Assert.True(Cards[1].currency == Currency.coins && Cards[1].price == 50 && Cards[2].buyButtonCoins.activeSelf);
        Assert.True(UM.screenPromotion.continueButtonFader.GetComponent<CanvasGroup>().blocksRaycasts);
        Boot.Run("tap UiSubPowerUp#2.ExecuteBuyButton", "wait 1");
        Assert.True(Played(AudioManager.SoundType.Wrong));
        Assert.Equal(UiManager.Screens.Store, Boot.Screen);
        Assert.Equal(UiScreenStore.ScreenType.coins, UM.screenStore.shouldSwitchToScreen);
        Assert.False(Cards[1].isBought);
        Assert.Empty(LootManager.Instance.rankRewards);
        Boot.Data.coins = 50;
        Boot.Data.money = 0;
        Boot.Run("tap UiScreenStore.ExecuteButtonBack", "wait 2", "tap UiSubPowerUp#2.ExecuteBuyButton");
        Assert.True(Cards[1].isBought && Cards.All(c => c.gameObject.activeSelf));
        Boot.Run("tap UiSubPowerUp#3.ExecuteBuyButton", "wait 1");
        Assert.Equal(UiManager.Screens.Store, Boot.Screen);
        Assert.Empty(LootManager.Instance.rankRewards);
        Boot.Run("quit");
        Assert.Equal(PowerUp.BarrelSlowdown, Assert.Single(LootManager.Instance.rankRewards).powerUpType);
    }

    [Fact]
    public void ContinueFromQuestsStoresUnboughtRewardsForTheBarracks() {
        Boot.ToMainMenu();
        Promote();
        UM.screenPromotion.questScreen = true;
        Boot.Run("tap UiSubPowerUp#1.ExecuteBuyButton", "tap UiScreenPromotion.ExecuteButtonContinue", "wait 1");
        Assert.Equal(UiManager.Screens.Quests, Boot.Screen);
        var stored = LootManager.Instance.rankRewards;
        Assert.Equal(2, stored.Count);
        Assert.Equal((RankPreferences.RewardType.Coins, 100), (stored[0].rewardType, (int)stored[0].rewardAmount));
        Assert.Equal((RankPreferences.RewardType.PowerUp, PowerUp.BarrelSlowdown), (stored[1].rewardType, stored[1].powerUpType));
    }

    [Fact]
    public void BarracksOpensAStoredRewardFreeOnceThenWaitsForTheTimer() {
        Boot.ToMainMenu();
        LootManager.Instance.rankRewards.Add(new SL_RankReward { rewardType = RankPreferences.RewardType.Coins, rewardAmount = 100 });
        LootManager.Instance.rankRewards.Add(new SL_RankReward { rewardType = RankPreferences.RewardType.PowerUp, powerUpType = PowerUp.Magnet });
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonBarracks", "wait 1");
        var cards = UM.screenStorage.subPowerUps;
        Assert.True(cards[0].gameObject.activeSelf && cards[1].gameObject.activeSelf && !cards[2].gameObject.activeSelf);
        Assert.All(cards.Take(2), c => Assert.Equal(Currency.free, c.currency));
        Boot.Run("tap UiSubPowerUp#2.ExecuteBuyButton");
        Assert.Equal(100, (int)Boot.Data.coins);
        Assert.Equal("+100", cards[1].rewardValue.text);
        Assert.Single(LootManager.Instance.rankRewards);
        Assert.False(LootManager.Instance.IsFreeLoot());
        Assert.True(cards[0].currency == Currency.money && cards[0].price == 5);
        Boot.Run("wait 3");
        Assert.True(cards[1].chest.activeSelf && !cards[1].buyButtonMoney.activeSelf);   // one reward left for two cards
        Assert.Contains("tap blocked", Boot.Run("tap UiSubPowerUp#2.ExecuteBuyButton"));
        Boot.Run("tap UiSubPowerUp#1.ExecuteBuyButton");
        Assert.Equal(5, (int)Boot.Data.money);
        Assert.Equal(1, Level(PowerUp.Magnet));
        Boot.Run("key Escape", "wait 1");
        Assert.Matches(@"^(4:00:00|3:59:\d\d)$", UM.screenMainMenu.barracksTimer.text);
        Boot.Data.nextFreeLootTime = GameSettings.Instance.GetActualTimeInSeconds() - 1;
        // One engine step is enough for the main menu to see that the free-loot time has passed
        // and show its badge.
        Engine.Step();
        Assert.True(LootManager.Instance.IsFreeLoot() && UM.screenMainMenu.barracksFree.activeSelf);
    }

    [Fact]
    public void PowerUpCollectionShowsOwnedLevelsOnPages() {
        Boot.ToMainMenu();
        PowerUpManager.Instance.LevelUp(PowerUp.CarsSlowdown);
        PowerUpManager.Instance.LevelUp(PowerUp.Magnet);
        PowerUpManager.Instance.LevelUp(PowerUp.Magnet);
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonBarracks", "wait 1", "tap UiScreenStorage.ExecuteButtonPowerUps", "wait 1");
        Assert.Equal(UiManager.Screens.PowerUps, Boot.Screen);
        Assert.Equal("Unlocked 3 / 18", UM.screenStorage.allPowerUpCardDescription.text);
        var slots = UM.screenPowerUps.container.GetComponentsInChildren<UiSubPowerUp>(true);
        Assert.Equal(("CarsSlowdown", "LEVEL 1"), (slots[0].rewardName.text, slots[0].rewardValue.text));
        Assert.Equal(("Magnet", "LEVEL 2"), (slots[1].rewardName.text, slots[1].rewardValue.text));
        Assert.True(slots[2].questionMark.activeSelf && !slots[2].reward.activeSelf);
        Boot.Run("tap UiScreenPowerUps.ExecuteButtonArrowRight", "tap UiScreenPowerUps.ExecuteButtonArrowRight", "tap UiScreenPowerUps.ExecuteButtonArrowRight");
        Assert.Equal(-3000f, UM.screenPowerUps.tween.to.x);
        Assert.False(UM.screenPowerUps.arrowRight.activeSelf);
    }

    [Fact]
    public void CharacterCardsShowTheirStatesOnPages() {
        Menu("tap UiScreenMainMenu.ExecuteButtonCharacters", "wait 1");
        Assert.True(Character(0).buttonEquipped.activeSelf);
        Assert.True(Character(1).buttonBuyFree.activeSelf && Character(1).mainButton.interactable);
        Assert.True(Character(2).buttonNeedPrevious.activeSelf && !Character(2).mainButton.interactable);
        Assert.True(Character(3).lockedObject.activeSelf);
        Boot.Run("swipe left");
        Assert.Equal(-1500f, UM.screenCharacters.tween.to.x);
        Assert.True(UM.screenCharacters.arrowLeft.activeSelf);
    }

    [Fact]
    public void AffordableCharacterIsBoughtAndEquippedAShortBalanceOpensTheStore() {
        Menu("tap UiScreenMainMenu.ExecuteButtonCharacters", "wait 1", "tap UiCharacterItem#2.ExecuteButtonBuy");
        Assert.Equal(1, (int)Boot.Data.characterEquipped);
        Assert.Equal(1, (int)Boot.Data.characters[1].bought);
        Assert.True(Character(1).buttonEquipped.activeSelf && Character(0).boughtObject.activeSelf);
        Assert.True(Character(2).buttonBuyMoney.activeSelf);   // early access: rank 0 for a rank-2 character
        Boot.Data.money = 39;
        Boot.Run("tap UiCharacterItem#3.ExecuteButtonBuy", "wait 1");
        Assert.True(Played(AudioManager.SoundType.Wrong));
        Assert.Equal(UiManager.Screens.Store, Boot.Screen);
        Assert.Equal(UiScreenStore.ScreenType.money, UM.screenStore.shouldSwitchToScreen);
        Assert.Equal((39, 1), ((int)Boot.Data.money, (int)Boot.Data.characterEquipped));
    }

    [Fact] // back from a run, the hint points at an affordable new character on that visit
    public void TheCharacterHintShowsOnTheVisitItIsDue() {
        Boot.ToMainMenu();
        Boot.Data.rank = 2;
        Boot.Data.characters[1].bought = 1;   // the third character is unlocked, and affordable
        Boot.Data.coins = 1000;
        UM.SwitchToScreen(UiManager.Screens.Aftermatch);
        Boot.Run("wait 1", "tap UiScreenAftermatch.ExecuteButtonContinue", "wait 1");
        Assert.Equal(UiManager.Screens.MainMenu, Boot.Screen);
        Assert.Equal(UM.tutorial.tutorialSwitchToCharacters.transform, UM.screenMainMenu.buttonCharacters.parent);
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonCharacters", "wait 1");
        Assert.True(Boot.Data.characters[2].isNotified);
        Boot.Data.rank = 3;
        Boot.Data.characters[3].bought = 1;   // the fifth is unlocked too: the hint is the fifth's, the third was told
        Boot.Data.coins = 2000;
        Boot.Run("tap UiScreenCharacters.ExecuteButtonHome", "wait 1", "tap UiScreenMainMenu.ExecuteButtonCharacters", "wait 1");
        Assert.True(Boot.Data.characters[4].isNotified);
    }

    [Fact] // CharacterPreferences.State
    public void CharacterStateFollowsRankAndPurchases() {
        Boot.ToMainMenu();
        var cp = CharacterPreferences.Instance;
        Assert.Equal(new[] { "Equipped", "Unlocked", "NeedPrevious", "Locked" }, Enumerable.Range(0, 4).Select(i => cp.State(i).ToString()));
        Boot.Data.characters[1].bought = 1;
        Assert.Equal(CharacterPreferences.StateType.EarlyAccess, cp.State(2));
        Boot.Data.rank = 1;
        Assert.Equal(CharacterPreferences.StateType.Unlocked, cp.State(2));
        Assert.Equal(CharacterPreferences.StateType.NeedPrevious, cp.State(3));
        Boot.Data.characterEquipped = 1;
        Assert.Equal((CharacterPreferences.StateType.Bought, CharacterPreferences.StateType.Equipped), (cp.State(0), cp.State(1)));
    }

    [Fact]
    public void QuestBoardShowsTheActiveQuestAndSkipChargesItsPrice() {
        Menu("tap UiScreenMainMenu.ExecuteButtonQuests", "wait 1");
        var s = UM.screenQuests;
        Assert.Equal(("Walker", "5/5", "0%"), (s.questCards[1].questName.text, s.questCountText.text, s.uiQuestRewardCard.progressText.text));
        Assert.False(s.uiQuestRewardCard.button.interactable);
        Boot.Run("tap UiQuestCard#2.ExecuteBuyButton", "wait 2");
        Assert.Equal(5, (int)Boot.Data.money);
        Assert.True(QM.quests[0].IsCompleted && !QM.quests[0].IsActive && !QM.quests[0].IsDone);
        Assert.Equal(("Saver", "4/5"), (s.questCards[0].questName.text, s.questCountText.text));
        Boot.Data.money = 4;
        Boot.Run("tap UiQuestCard#1.ExecuteBuyButton", "wait 1");
        Assert.Equal(UiManager.Screens.Store, Boot.Screen);
        Assert.False(QM.quests[1].IsCompleted);
    }

    [Fact]
    public void ClaimGivesTheRewardsRanksUpAndQueuesTheNextQuest() {
        Boot.ToMainMenu();
        QM.IncreaseValue(Quest.Type.Moves, 50);   // a run's moves, then back to the main menu
        UM.SwitchToScreen(UiManager.Screens.MainMenu);
        Boot.Run("wait 1", "tap UiScreenMainMenu.ExecuteButtonQuests", "wait 1");
        Assert.True(UM.screenQuests.uiQuestRewardCard.button.interactable);
        Boot.Run("tap UiQuestRewardCard.ExecuteButtonClaim", "wait 3");
        Assert.Equal((50, 1, 0), ((int)Boot.Data.coins, (int)Boot.Data.rank, (int)Boot.Data.defusedBombs));
        Assert.True(QM.quests[1].IsActive && !QM.quests[0].IsActive);
        var next = QM.FromUnixTime(QM.quests[5].unlockTime) - DateTime.UtcNow;
        Assert.Equal(120, Math.Round(next.TotalMinutes));
        Assert.Equal(UiManager.Screens.Promotion, Boot.Screen);
        Boot.Run("tap UiScreenPromotion.ExecuteButtonContinue", "wait 1");
        Assert.Equal(UiManager.Screens.Quests, Boot.Screen);
    }

    [Fact] // QuestManager unlock
    public void LockedQuestUnlocksWhenItsTimeHasPassed() {
        Menu("tap UiScreenMainMenu.ExecuteButtonQuests", "wait 1");
        foreach (var q in QM.quests.Take(5)) { q.IsActive = false; q.IsCompleted = true; }
        QM.SetNextQuest();
        Assert.True(QM.quests[5].unlockTime > 0 && !QM.quests.Any(q => q.IsActive));
        Boot.Run("tap UiScreenQuests.ExecuteButtonContinue", "wait 1", "tap UiScreenMainMenu.ExecuteButtonQuests", "wait 1");
        Assert.Matches(@"^(1H 59M|2H 0M) \d+S$", UM.screenQuests.uiQuestRewardCard.time.text);
        QM.quests[5].unlockTime = QM.ToUnixTime(DateTime.UtcNow) - 1;
        Boot.Run("wait 1");
        Assert.True(QM.quests[5].IsUnlocked && QM.quests[5].IsActive);
        Assert.Equal("Grenadier spotter", UM.screenQuests.questCards[1].questName.text);
    }

    [Fact] // QuestManager: a skip or timed unlocks in one frame make at most one quest active
    public void AtMostOneQuestBecomesActive() {
        Boot.ToMainMenu();
        foreach (var q in QM.quests) { q.IsActive = false; q.unlockTime = 0; }
        QM.SetNextQuest();
        Assert.Single(QM.quests, q => q.IsActive);
        foreach (var q in QM.quests) { q.IsActive = false; q.unlockTime = QM.ToUnixTime(DateTime.UtcNow) - 1; }
        QM.Update();
        Assert.Single(QM.quests, q => q.IsActive);
    }

    [Fact] // QuestManager repeat cycle
    public void WhenEveryQuestIsDoneTheQuestsFromTheSixthReopen() {
        Boot.ToMainMenu();
        foreach (var q in QM.quests) { q.IsCompleted = true; q.IsActive = false; }
        QM.quests[8].IsCompleted = false;
        QM.quests[8].IsActive = true;
        Boot.Data.stats.metGrenadiers = 2;
        QM.SkipQuest();
        Assert.True(QM.quests[5].IsActive);
        Assert.Equal(0, (int)Boot.Data.stats.metGrenadiers);
        Assert.All(QM.quests.Skip(5), q => Assert.False(q.IsCompleted));
        Assert.All(QM.quests.Take(5), q => Assert.True(q.IsCompleted));
    }

    [Fact]
    public void OptionsToggleSoundMusicFpsAndControlsAndAreSaved() {
        Menu("tap UiScreenMainMenu.ExecuteOptions", "wait 1");
        var o = UM.screenOptions;
        Assert.Equal(("SOUNDS: ON", "MUSIC: ON", "60 FPS"), (o.soundsButtonText.text, o.musicButtonText.text, o.fpsButtonText.text));
        bool dpad = Boot.Data.options.dpad;
        Boot.Run("toggle UiScreenOptions.toggleSound ExecuteButtonSound", "toggle UiScreenOptions.toggleMusic ExecuteButtonMusic",
            "toggle UiScreenOptions.toggleFps ExecuteButtonFps", "tap UiScreenOptions.ExecuteButtonControls");
        Assert.Equal(("SOUNDS: OFF", "MUSIC: OFF", "30 FPS"), (o.soundsButtonText.text, o.musicButtonText.text, o.fpsButtonText.text));
        Assert.True(AudioManager.Instance.soundAudioSource.mute && AudioManager.Instance.musicAudioSource.mute);
        Assert.Equal((0, 30), (QualitySettings.GetQualityLevel(), Application.targetFrameRate));
        Assert.Equal(!dpad ? 1f : 0.3f, o.canvasDpad.alpha);
        Boot.Run("quit");
        Boot.Start(sameSave: true);
        var opt = Boot.Data.options;
        Assert.True(!opt.sound && !opt.music && !opt.fps60 && opt.dpad == !dpad);
    }

    [Fact]
    public void DebugScreenChangesCurrencyConsumablesAndValues() {
        Menu("tap UiScreenMainMenu.ExecuteButtonDebug", "wait 1");
        var d = UM.screenDebug;
        Assert.Equal(("1000", "0", "firstLevelDifficulty: 1"), (d.inputCoins.text, d.empCount.text, d.debugValueChanger[0].valueText.text));
        Assert.False(d.empButtonLeft.interactable);
        Boot.Run("tap UiScreenDebug.ExecuteButtonAddCoins", "tap UiScreenDebug.ExecuteButtonAddMoney", "tap UiScreenDebug.ExecuteEmp 1",
            "tap UiScreenDebug.ExecuteFlash -1", "tap UIDebugValueChanger.ExecuteChange 1");
        Assert.Equal((1000, 1010, 1, 0), ((int)Boot.Data.coins, (int)Boot.Data.money, (int)Boot.Data.empCount, (int)Boot.Data.flashCount));
        Assert.Equal(2, GameSettings.Instance.firstLevelDifficulty);
        Assert.Equal("firstLevelDifficulty: 2", d.debugValueChanger[0].valueText.text);
        Boot.Data.empCount = 99;
        Boot.Run("tap UiScreenDebug.ExecuteEmp 1");
        Assert.Equal(99, (int)Boot.Data.empCount);
        Assert.False(d.empButtonRight.interactable);
        d.inputCoins.text = "x";
        Assert.Contains("FormatException", Boot.Run("tap UiScreenDebug.ExecuteButtonAddCoins"));
        d.qualityDropdown.value = 0;
        Boot.Run("tap UiScreenDebug.OnQualityChanged");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void ResetDataStartsOverAsAFirstStart() {
        Menu("tap UiScreenMainMenu.ExecuteButtonDebug", "wait 1", "tap UiScreenDebug.ExecuteButtonAddCoins", "tap UiScreenDebug.ExecuteButtonResetData", "wait 2");
        Assert.Equal((0, 10), ((int)Boot.Data.coins, (int)Boot.Data.money));
        Assert.Equal(TutorialManager.State.Start, TutorialManager.Instance.state);
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);
        Assert.Single(Engine.Objects, g => g.GetComponent<QuestManager>() != null);
    }

    [Fact]
    public void RateUsAfterTheThirdHighscoreAndNotificationPopUp() {
        Boot.ToMainMenu();
        Boot.Data.dialogs.showed_rate = 2;   // a run's third new highscore
        var log = Boot.Run("tap UiScreenMainMenu.ExecuteOptions", "wait 1", "key Escape", "wait 1");
        Assert.Equal(3, Boot.Data.dialogs.showed_rate);
        Assert.True(PopUpManager.Instance.isAnyPopUpVisible);
        log = Boot.Run("tap UiPopUpRateUs.ExecuteRateUs", "wait 1");
        Assert.Contains("popup RateUs-Yes", log);
        Assert.Contains("open market://details?id=", log);
        Assert.DoesNotContain("RateUs-No", log);
        Assert.False(PopUpManager.Instance.isAnyPopUpVisible);
        log = Boot.Run("key U", "tap UiPopUpNotification.ExecuteYes", "wait 1");
        Assert.Contains("popup Notification-Yes", log);
        Assert.Contains("Notifications: ask permission", log);
        Assert.DoesNotContain("Notification-No", log);
        Assert.Null(UnityEngine.Object.FindObjectOfType<UiPopUp>());
    }

    [Fact]
    public void TutorialPromotionStepLiftsTheRewardCards() {
        Boot.Start();
        TutorialManager.Instance.state = TutorialManager.State.DefuseBomb;   // the tutorial bomb's step
        Promote();
        Assert.Equal(TutorialManager.State.Promotion, TutorialManager.Instance.state);
        Assert.All(Cards, c => Assert.Equal(UM.tutorial.tutorialPromotion.transform, c.transform.parent));
        Boot.Run("tap UiSubPowerUp#1.ExecuteBuyButton", "tap UiScreenPromotion.ExecuteButtonContinue", "wait 1");
        Assert.Equal(UiManager.Screens.Game, Boot.Screen);
        Assert.Equal(TutorialManager.State.Promotion, TutorialManager.Instance.state);
        Assert.All(Cards, c => Assert.NotEqual(UM.tutorial.tutorialPromotion.transform, c.transform.parent));
    }

    [Fact]
    public void TutorialGoesToCharactersAndEndsWithTheFirstPurchase() {
        Boot.ToMainMenu();
        TutorialManager.Instance.state = TutorialManager.State.Promotion;   // the tutorial run has ended
        UM.SwitchToScreen(UiManager.Screens.MainMenu);
        Boot.Run("wait 1");
        Assert.Equal(TutorialManager.State.SwitchToCharacters, TutorialManager.Instance.state);
        Assert.Equal(UM.tutorial.tutorialSwitchToCharacters.transform, UM.screenMainMenu.buttonCharacters.parent);
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonCharacters", "wait 1");
        Assert.Equal(TutorialManager.State.BuyCharacter, TutorialManager.Instance.state);
        Assert.Equal(UM.tutorial.tutorialBuyCharacter.transform, UM.screenCharacters.characterList[1].parent);
        Boot.Run("tap UiCharacterItem#2.ExecuteButtonBuy", "wait 1");
        Assert.Equal(TutorialManager.State.Done, TutorialManager.Instance.state);
        Assert.Equal(UM.screenCharacters.container, UM.screenCharacters.characterList[1].parent);
    }

    [Fact] // RankPreferences.Check
    public void RankRisesOnlyAtItsBombCountAndNotPastTheLastRank() {
        Boot.ToMainMenu();
        var r = RankPreferences.Instance;
        r.Check();
        Assert.Equal(0, r.currentRank);
        Boot.Data.defusedBombs = 1;
        r.Check();
        Assert.Equal((1, 0), (r.currentRank, r.currentDefusedBombs));
        Boot.Data.rank = r.rankCount;
        Boot.Data.defusedBombs = 1000;
        r.Check();
        Assert.Equal((r.rankCount, 1000), (r.currentRank, r.currentDefusedBombs));
        r.Check(true);
        Assert.Equal(r.rankCount + 1, r.currentRank);
    }

    [Fact] // PowerUpManager.LevelUp at the last level
    public void ARewardAtTheLastLevelGivesNothingMore() {
        Boot.ToMainMenu();
        Assert.True(PowerUpManager.Instance.LevelUp(PowerUp.SniperSlowdown));
        Assert.True(PowerUpManager.Instance.LevelUp(PowerUp.SniperSlowdown));
        Assert.False(PowerUpManager.Instance.LevelUp(PowerUp.SniperSlowdown));
        Promote();
        Boot.Run("tap UiSubPowerUp#1.ExecuteBuyButton");
        Assert.Equal(2, Level(PowerUp.SniperSlowdown));
        Assert.True(Cards[0].isBought && Cards[1].price == 50);
    }
}
