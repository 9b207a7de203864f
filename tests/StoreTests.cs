/*
 * Exercises the store, in-app purchases, the game server's leaderboards and the profile screen
 * from the main menu. Menu boots onto the main menu with the tutorial done and then runs scripted
 * commands. Post sends JSON to a server route through one shared HttpClient and blocks on the
 * reply; Player uses it to register rival players with highscores so the boards have other
 * entries. StandInStore.PayNext decides whether the next store request pays, and Lines reads the
 * names a leaderboard is showing. Changes to Facebook login or to the server URL are undone in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using CompleteProject;
using Facebook.Unity;
using GooglePlayGames;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Store, in-app purchases, leaderboards from the game server, profile.</summary>
public class StoreTests {
    /// <summary>
    /// A single client is reused by every request in these tests.
    /// </summary>
    static readonly HttpClient http = new HttpClient();
    static UiManager UM => UiManager.Instance;
    static UiScreenStore Store => UM.screenStore;
    static UiScreenLeaderboards Board => UM.screenLeaderboards;
    static UiScreenProfile Profile => UM.screenProfile;
    /// <summary>
    /// The store card on the i-th entry of a store page list.
    /// </summary>
    static UiStoreCard Card(List<RectTransform> page, int i) => page[i].GetComponent<UiStoreCard>();

    /// <summary>Main menu on a save whose tutorial is done, then the commands.</summary>
    static void Menu(params string[] commands) {
        Boot.ToMainMenu();
        Boot.Run(commands);
    }

    /// <summary>
    /// The route is appended directly to serverUrl, and the call blocks on Result twice (send, then
    /// read) before parsing the whole reply as one JSON object.
    /// </summary>
    static JObject Post(string route, object body) => JObject.Parse(http.PostAsync(DatabaseHandler.Instance.serverUrl + route,
        new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);

    /// <summary>Another player on the server, with a highscore; returns its name.</summary>
    static string Player(int score, string country = "us", string fbId = null) {
        // player/start returns the new player's id, secret and name; the highscore is then posted
        // with those credentials, character 1 and an optional Facebook id.
        var p = Post("player/start", new { country });
        Post("player/highscore", new { id = (int)p["id"], secret = (string)p["secret"], score, characterID = 1, fbId });
        return (string)p["name"];
    }

    /// <summary>Names on the shown leaderboard lines, top first, and the highlighted one.</summary>
    static List<string> Lines(out string own) {
        var extra = Board.scrollContent.GetComponentsInChildren<UiLeaderboardLine>();
        // Only scroll lines can count as the player's own: the first one with its background
        // active, or null when none is highlighted.
        own = extra.FirstOrDefault(l => l.background.activeSelf)?.name.text;
        // The three fixed top lines are included only if active and come before the scroll lines,
        // so the list reads top first.
        return new[] { Board.uiLine1, Board.uiLine2, Board.uiLine3 }.Where(l => l.gameObject.activeSelf).Concat(extra).Select(l => l.name.text).ToList();
    }

    [Fact]
    public void StoreOpensOnCoinsWithStorePricesAndPagesBothWays() {
        Menu("tap UiScreenMainMenu.ExecuteButtonStore", "wait 1");
        Assert.True(Store.isLoaded);
        Assert.Equal(Store.coinsRT, Store.grid.GetRTItems());
        // The first coin card rewards 500, and the first money card shows the store's price.
        Assert.Equal("500", Card(Store.coinsRT, 0).rewardText.text);
        Assert.Equal("$0.01", Card(Store.moneyRT, 0).priceText.text);
        Boot.Run("tap UiScreenStore.ExecuteButtonRight");
        Assert.Equal(Store.moneyRT, Store.grid.GetRTItems());
        // Starting from the money page, a swipe right followed by the left arrow ends on the gear
        // page.
        Boot.Run("swipe right", "tap UiScreenStore.ExecuteButtonLeft");
        Assert.Equal(Store.gearRT, Store.grid.GetRTItems());
    }

    [Fact]
    public void CoinsBoughtForMoneyAreSavedAndTooLittleMoneyTurnsToMoneyPage() {
        Menu("tap UiScreenMainMenu.ExecuteButtonStore", "wait 1");
        // Starting from 10 money, the first coin card costs all of it for 500 coins; the second
        // cannot be afforded, so the store turns to the money page.
        Card(Store.coinsRT, 0).ExecuteButtonPay();
        Card(Store.coinsRT, 1).ExecuteButtonPay();
        Engine.Run(1f);
        Assert.Equal(Store.moneyRT, Store.grid.GetRTItems());
        Boot.Start(sameSave: true);
        Assert.Equal(500, (int)Boot.Data.coins);
        Assert.Equal(0, (int)Boot.Data.money);
    }

    [Fact]
    public void MoneyPurchaseGrantsOnlyWhenTheStorePays() {
        Menu("tap UiScreenMainMenu.ExecuteButtonStore", "wait 1");
        int emp = Boot.Data.empCount, flash = Boot.Data.flashCount;
        // Without PayNext the store does not pay, so money stays at the starting 10.
        Card(Store.moneyRT, 0).ExecuteButtonPay();
        Assert.Equal(10, (int)Boot.Data.money);
        StandInStore.PayNext = true;
        // PayNext is used up by one paying purchase, as the assert on it further down shows; the
        // first tap here adds 10 money and the second adds nothing.
        Card(Store.moneyRT, 0).ExecuteButtonPay();
        Card(Store.moneyRT, 0).ExecuteButtonPay();
        StandInStore.PayNext = true;
        Card(Store.gearRT, 1).ExecuteButtonPay();
        Assert.Equal(20, (int)Boot.Data.money);
        // The paid gear card adds 3 of each item without spending money; the two paid purchases
        // together bring usdSpent to 3.
        Assert.Equal((emp + 3, flash + 3), ((int)Boot.Data.empCount, (int)Boot.Data.flashCount));
        Assert.Equal(3, (int)Boot.Data.usdSpent);
    }

    [Fact]
    public void GearConvertedForMoney() {
        Menu("tap UiScreenMainMenu.ExecuteButtonStore", "wait 1");
        Boot.Data.money = 30;
        int emp = Boot.Data.empCount, flash = Boot.Data.flashCount;
        // The first gear card costs 20 money: 30 drops to 10, and 2 of each item are added.
        Card(Store.gearRT, 0).ExecuteButtonPay();
        Assert.Equal(10, (int)Boot.Data.money);
        Assert.Equal((emp + 2, flash + 2), ((int)Boot.Data.empCount, (int)Boot.Data.flashCount));
    }

    [Fact] // the run's end reached through UiManager's switch, as GameMaster does
    public void AftermatchCoinOfferBuysCoins() {
        Menu("tap UiScreenMainMenu.ExecuteButtonStore", "wait 1");
        // The store screen is left through the same switch used at a run's end; card 3 on the
        // aftermatch screen is a 500-coin offer.
        UM.SwitchToScreen(UiManager.Screens.Aftermatch);
        Engine.Run(1f);
        var offer = UM.screenAftermatch.cards[3].GetComponent<UiStoreCard>();
        Assert.Equal("500", offer.rewardText.text);
        offer.ExecuteButtonPay();
        // The offer is paid from the starting 10 money, leaving 500 coins and 0 money.
        Assert.Equal((500, 0), ((int)Boot.Data.coins, (int)Boot.Data.money));
    }

    [Fact]
    public void LeaderboardButtonFetchesServerRecordsAndHighlightsOwnLine() {
        Menu();
        string top = Player(900000);
        Player(800000); Player(700000);
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonLeaderboard", "wait 1");
        var names = Lines(out string own);
        // The shown names must match the fetched leaderboard in order, and the three stronger
        // rivals put the top player above the highlighted own line.
        Assert.Equal(LeaderboardData.Instance.leaderboard.Select(r => r.name), names);
        Assert.Equal("1.", Board.uiLine1.rank.text);
        Assert.Equal(Boot.Data.playerName, own);
        Assert.True(names.IndexOf(own) > names.IndexOf(top));
    }

    [Fact]
    public void LocalKeepsOwnCountryAndFriendsComeWithFacebookLogin() {
        Menu();
        // The German rival's 2 000 000 tops the global board; the second rival shares the player's
        // country and carries a Facebook id listed as a friend.
        string abroad = Player(2000000, "de"), friend = Player(5, "us", "fb-friend");
        FB.StandInFriendIds = new List<string> { "fb-friend" };
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonLeaderboard", "wait 1");
        Assert.Equal(abroad, Lines(out _)[0]);
        // The first right arrow shows the local board, which keeps the player's own country and
        // drops the German rival.
        Boot.Run("tap UiScreenLeaderboards.ExecuteRightArrow");
        Assert.DoesNotContain(abroad, Lines(out _));
        Assert.Contains(Boot.Data.playerName, Lines(out _));
        // The second right arrow opens the friends board: empty, with the login button shown,
        // until Facebook login and the friends toggle fill it with the friend followed by the
        // player.
        Boot.Run("tap UiScreenLeaderboards.ExecuteRightArrow");
        Assert.Equal("PHOTO", Board.titleCountry.text);
        Assert.Empty(Lines(out _));
        Assert.True(Board.facebookButton.activeSelf);
        try {
            Boot.Run("tap UiScreenLeaderboards.ExecuteFacebookLogin", "tap UiScreenLeaderboards.ExecuteToggleFriends");
            Assert.Equal(new[] { friend, Boot.Data.playerName }, Lines(out _));
            Assert.False(Board.facebookButton.activeSelf);
        } finally { FB.LogOut(); }
    }

    [Fact]
    public void TouchStopsAutoScrollToOwnLine() {
        Menu();
        Player(900000); Player(800000); Player(700000);
        // Moving the viewport bottom to 500 puts the own line below the view, so the board starts
        // scrolling towards it; after half a second the content must be between 1 and 500.
        Board.viewportBottom.localPosition = new Vector3(0, 500, 0);   // own line below the view, as the layout places it
        Boot.Run("tap UiScreenMainMenu.ExecuteButtonLeaderboard", "wait 0.5");
        Assert.InRange(Board.scrollContent.localPosition.y, 1f, 500f);   // scrolling up to it
        // Pressing the board must stop the auto-scroll, so the position is unchanged one second
        // later.
        Boot.Run("tap UiScreenLeaderboards.OnLeaderboardPress");
        float y = Board.scrollContent.localPosition.y;
        Engine.Run(1f);
        Assert.Equal(y, Board.scrollContent.localPosition.y);
    }

    [Fact]
    public void ProfileShowsNameAndFacebookLoginInvitesAndLogout() {
        Menu("tap UiScreenMainMenu.ExecuteProfile", "wait 1");
        Assert.Equal(Boot.Data.playerName, Profile.profileInputField.text);
        Assert.Equal(("LOGIN", false), (Profile.facebookButtonText.text, Profile.friendsObject.activeSelf));
        try {
            // The same button logs in and logs out; the finally tap logs out again even if an
            // assert fails.
            Boot.Run("tap UiScreenProfile.ExecuteButtonFacebook");
            Assert.Equal(("LOGOUT", true, true), (Profile.facebookButtonText.text, Profile.friendsObject.activeSelf, Profile.facebookProfileObject.activeSelf));
            Assert.Contains("Facebook invite: sent", Boot.Run("tap UiScreenProfile.ExecuteButtonFriends"));
        } finally { Boot.Run("tap UiScreenProfile.ExecuteButtonFacebook"); }
        Assert.Equal(("LOGIN", false), (Profile.facebookButtonText.text, Profile.friendsObject.activeSelf));
    }

    [Fact]
    public void FreeNicknameIsStored() {
        Menu("tap UiScreenMainMenu.ExecuteProfile", "wait 1");
        // A random name, N followed by 8 hex digits, keeps runs against the same server from
        // clashing.
        string name = "N" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Boot.Run("text UiScreenProfile.profileInputField " + name);
        Assert.Equal("NICKNAME SUCCESSFULLY CHANGED", UM.screenNotificationText.text);
        Boot.Start(sameSave: true);
        Assert.Equal(name, Boot.Data.playerName);
    }

    [Fact]
    public void TakenOrInvalidNicknameIsRefusedAndFieldReset() {
        Menu("tap UiScreenMainMenu.ExecuteProfile", "wait 1");
        string mine = Boot.Data.playerName, other = Player(0);
        // A name the server already holds is refused and the field goes back to the current name.
        Boot.Run("text UiScreenProfile.profileInputField " + other);
        Assert.Equal(("NICKNAME ALREADY TAKEN", mine), (UM.screenNotificationText.text, Profile.profileInputField.text));
        Boot.Run("text UiScreenProfile.profileInputField bad name!");
        Assert.Equal(("CHARACTERS NOT ALLOWED", mine), (UM.screenNotificationText.text, Boot.Data.playerName));
        string url = DatabaseHandler.Instance.serverUrl;
        // An unreachable port makes the request fail, which reports the same taken-name message;
        // the URL is set back in finally.
        DatabaseHandler.Instance.serverUrl = "http://127.0.0.1:1/";   // unreachable: the request fails
        try { Boot.Run("text UiScreenProfile.profileInputField Unreached1"); } finally { DatabaseHandler.Instance.serverUrl = url; }
        Assert.Equal("NICKNAME ALREADY TAKEN", UM.screenNotificationText.text);
        string name = "N" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Boot.Run("text UiScreenProfile.profileInputField " + name);
        Assert.Equal(name, Boot.Data.playerName);
    }

    [Fact]
    public void GoogleSignOutAndInAndItsAchievementsAndLeaderboard() {
        Menu("tap UiScreenMainMenu.ExecuteProfile", "wait 1");
        var log = Boot.Run("tap UiScreenProfile.ExecuteButtonAchievements", "tap UiScreenProfile.ExecuteButtonLeaderboards");
        Assert.Contains("PlayGames: ShowAchievementsUI", log);
        Assert.Contains("PlayGames: ShowLeaderboardUI LEADERBOARD_ID", log);
        // With Google signed out, a score report must not reach Play Games, and the achievements
        // button signs in again instead of opening its UI.
        Boot.Run("tap UiScreenProfile.ExecuteButtonGoogle");
        Assert.Equal(("Login", false), (Profile.googleText.text, SocialManager.Instance.isSignedIn));
        SocialManager.Instance.ReportScoreProgress(777);
        Assert.NotEqual(777, PlayGamesPlatform.Instance.scores.GetValueOrDefault("LEADERBOARD_ID"));
        log = Boot.Run("tap UiScreenProfile.ExecuteButtonAchievements");
        Assert.DoesNotContain("ShowAchievementsUI", log);
        Assert.Equal(("Logout", true), (Profile.googleText.text, SocialManager.Instance.isSignedIn));
    }

    [Fact] // the highscore that GameMaster sends at a run's end reaches the server and Play Games
    public void DoneQuestsReportedOnSignInAndHighscoreReported() {
        Menu();
        // Signing in reports quest 1's completion as achievement 02 at 100.
        QuestManager.Instance.quests[1].IsDone = true;
        SocialManager.Instance.SignIn();
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_02"]);
        Boot.Data.highscore = 4321;
        SocialManager.Instance.ReportScoreProgress(Boot.Data.highscore);
        // The coroutines run on GameMaster; the update is sent and given 0.2 s before the fetch,
        // so the fetched board carries the new score.
        GameMaster.Instance.StartCoroutine(DatabaseHandler.Instance.IE_RequestUpdateLeaderboard(Boot.Data.highscore));
        Engine.Run(0.2f);
        GameMaster.Instance.StartCoroutine(DatabaseHandler.Instance.IE_RequestLeaderboard());
        Engine.Run(0.2f);
        Assert.Equal(4321, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID"]);
        Assert.Equal(4321, LeaderboardData.Instance.leaderboard.Single(r => r.yourScore).score);
    }

    [Fact]
    public void ForeignReceiptAndUnsoldProductGrantNothing() {
        Menu();
        // A purchase whose receipt names Google Play still returns Complete, but together with the
        // later purchase it must grant neither money nor usdSpent.
        var foreign = new Product { definition = new ProductDefinition { id = "money1" }, receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"T1\"}" };
        Assert.Equal(PurchaseProcessingResult.Complete, Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(foreign)));
        Purchaser.Instance.iapList.RemoveAt(0);   // the store still sells money1, the game no longer knows it
        StandInStore.PayNext = true;
        // After index 0 is removed from iapList, the store still charges for money1 but the game
        // grants nothing.
        Purchaser.Instance.BuyProductID("money1");
        Assert.False(StandInStore.PayNext);   // the store did pay
        Assert.Equal((10, 0), ((int)Boot.Data.money, (int)Boot.Data.usdSpent));
    }

    [Fact]
    public void ConvertSellsCoinsBeforeConsumablesOfTheSameKey() {
        Menu();
        // A consumable with the same key as the coin product is added; converting must sell the
        // 500 coins for the 10 money and leave the item count unchanged.
        Purchaser.Instance.consumablesList.Add(new Purchaser.ConsumablesProduct { key = "coins1", priceMoney = 1, emp = 5 });
        int emp = Boot.Data.empCount;
        Assert.True(Purchaser.Instance.ConvertProductID("coins1"));
        Assert.Equal((500, 0, emp), ((int)Boot.Data.coins, (int)Boot.Data.money, (int)Boot.Data.empCount));
        // An unknown key converts nothing and returns false.
        Assert.False(Purchaser.Instance.ConvertProductID("unknown"));
    }
}
