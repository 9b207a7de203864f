/*
 * Runs one play session from start to game over: StartGame resets the counters and then, after an
 * optional delay, rebuilds the level, NextGame moves to a harder level, checkpoints and the game
 * end add the collected coins and money to the saved settings data, and EndGame runs at most once
 * per run. Pause is the shared static GameStateManager.isPaused, which several methods set and
 * Update reads. Update counts down the aftermatch and unpause timers in unscaled time, and the
 * item cooldowns in game time. Start caches the camera components, so the camera-driving methods
 * need Start to have run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameMaster : Singleton<GameMaster>
{
	/// <summary>
	/// coins, money and defusedBombs count since the last reset point, since NextGame and a reward
	/// drop zero them, while the total counters are cleared only by ResetGame.
	/// </summary>
	public int coins { get; private set; }
	public int totalCoins { get; set; }
	public int money { get; private set; }
	public int totalMoney { get; private set; }
	public int level { get; private set; }
	public int defusedBombs { get; set; }
	public int totalDefusedBombs { get; private set; }

    public Player player;
    public UnityEngine.Camera gameCamera;
	public GameObject levelObject;

	/// <summary>
	/// Kept between 0 and CharacterPreferences.currentMaxHealth by AddArmor and RemoveArmor, and
	/// refilled to the maximum by RefreshHealth.
	/// </summary>
	public int health { get; private set; }

    private UiGameBar gameBar;
    /// <summary>
    /// Seconds of real time until the aftermatch screen opens; any positive value means a switch is
    /// pending, and IE_EndGame sets it to 1.5.
    /// </summary>
    public float showAfterscreenTime;
    /// <summary>
    /// The first StartGame skips GenerateStart; every later start regenerates the starting ground.
    /// </summary>
    private bool firstRun = true;
    /// <summary>
    /// When this countdown crosses zero, Update clears the pause flag and sets Time.timeScale back
    /// to 1.
    /// </summary>
    [HideInInspector] public float unPauseGameForTime;
    public bool isCoinsSaved { get; set; }
    /// <summary>
    /// Starts at 1 in ResetGame and grows by one in each NextGame.
    /// </summary>
    public int checkpointCount { get; private set; }

    private CameraFollow cameraFollow;
    private CameraZoom cameraZoom;
    
    // ------------------------------------------------------------------
    // ------------------------- Unity Functions ------------------------
    // ------------------------------------------------------------------
    // ------------------------------------------------------------------
    private void Awake()
    {
        // Without a GameSettings-tagged object the Loader scene is loaded instead; otherwise the
        // game starts paused, and nothing unpauses it until StartGame's coroutine or another
        // caller does.
        if (GameObject.FindWithTag("GameSettings") == null) {
            SceneManager.LoadScene("Loader");
        } else {
            GameStateManager.SetDefault();
        }
    }

    private void Start()
    {
        // These lookups need UiManager and the camera's CameraZoom and CameraFollow components to
        // exist by Start.
        gameBar = UiManager.Instance.gameBar;
        cameraZoom = gameCamera.GetComponent<CameraZoom>();
        cameraFollow = gameCamera.GetComponent<CameraFollow>();
    }

	private void Update()
    {
        // go to aftermath screen
        if (showAfterscreenTime > 0) {
            // Unscaled time keeps this counting while the game is paused or timeScale is 0; with
            // 1.5 the Aftermatch screen opens about 1.5 real seconds later, once, because the
            // value can cross zero only once.
            showAfterscreenTime -= Time.unscaledDeltaTime;
            if (showAfterscreenTime <= 0) {
                UiManager.Instance.SwitchToScreen(UiManager.Screens.Aftermatch, 0.3f);
            }
        }
        // unpause and stop dialogs
        if (unPauseGameForTime > 0) {
            unPauseGameForTime -= Time.unscaledDeltaTime;
            if (unPauseGameForTime <= 0) {
                GameStateManager.isPaused = false;
                Time.timeScale = 1;
            }
        }
        // emp/flash cooldown time
        if (!GameStateManager.isPaused) {
            if (flashCooldown > 0) {
                flashCooldown -= Time.deltaTime;
            }
            if (empCooldown > 0) {
                empCooldown -= Time.deltaTime;
            }
        }
    }

    // ------------------------------------------------------------------
    // -------------------------- Game Manager --------------------------
    // ------------------------------------------------------------------
    // ------------------------------------------------------------------

    // starts new game
    public void StartGame(float delay = 0) {
        // ResetGame runs at once, so counters and health state are already reset while the delayed
        // coroutine still waits.
        ResetGame();
        StartCoroutine(IE_StartGame(delay));
    }
    
    private IEnumerator IE_StartGame(float delay = 0) {
        // time to wait (until fader hides)
        yield return new WaitForSeconds(delay);
        
        // hide startup logo
        UiManager.Instance.faderLogo.Hide();
        // reset camera
        CameraFollow.Instance.ResetCamera();
        
        // generate new ground (we need to do this so the player will be at the center and won't fall)
        if (!firstRun) {
            GroundGeneration.Instance.GenerateStart();
        } else {
            firstRun = false;
        }
        
        // recalculate bombs
        if (TutorialManager.Instance.state != TutorialManager.State.Start) {
            BombManager.Instance.RecalculateBombs(level);
            GroundGeneration.Instance.ActivateFriends();
        }
        
        // take average fps for testing
        if(TutorialManager.Instance.state == TutorialManager.State.Start) {
            GraphicsManager.Instance.TakeFPS(10);
        }
        
		// totalDefusedBombs was zeroed by ResetGame, so the bar starts at 0.
		gameBar.defusedBombs.text = totalDefusedBombs.ToString ();
        RefreshHealth();
		
		// The game unpauses only after the delay, so the run stays frozen while the fader hides.
		GameStateManager.isPaused = false;
        
        BombManager.Instance.SortBombsUi();

        // Random.Range with ints excludes the upper bound, so rand is 0 to 5.
        var rand = Random.Range(0, 6);

        // Each of the six rand values picks one line, so each line has a one in six chance.
        if(rand == 0) {
            AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.ReadyForAction);
        } else if(rand == 1) {
            AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.ReadyForAction2);
        }else if(rand == 2) {
            AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.WhatYouGot);
        }else if(rand == 3) {
            AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.BombEnthusiast);
        }else if(rand == 4) {
            AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.ProceedWithcaution);
        }else if(rand == 5) {
            AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.GoAhead);
        }
    }

    /// <summary>
    /// Keeps the run totals but zeroes the per-stretch counters; level grows by one, so
    /// RecalculateBombs gets the higher level.
    /// </summary>
    public void NextGame() {
        Bounce.instance.RestartHeadquarters();   
        Bounce.instance.MoveUp(true);
        checkpointCount++;
        level++;
        coins = 0;
        money = 0;
        defusedBombs = 0;

        GameStateManager.isPaused = false;

        // regenerate mines and friends
        BombManager.Instance.RecalculateBombs(level);
        GroundGeneration.Instance.ActivateFriends();
        BombManager.Instance.SortBombsUi();
    }

    public void EndGame() {
        // isGameEnded makes repeated calls a no-op until ResetGame clears it, so the end sequence
        // and its saving run once per run.
        if (!isGameEnded) {
            isGameEnded = true;

            BombManager.Instance.StopBeebSoundAllBombs();
            StartCoroutine(IE_EndGame());
        }
    }

    public void EndGame(Vector3 explosionPosition) {
        // Centers the camera on the explosion and zooms to 3 before the shared end sequence.
        cameraFollow.FollowToPosition(explosionPosition);
        cameraZoom.zoom = 3f;
        cameraZoom.enabled = true;
        EndGame();
    }
    
    /// <summary>
    /// Holds the leaderboard request coroutine that is running, so a later game end can stop it.
    /// </summary>
    private IEnumerator leaderboardUpdate;

    private IEnumerator IE_EndGame() {
        yield return new WaitForSeconds(0.5f);

        // ------------------------
        // if timer game over: in tutorial
        // ------------------------
        if(TutorialManager.Instance.state == TutorialManager.State.BombExploded) {
            // The tutorial branch saves nothing and shows no game over screen; it freezes the
            // bombs and restarts the tutorial from its Start state.
            GameStateManager.isPaused = true;
            BombManager.Instance.StopDefusingAllBombs();

            yield return new WaitForSeconds(1.5f);

            UiManager.Instance.ActivateLogoFader();
            TutorialManager.Instance.state = TutorialManager.State.Start;
            // StartGame resets the counters and isGameEnded, then waits 0.5 seconds before
            // rebuilding.
            StartGame(0.5f);

            // reset camera follow
            cameraFollow.followToCenter = false;
            cameraFollow.followToPosition = false;
            cameraZoom.zoom = cameraFollow.GetPresetCameraSize();

            // autoset camera size from player bounds
            cameraFollow.autosetCameraSize = true;
            cameraZoom.enabled = false;
        } else {
            // ------------------------
            // else - if hit tnt: Game Over Screen
            // ------------------------
            GameStateManager.isPaused = true;
            // The game is paused, so Update's unscaled countdown, not game time, opens the
            // aftermatch screen 1.5 seconds later.
            showAfterscreenTime = 1.5f;
            // show rate popup after firt game (ignore tutorial but count next game)
            GameSettings.Instance.firstGameStart = false;

            // Adds the coins and money collected since the last reset to the saved totals.
            GameSettings.Instance.data.coins += coins;
            GameSettings.Instance.data.money += money;

            QuestManager.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, money);

            // Compares the whole run's defusals with the stored best: with highscore 12 and
            // totalDefusedBombs 15, the highscore becomes 15, the Highscore quest is set and
            // showed_rate rises, stopping at 2.
            if (totalDefusedBombs > GameSettings.Instance.data.highscore) {
                GameSettings.Instance.data.highscore = totalDefusedBombs;
                
                // set quest progress for highscore (1)
                QuestManager.Instance.SetValue(Quest.Type.Highscore, 1);
                            
                // increase show rate counter once
                if (GameSettings.instance.data.dialogs.showed_rate < 2)
                    GameSettings.instance.data.dialogs.showed_rate++;
            }

            // Reports the stored highscore whether or not it changed in this run.
            SocialManager.Instance.ReportScoreProgress(GameSettings.Instance.data.highscore);
            BombManager.Instance.StopDefusingAllBombs();
        }
        
		AudioManager.Instance.PlayOneShotSound (AudioManager.SoundType.GameOver);

        // disable friend arrow
        UiManager.Instance.screenGame.DeactivateFriendArrow();

        // update leaderboards
        // The update still running from an earlier end is stopped, so two updates never overlap.
        if (leaderboardUpdate != null)
            StopCoroutine (leaderboardUpdate);
		leaderboardUpdate = DatabaseHandler.Instance.IE_RequestUpdateLeaderboard (GameSettings.Instance.data.highscore);
		StartCoroutine (leaderboardUpdate);

        // ---------- aftermath screen: reset camera to player and zoom back ----------
        yield return new WaitForSeconds(1f);
        
        // reset camera follow
        cameraFollow.followToCenter = false;
        // One second after the leaderboard request starts, the camera stops following the
        // explosion and zooms back toward the preset size.
        cameraFollow.followToPosition = false;
        cameraZoom.zoom = cameraFollow.GetPresetCameraSize();

        // The zoom keeps its preset target for two more seconds before autoset sizing takes over
        // and CameraZoom is turned off.
        yield return new WaitForSeconds(2f);

        // autoset camera size from player bounds
        cameraFollow.autosetCameraSize = true;
        cameraZoom.enabled = false;
    }
    
    // reset game parameters
    private void ResetGame() {
        // Clearing this lets EndGame run again in the new run.
        isGameEnded = false;
        checkpointCount = 1;
        coins = 0;
        money = 0;
        // Each run starts at the configured first difficulty; NextGame raises it from there.
        level = GameSettings.Instance.firstLevelDifficulty;
        defusedBombs = 0;
        totalCoins = 0;
        totalMoney = 0;
        totalDefusedBombs = 0;

        player.CharacterReset();
        showAfterscreenTime = 0f;
        isHighscoreBombCollected = false;

        // reset emp/flash cooldowns
        empCooldown = 0;
        // Both item cooldowns restart at zero, so items can be used right away in a new run.
        flashCooldown = 0;

        HQPreferences.Instance.ResetSettings();
        CollectablePreferences.Instance.ResetSettings();

        UiManager.Instance.screenGame.DeactivateGateTimer();
    }
    
    public void PauseGame() {
        GameStateManager.isPaused = true;
    }

    // ------------------- CHECKPOITS ---------------------
    private IEnumerator IE_CheckpointReached(bool dropReward) {
        // The player stays frozen for the whole checkpoint sequence and is released only after the
        // next screen has been chosen.
        player.canMove = false;

        AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.CheckpointSuccess);
		
        if (dropReward)
        {
            // drop rewards
            player.DropRewards();
            // Dropped rewards leave both the totals and the counters: with coins 7 and totalCoins
            // 20, totalCoins becomes 13 and coins 0, so the saving below adds nothing for them.
            totalCoins -= coins;
            totalMoney -= money;
            coins = 0;
            money = 0;
            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(0.2f);

        // Pauses before adding the rewards to the saved data and opening the HQ or promotion
        // screen.
        GameMaster.Instance.PauseGame();

        CollectablePreferences.Instance.CheckpointReached();

        GameSettings.Instance.data.coins += coins;
        GameSettings.Instance.data.money += money;
        
        // collect coins/money
        QuestManager.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, money);

        // check for promotion
        var oldRank = RankPreferences.Instance.currentRank;
        // Reads the rank before and after Check; only a higher rank opens the Promotion screen
        // instead of HQ.
        RankPreferences.Instance.Check(false);
        if (oldRank < RankPreferences.Instance.currentRank)
        {
            // promotion popup
            UiManager.Instance.screenPromotion.questScreen = false;
            UiManager.Instance.SwitchToScreen(UiManager.Screens.Promotion, 0.3f);

            // play congratulation sound with 50-50 chance
            int random = Random.Range(0, 2);
            // Random.Range(0, 2) returns 0 or 1, so LevelUp plays half the time.
            if (random == 0)
                AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.LevelUp, 0.5f);

        } else {
            UiManager.Instance.SwitchToScreen(UiManager.Screens.HQ, 0.3f);
            
            // play a random congratulation sound
            int random = Random.Range(0, 4);
            // Values 0 to 3 each pick one line, a one in four chance each.
            if (random == 0)
                AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.WeDidIt, 0.5f);
            else if(random == 1)
                AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Finally, 0.5f);
            else if(random == 2)
                AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.MoveAlongPeople, 0.5f);
            else if(random == 3)
                AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Ilovebombs, 0.5f);
        }

        // Movement comes back before the next level is generated with Generate(1.5f).
        player.canMove = true;
        
        // log event
        Analytics.Instance.logLevelDoneEvent();

        // next level
        GroundGeneration.Instance.Generate(1.5f);
    }

    public void CheckpointReached(bool dropReward) {
        // Public entry point; the sequence itself runs as a coroutine.
        StartCoroutine(IE_CheckpointReached(dropReward));
    }

    // ------------------- BOMBS AND COINS ---------------------
    private bool isHighscoreBombCollected;
    /// <summary>
    /// True while the next defusal would beat the stored best: with highscore 10, a total of 10
    /// gives 11 &gt; 10, but 9 gives 10 &gt; 10, false; it also needs the highscore bomb still
    /// uncollected, the first game done and the game not ended.
    /// </summary>
    public bool shouldShowHighscore { get {
            return !isHighscoreBombCollected 
              && (totalDefusedBombs + 1 > GameSettings.Instance.data.highscore) 
              && !GameSettings.Instance.firstGameStart 
              && !isGameEnded; 
        }
    }
    
    // collect highscore bomb
    public void CollectHighscoreBomb() {
        isHighscoreBombCollected = true;
    }
    
    // ------------------- COINS ---------------------
    public void AddCoin(int value = 1)
	{
        // Both counters grow together; only a checkpoint reward drop later takes coins back out of
        // totalCoins.
        coins += value;
        totalCoins += value;
    }

	public void AddMoney(int value = 1)
	{
        money += value;
        totalMoney += value;
    }

	public void AddDefusedBomb(int value = 1)
    {
		defusedBombs += value;
        totalDefusedBombs += value;
		// The saved counters grow by one per call, whatever value is passed.
		GameSettings.Instance.data.defusedBombs++;
		GameSettings.Instance.data.defusedBombsLuck++;
    }
    
    // ------------ healthbar -----------------
    public void AddArmor(int value = 1)
    {
        // Capped at the current maximum: with max 3 and health 2, AddArmor(2) gives 4, which is
        // set back to 3.
        health += value;
        if (health > CharacterPreferences.Instance.currentMaxHealth) {
            health = CharacterPreferences.Instance.currentMaxHealth;
        }
        gameBar.SetHealth(health);
    }

    public bool isGameEnded { get; private set; }

    public void RemoveArmor(int value = 1, DeathType deathType = DeathType.none)
    {
        // Health never goes below 0, so a hit larger than the remaining health still leaves it at
        // 0.
        health -= value;
        if (health <= 0) {
            health = 0;
        }
        bool isGamePaused = GameStateManager.isPaused;
        gameBar.SetHealth(health);
        if (!isGamePaused)
            GameStateManager.isPaused = false;
        
        if (health <= 0)
        {
            // On death, the emp and flash countdowns each drop by one and are kept in the saved
            // data across runs.
            player.SetDeath(deathType);

            // At zero the countdown restarts at Random.Range(3, 8), which is 3 to 7, and empIndex
            // moves on, wrapping to 0: with three settings, index 2 becomes 3 and then 0.
            if(--GameSettings.Instance.data.empDeathsToReset <= 0) {
                GameSettings.Instance.data.empDeathsToReset = Random.Range(3, 8);
                HQPreferences.Instance.empIndex++;
                if(HQPreferences.Instance.empIndex >= HQPreferences.Instance.empBombSettings.Count) {
                    HQPreferences.Instance.empIndex = 0;
                }
            }

            // Same countdown as for the emp, but for the flash settings list.
            if(--GameSettings.Instance.data.flashDeathsToReset <= 0) {
                GameSettings.Instance.data.flashDeathsToReset = Random.Range(3, 8);
                HQPreferences.Instance.flashIndex++;
                if(HQPreferences.Instance.flashIndex >= HQPreferences.Instance.flashSettings.Count) {
                    HQPreferences.Instance.flashIndex = 0;
                }
            }
        } else {
            // A hit that does not kill only shows the lost armor on screen.
            UiManager.Instance.screenGame.AddRemovedArmorUi(value);
        }
    }
    
    public void RefreshHealth() {
        // Refills health to the current maximum and sets the bar's maximum to match.
        health = CharacterPreferences.Instance.currentMaxHealth;
        gameBar.SetHealth(health, false);
        gameBar.SetMaxHealth(health);
    }
    
    // ------------ mini game -----------------
    public void ActivateMiniGame(BaseBomb bomb) {
        // Freezes units and zooms the camera to 2 on the player's center; the mini game itself
        // opens one second later.
        GroundGeneration.Instance.PauseAllUnits();
        cameraFollow.autosetCameraSize = false;
        cameraFollow.followToCenter = true;
        cameraZoom.zoom = 2f;
        cameraZoom.enabled = true;

        AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.ZoomIn);
        
        StartCoroutine(IE_ActivateMiniGame(bomb));
    }
    
    private IEnumerator IE_ActivateMiniGame(BaseBomb bomb) {
        // The pause is set at once, so item cooldowns stop for the zoom second and the whole mini
        // game.
        PauseGame();
        yield return new WaitForSeconds(1f);
        MiniGameManager.Instance.Activate(bomb);
    }
    
    public void DeactiveMiniGame() {
        // After the mini game closes, units and the pause are released after 0.2 seconds, the
        // camera starts zooming back after 0.5 seconds, and autoset sizing takes over after 2.5
        // seconds.
        MiniGameManager.Instance.Deactivate();
        StartCoroutine(IE_DeactivateMiniGame());
    }
     
    private IEnumerator IE_DeactivateMiniGame() {
        yield return new WaitForSeconds(0.2f);
        GroundGeneration.Instance.UnpauseAllUnits();
        GameStateManager.isPaused = false;

        yield return new WaitForSeconds(0.3f);

        // reset camera follow
        cameraFollow.followToCenter = false;
        cameraZoom.zoom = cameraFollow.GetPresetCameraSize();
        
        yield return new WaitForSeconds(2f);

        // autoset camera size from player bounds
        cameraFollow.autosetCameraSize = true;
        cameraZoom.enabled = false;
    }
    
     // ------------ gates timer -----------------
    private Checkpoint lastCheckpoint;
    
    public void ActivateCheckpointTimer(Checkpoint checkpoint) {
        // Only the latest checkpoint is kept; SuspendGateTimer forwards only when there is one and
        // its timer is running, and otherwise does nothing.
        lastCheckpoint = checkpoint;
    }
    
    public void SuspendGateTimer(float time) {
        if (lastCheckpoint != null && lastCheckpoint.isTimerRunning) {
            lastCheckpoint.SuspendGateTimer(time);
        }
    }
    
    // ------------ items functions -----------------
    // EMP BOMB
    public float empCooldown { get; set; }
    // FLASH GRENADE
    public float flashCooldown { get; set; }
    // use emp bomb
    // 1) set emp bomb cooldown (25s)
    // 2) disable all mines on the map
    public void UseEmp()
    {
        // Needs both an expired cooldown and at least one emp left; otherwise nothing is used or
        // spent, and the 25 seconds tick only while unpaused.
        if (empCooldown <= 0 && GameSettings.Instance.data.empCount > 0) {
            GameSettings.Instance.data.empCount--;
            empCooldown = 25f;
            BombManager.Instance.DisableAllBombs();
            player.StartEmpBombAnimation();
        }
    }

    // use flash grenade
    // 1) set cooldown (25s)
    // 2) stun all units
    public void UseFlash()
    {
        // Needs both an expired cooldown and at least one flash grenade left; otherwise nothing is
        // used or spent.
        if (flashCooldown <= 0 && GameSettings.Instance.data.flashCount > 0) {
            GameSettings.Instance.data.flashCount--;
            flashCooldown = 25f;
            GroundGeneration.Instance.StunAllUnits();             
            AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.FlashGrenade);
        }
    }
}
