using UnityEngine;

/// <summary>
/// Headquarters screen between two segments of a run: offer cards (double the segment's coins, an EMP, a flash
/// grenade, free money, a heart back, the next character on sale); Continue (also Back and Space) starts the next segment.
/// </summary>
public class UiScreenHQ : UiScreen {
    /// <summary>
    /// Set by an HQ offer card when it is bought.
    /// </summary>
    public bool previousUsedCharacterSale;
    public bool previousUsedFreeMoney;
    public bool previousUsedDoubleCoins;
    public bool previousUsedEmpBomb;
    public bool previousUsedFlash;

    public UiSubDoubleCoins subDoubleCoins;
    public UiSubEmpBomb subEmpBomb;
    public UiSubFlash subFlash;
    public UiFreeMoney subFreeMoney;
    public UiSubHeal subHeal;
    public UiCharacterItem characterSale;

    /// <summary>
    /// Loads a video for the video-priced offers and deals the cards at their current prices; back from the Store
    /// (oldData) the cards stay as they were.
    /// </summary>
    protected override void ScreenActivation() {
        Singleton<AdsController>.Instance.RequestVideo();
        if (Singleton<UiManager>.Instance.oldData) {
            Singleton<UiManager>.Instance.oldData = false;
            return;
        }
        UiSub[] subs = { subDoubleCoins, subEmpBomb, subFlash, subFreeMoney, subHeal };
        for (int i = 0; i < subs.Length; i++) {
            subs[i].Activate(0f, true);
            subs[i].Show(i * 0.1f);
        }
        ActivateSale();
    }

    /// <summary>
    /// The first character not bought yet goes on sale: at the visit that reaches its bigSaleCheckpoint for the first
    /// time at its big percent, else at its small one; no card at 0 %.
    /// </summary>
    void ActivateSale() {
        characterSale.gameObject.SetActive(false);
        SL_Characters[] characters = Singleton<GameSettings>.Instance.data.characters;
        int i = System.Array.FindIndex(characters, c => c.bought != 1);
        if (i < 0) return;
        CharacterPreferences.CharacterSettings settings = Singleton<CharacterPreferences>.Instance.characterSettings[i];
        bool big = ++characters[i].checkpointCounter >= settings.bigSaleCheckpoint && !characters[i].bigSaleShowed;
        characters[i].bigSaleShowed |= big;
        int percent = big ? settings.bigSalePercent : settings.smallSalePercent;
        if (percent > 0) {
            characterSale.ActivateWithSale(i, percent);
            characterSale.Show(0.4f);
        }
    }

    protected override void ScreenDeactivation() {
    }

    protected override void InternetConnectionChanged() {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public override void DebugOnInputKeySpace() {
        ExecuteButtonContinue();
    }

    public override void GoBack() {
        ExecuteButtonContinue();
    }

    /// <summary>
    /// Back to the Game screen and on to the next segment, as Promotion's continue does.
    /// </summary>
    public void ExecuteButtonContinue() {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
        Singleton<GameMaster>.Instance.NextGame();
    }
}
