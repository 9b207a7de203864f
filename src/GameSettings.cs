/*
 * Owns the game's save data and its storage: Awake loads the serialized SaveData or, on a first
 * start, builds one with defaults, then starts the database requests, and Start opens the Menu
 * scene. Every stored value goes to PlayerPrefs as an encrypted string under an encrypted key
 * through the Get/Set helpers, and SaveAll writes the whole SaveData under one key. Pausing and
 * quitting both save. Other managers read and write the shared data object, so it has to be loaded
 * before they use it.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using Fyber;


public class GameSettings : Singleton<GameSettings> {

    public int firstStartCoins = 0;
    /// <summary>
    /// Goes into data.money, the balance BuyForPrice spends for Currency.money, and only when no
    /// save exists.
    /// </summary>
    public int firstStartDetonators = 10;
    public bool debugLogs;
    public bool debug;
    public bool bombNotExploding;

    public bool skipTutorial;
    public int firstLevelDifficulty = 1;

    [HideInInspector]public bool shouldResetData = false;
    [HideInInspector]public bool firstGameStart = false;

    public SaveData data;


	void Awake () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        ApplicationStarted();
        // Loading in Awake means data exists before any Start runs, including the one below that
        // opens the Menu.
        LoadAll();

        StartCoroutine(DatabaseHandler.Instance.IE_RequestStartingData());
        StartCoroutine(DatabaseHandler.Instance.IE_RequestLeaderboard());
    }

    void Start() {
        SceneManager.LoadScene("Menu");
    }

    void OnApplicationPause(bool pauseStatus) {
        // Resuming does nothing. On pause, notifications are cleared and rescheduled by the quest
        // and loot managers, then everything is saved.
        if (pauseStatus) {
            Notifications.ClearLocalNotifications();
            QuestManager.Instance.SetNotifications();
            LootManager.Instance.SetNotifications();
            SaveAll();
            Analytics.Instance.logCloseEvent();
        } else {
        }
    }

    /// <summary>
    /// Runs the pause path first. The promotion screen (or the Store opened from it) then stores its
    /// power-ups and saves a second time, so that the stored power-ups are included in the save.
    /// </summary>
    void OnApplicationQuit() {
        OnApplicationPause(true);
        Debug.Log("QUIT");
        // && binds tighter than ||, so the condition is: the current screen is Promotion, or the
        // current screen is Store and the previous one was Promotion.
        if (UiManager.Instance.currentScreen == UiManager.Screens.Promotion || UiManager.Instance.currentScreen == UiManager.Screens.Store && UiManager.Instance.previousScreen == UiManager.Screens.Promotion) {
            UiManager.Instance.screenPromotion.StorePowerUps();
            SaveAll();
        }

        if (Application.isEditor) {
            SaveAll();
        }
    }

    void ApplicationStarted() {
        Analytics.Instance.logStartEvent();
    }

    #region Encoding

    /// <summary>
    /// Key and value are both encrypted, so a Get finds a Set's entry only if Encrypt gives the
    /// same output for the same key. With hasDefaultValue, a missing key returns defaultValue
    /// unencrypted; the equality test catches it and parses it directly, so with the key absent and
    /// default "5" the result is 5. A failed TryParse leaves 0.
    /// </summary>
    public int GetIntValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0") {
        int returnValue = 0;
        if (hasDefaultValue) {
            string prefString = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);
            if (prefString.Equals(defaultValue))
                Int32.TryParse(defaultValue, out returnValue);
            else
                Int32.TryParse(new AESKrypto().Decrypt(prefString), out returnValue);
        } else
            Int32.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out returnValue);
        return returnValue;
    }

    /// <summary>
    /// Boolean.TryParse accepts only True/False text, so the default "0" reads as false, while a
    /// stored true.ToString() reads as true.
    /// </summary>
    public bool GetBoolValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0") {
        bool returnValue = false;
        if (hasDefaultValue) {
            string prefString = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);
            if (prefString.Equals(defaultValue))
                Boolean.TryParse(defaultValue, out returnValue);
            else
                Boolean.TryParse(new AESKrypto().Decrypt(prefString), out returnValue);
        } else
            Boolean.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out returnValue);
        return returnValue;
    }

    public float GetFloatValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0") {
        float returnValue = 0;
        if (hasDefaultValue) {
            string prefString = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);
            if (prefString.Equals(defaultValue))
                float.TryParse(defaultValue, out returnValue);
            else
                float.TryParse(new AESKrypto().Decrypt(prefString), out returnValue);
        } else
            float.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out returnValue);
        return returnValue;
    }

    public string GetStringValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "-1") {
        if (hasDefaultValue) {
            string prefString = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);
            if (prefString.Equals(defaultValue))
                return defaultValue;
            else
                return new AESKrypto().Decrypt(prefString);
        } else
            return new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey)));
    }

    /// <summary>
    /// Values are stored as ToString text, so the getter must match the setter's type: a value set
    /// with SetBoolValue reads as 0 through GetIntValue.
    /// </summary>
    public void SetIntValue(string stringKey, int value) {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetBoolValue(string stringKey, bool value) {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetFloatValue(string stringKey, float value) {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetStringValue(string stringKey, string value) {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value));
    }

    #endregion

    /// <summary>
    /// QuestManager saves before the SaveData is serialized under the "savedata" key.
    /// PlayerPrefs.Save then writes all pending prefs to disk.
    /// </summary>
    public void SaveAll() {
        Debug.Log("Save All");

        QuestManager.Instance.SaveData();
        SetStringValue("savedata", Serializer.SerializeObject(data));

        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing "savedata" key returns GetStringValue's "-1" default, which marks a first start
    /// and builds a fresh SaveData; otherwise the stored string is deserialized.
    /// </summary>
    public void LoadAll() {
        string loadedData = GetStringValue("savedata", true);
        if (loadedData.Equals("-1")) {
            //Load basic data & variables
            data = new SaveData();
            Debug.Log("Load All First start");

            Singleton<GameSettings>.Instance.data.options.fps60 = BuildPreferences.Instance.fps60;

            firstGameStart = true;
            data.coins = firstStartCoins;
            data.money = firstStartDetonators;
            data.rank = 0;
            data.highscore = 0;
            data.usdSpent = 0;
            data.convertedMoney = 0;

            data.firstStart = false;

            data.flashCount = 0;
            data.empCount = 0;
            // Integer Random.Range excludes its maximum, so each threshold is 3 to 7.
            data.flashDeathsToReset = UnityEngine.Random.Range(3, 8);
            data.empDeathsToReset = UnityEngine.Random.Range(3, 8);

            // Entry i takes the i-th PowerUp enum value in declaration order; GetValue throws if
            // the enum has fewer than nine values.
            Array powerups = Enum.GetValues(typeof(PowerUp));
            data.powerups = new SL_PowerUps[9];
            for (int i = 0; i < data.powerups.Length; i++) {
                data.powerups[i].powerup = (PowerUp)powerups.GetValue(i);
                data.powerups[i].index = 0;
            }

            data.characters = new SL_Characters[10];
            for (int i=0;i<data.characters.Length;i++) {
                data.characters[i].bought = 0;
                data.characters[i].checkpointCounter = 0;
                data.characters[i].bigSaleShowed = false;
            }
            // Only character 0 starts owned, and it is the one equipped.
            data.characters[0].bought = 1;
            data.characterEquipped = 0;

            data.quests = new SL_Quest[0];
            data.stats = new SL_MainStats();
            data.stats.moves = 0;
            data.stats.movesGame = 0;
            data.stats.defusGame = 0;
            data.stats.metSnipers = 0;
            data.stats.metGrenadiers = 0;
            data.stats.highscore = 0;
            data.stats.carHit = 0;
            data.stats.waterHit = 0;
            data.stats.sniperHit = 0;
            data.stats.explosionHit = 0;
            data.stats.minigameSuccess = 0;
            data.stats.buyEMP = 0;
            data.stats.saveOrBuyMoney = 0;
            data.lastQuestTime = 0;

            data.rankRewards = new List<SL_RankReward>();
            data.visitedFriends = new List<SL_VisitedFriend>();
            data.nextFreeLootTime = 0;

            data.options.music = true;
            data.options.sound = true;
            data.options.dpad = false;
            data.options.dpadImplicit = false;
            // randomly choose whether to have one sided DPAD
            int chosenSide = UnityEngine.Random.Range(0, 2);
            // Range(0, 2) yields 0 or 1 with even odds, so about half of new saves start with the
            // D-pad on.
            if (chosenSide == 1)
            {
                data.options.dpad = true;
                data.options.dpadImplicit = true;
            }


            data.dialogs.showed_notification = -1;
            data.dialogs.showed_rate = -1;

            data.miniGames.tutorialPlayedFuses = 0;
            data.miniGames.tutorialPlayedCodeLock = 0;

            // TutorialManager keeps its state inside data, so these calls must come after data is
            // created above.
            if (skipTutorial)
                TutorialManager.Instance.state = TutorialManager.State.Done;
            else
                TutorialManager.Instance.Activate(TutorialManager.State.Start);

            QuestManager.Instance.Init(true);

            // Saving at once means the next launch finds "savedata" and takes the load path.
            SaveAll();
        } else {
            //Load saved data
            Debug.Log("Load All");
            data = Serializer.DeserializeObject<SaveData>(loadedData);

            // A tutorial left in a level step (the slides, defuse or explosion) restarts from
            // Start; all other states are kept.
            switch (TutorialManager.Instance.state) {
                case TutorialManager.State.SlideHorizontal:
                case TutorialManager.State.SlideVertical:
                case TutorialManager.State.DefuseBomb:
                case TutorialManager.State.BombExploded:
                    TutorialManager.Instance.Activate(TutorialManager.State.Start);
                    break;
            }

            QuestManager.Instance.Init(false);

            for (int i = 0; i < data.visitedFriends.Count; i++) {
                // This is negative for past visits. A visit 25 hours ago gives about -1500
                // minutes, which is below -1440, so it is dropped.
                TimeSpan intervals = QuestManager.Instance.FromUnixTime(data.visitedFriends[i].lastVisited) - DateTime.UtcNow;
                if (intervals.TotalMinutes < -1440) { //reset after 24h
                    // i-- steps back after RemoveAt so the element shifted into slot i is still
                    // checked.
                    data.visitedFriends.RemoveAt(i--);
                }
            }
        }

        // Runs on both paths so the loaded or default fps60 option takes effect right away.
        Singleton<GameSettings>.Instance.SetQualitySettings(Singleton<GameSettings>.Instance.data.options.fps60);
    }

    public int GetActualTimeInSeconds() {
        // Seconds since the Unix epoch, both sides in UTC.
        return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
    }

    /// <summary>
    /// Deducts only when the balance covers the price: with 100 coins, price 40 leaves 60 and
    /// returns true, while price 120 returns false and leaves 100. Free and video succeed without
    /// spending; other currencies fail.
    /// </summary>
    public bool BuyForPrice(Currency currency, int price) {
        switch (currency) {
            case Currency.coins: if (price <= data.coins) { data.coins -= price; return true; } else return false;
            case Currency.money: if (price <= data.money) { data.money -= price; return true; } else return false;
            case Currency.free: return true;
            case Currency.video: return true;
            default: return false;
        }
    }

    /// <summary>
    /// Reports through uiSub.OnBuyFinished instead of returning a value. Video purchases are passed
    /// to AdsController with uiSub, and an unlisted currency produces no callback.
    /// </summary>
    public void BuyForPrice(Currency currency, int price, UiSub uiSub) {
        switch (currency) {
            case Currency.coins: if (price <= data.coins) { data.coins -= price; uiSub.OnBuyFinished(true); } else uiSub.OnBuyFinished(false); break;
            case Currency.money: if (price <= data.money) { data.money -= price; uiSub.OnBuyFinished(true); } else uiSub.OnBuyFinished(false); break;
            case Currency.free: uiSub.OnBuyFinished(true); break;
            case Currency.video: AdsController.Instance.ShowVideo(uiSub); break;
        }
    }

    /// <summary>
    /// Clears every PlayerPrefs entry, including the encrypted save, destroys every object carrying
    /// a DontDestroyOnLoad component, and loads the Loader scene, so a later LoadAll takes the
    /// first-start path.
    /// </summary>
    public void ResetData() {
        PlayerPrefs.DeleteAll();
        shouldResetData = true;
        DontDestroyOnLoad[] persistentObjects = FindObjectsOfType<DontDestroyOnLoad>();
        for (int i = 0; i < persistentObjects.Length; i++) {
            Destroy(persistentObjects[i].gameObject);
        }
        SceneManager.LoadScene("Loader");
    }

    /// <summary>
    /// true selects quality level 1, shader LOD 1000 and 60 fps; false selects level 0, LOD 900 and
    /// 30 fps. In both cases expensive quality changes are applied immediately.
    /// </summary>
    public void SetQualitySettings(bool fantastic) {
        if (fantastic) {
            Shader.globalMaximumLOD = 1000;
            QualitySettings.SetQualityLevel(1, true);
            Application.targetFrameRate = 60;
        } else {
            Shader.globalMaximumLOD = 900;
            QualitySettings.SetQualityLevel(0, true);
            Application.targetFrameRate = 30;
        }
    }
}
