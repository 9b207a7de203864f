/*
 * Keeps the bar's coin and money counters, rank number and rank progress bar in step with the
 * totals held in GameSettings data and RankPreferences. Each counter remembers in a private field
 * the last value it drew. An update either jumps straight to the current total or runs a coroutine
 * that counts frame by frame from the remembered value toward it, while a tween shows the signed
 * difference. The rank part fills the progress bar from the defused-bomb count and picks which of
 * two bomb labels is shown. Start draws both counters without animation, so the first animated
 * update counts from a real value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Управляет внешним видом игровой панели.
/// </summary>
public class UiMenuBar : MonoBehaviour
{
    public enum PlaceholderType { Normal, MainMenu };

    public UiCanvasGroupFader fader;

    public TweenPlayer coinsPlayer;
    public Text coinsText;
    public Text coinsTweenText;
    public Color coinsColor;

    public TweenPlayer moneyPlayer;
    public Text moneyText;
    public Text moneyTweenText;
    public Color moneyColor;

    public GameObject coinObject;
    public GameObject moneyObject;

    public Button coinsButton;

    public RectTransform progressBar;
    public RectTransform progress;
    public Text rank;
    public Text bombLeft;
    public Text bombLeft2;
    public Image bombImage;

    /// <summary>
    /// Last value drawn on the panel; only SetCoins and SetMoney change these, and animated updates
    /// count from them toward the data totals.
    /// </summary>
    private int coins;
    private int money;

    private void Start()
    {
        // Fields start at zero, so without this direct draw the first animated update would count
        // up from zero instead of from the current totals.
        UpdateCoins(false, false);
        UpdateMoney(false, false);
    }

    #region Coins

    /// <summary>
    /// Обновляет количество коинов на панели.
    /// </summary>
    /// <param name="animation">Включить анимацию числа коинов.</param>
    /// <param name="withSound">Проигрывать звук пересчета коинов</param>
    public void UpdateCoins(bool animation, bool withSound = true)
    {
        if (animation)
        {
            StartCoroutine(IE_UpdateCoins(withSound));
        }
        else
        {
            // Without animation the tween is put at its end and the text jumps to the total with
            // no counting.
            coinsPlayer.ResetToEnd();
            SetCoins(Singleton<GameSettings>.Instance.data.coins);
        }
    }

    /// <summary>
    /// Устанавливает заданное количество коинов.
    /// </summary>
    private void SetCoins(int value)
    {
        this.coins = value;
        // The text colour is left as it is here; the coroutine restores it when it finishes.
        coinsText.text = Functions.GetCurrencyFormat(this.coins);
    }

    /// <summary>
    /// Иттератор анимации коинов.
    /// </summary>
    private IEnumerator IE_UpdateCoins(bool withSound)
    {
        // The step is fixed once at the start as 2/30 of the gap, so the count takes about 15
        // frames whatever the gap: from 100 to 250 the gap is 150, the step 10, and the target is
        // reached on the 15th frame. A gap of 3 gives a step of 0.2, still about 15 frames.
        int absCoins = Mathf.Abs(coins - Singleton<GameSettings>.Instance.data.coins);
        float animatedCoins = this.coins;
        float delta = 2f / 30f * absCoins;
        bool isAnimationFinished = false;

        coinsPlayer.ResetToEnd();

        // The tween text shows the signed difference: red with a minus for a loss, coinsColor with
        // a plus for a gain. When the values are equal no tween plays.
        if (this.coins > Singleton<GameSettings>.Instance.data.coins)
        {
            coinsTweenText.color = Color.red;
            coinsTweenText.text = "-" + Functions.GetCurrencyFormat(this.coins - Singleton<GameSettings>.Instance.data.coins);

            coinsPlayer.Play();
        }
        else if (this.coins < Singleton<GameSettings>.Instance.data.coins)
        {
            coinsTweenText.color = coinsColor;
            coinsTweenText.text = "+" + Functions.GetCurrencyFormat(Singleton<GameSettings>.Instance.data.coins - this.coins);

            coinsPlayer.Play();
        }

        // Each pass waits for the end of a frame, then moves one step. The target is read again
        // from the data each frame, while this.coins keeps the starting value until the end.
        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (!isAnimationFinished)
            {
                if (this.coins > Singleton<GameSettings>.Instance.data.coins)
                {
                    // Once the step reaches or passes the target, the exact total is drawn through
                    // SetCoins, so float drift never shows. Until then the running value is drawn
                    // in red.
                    animatedCoins -= delta;
                    if (animatedCoins <= Singleton<GameSettings>.Instance.data.coins)
                    {
                        SetCoins(Singleton<GameSettings>.Instance.data.coins);
                        isAnimationFinished = true;
                    }
                    else
                    {
                        coinsText.color = Color.red;
                        // The cast truncates, so 137.5 shows as 137.
                        coinsText.text = Functions.GetCurrencyFormat((int)animatedCoins);
                    }
                }
                else if (this.coins < Singleton<GameSettings>.Instance.data.coins)
                {
                    animatedCoins += delta;
                    if (animatedCoins >= Singleton<GameSettings>.Instance.data.coins)
                    {
                        SetCoins(Singleton<GameSettings>.Instance.data.coins);
                        isAnimationFinished = true;
                    }
                    else
                    {
                        coinsText.color = Color.white;
                        coinsText.text = Functions.GetCurrencyFormat((int)animatedCoins);
                    }
                }
                else
                {
                    // No difference at all, so the count ends on the first frame.
                    SetCoins(Singleton<GameSettings>.Instance.data.coins);
                    isAnimationFinished = true;
                }
            }

            if (isAnimationFinished)
            {
                // The counting colours were red or white; the final colour is coinsColor and the
                // exact total is set again.
                coinsText.color = coinsColor;
                SetCoins(Singleton<GameSettings>.Instance.data.coins);
                break;
            }
        }
    }

    #endregion

    #region Money Methods

    /// <summary>
    /// Обновляет количество денег на панели.
    /// </summary>
    /// <param name="animation">Включить анимацию числа денег.</param>
    /// <param name="withSound">Проигрывать звук пересчета денег.</param>
    public void UpdateMoney(bool animation, bool withSound = true)
    {
        if (animation)
        {
            StartCoroutine(IE_UpdateMoney(withSound));
        }
        else
        {
            moneyPlayer.ResetToEnd();
            SetMoney(Singleton<GameSettings>.Instance.data.money);
        }
    }

    /// <summary>
    /// Устанавливает заданное количество денег.
    /// </summary>
    private void SetMoney(int value)
    {
        this.money = value;
        moneyText.text = Functions.GetCurrencyFormat(this.money);
    }

    /// <summary>
    /// Обновление информации о ранге.
    /// </summary>
    public void UpdateRank()
    {
        // The rank is stored zero-based and shown one-based, so currentRank 0 is drawn as "1".
        RankPreferences rankPreferences = Singleton<RankPreferences>.Instance;

        rank.text = (rankPreferences.currentRank + 1).ToString();
        int missingBombs = 0;
        float progressPercent = 1f;

        // Only below rankCount does a next threshold exist in settings[currentRank]. For example,
        // a threshold of 20 with 5 defused gives 15 missing bombs and progress 0.25. Past the last
        // rank, missing stays 0, progress stays 1 and the bomb image is hidden.
        if (rankPreferences.currentRank < rankPreferences.rankCount)
        {
            missingBombs = rankPreferences.settings[rankPreferences.currentRank].defusedBombs - rankPreferences.currentDefusedBombs;
            progressPercent = (float)rankPreferences.currentDefusedBombs / rankPreferences.settings[rankPreferences.currentRank].defusedBombs;
            bombImage.enabled = true;
        }
        else
        {
            bombImage.enabled = false;
        }

        // When no bombs are missing, both labels are emptied instead of showing 0.
        if (missingBombs > 0)
        {
            string label = missingBombs.ToString();

            bombLeft.text = label;
            bombLeft2.text = label;
        }
        else
        {
            string label = string.Empty;

            bombLeft.text = label;
            bombLeft2.text = label;
        }

        // Counts past the threshold are capped at a full bar: 25 of 20 gives 1.25, which is drawn
        // as 1.
        if (progressPercent >= 1f)
        {
            SetRankProgressBar(1f);
        }
        else
        {
            SetRankProgressBar(progressPercent);
        }
    }

    /// <summary>
    /// Иттератор анимации денег.
    /// </summary>
    private IEnumerator IE_UpdateMoney(bool withSound)
    {
        // Same counting as the coins coroutine: about 15 frames at a fixed step of 2/30 of the
        // gap, exact total drawn at the end.
        int absMoney = Mathf.Abs(money - Singleton<GameSettings>.Instance.data.money);
        float animatedMoney = money;
        float delta = 2f / 30f * absMoney;
        bool isAnimationFinished = false;

        moneyPlayer.ResetToEnd();

        if (money > Singleton<GameSettings>.Instance.data.money)
        {
            moneyTweenText.color = Color.red;
            moneyTweenText.text = "-" + Functions.GetCurrencyFormat(money - Singleton<GameSettings>.Instance.data.money);

            moneyPlayer.Play();
        }
        else if (money < Singleton<GameSettings>.Instance.data.money)
        {
            // Unlike coins, a gain in money is shown in white rather than in the counter's own
            // colour.
            moneyTweenText.color = Color.white;
            moneyTweenText.text = "+" + Functions.GetCurrencyFormat(Singleton<GameSettings>.Instance.data.money - money);

            moneyPlayer.Play();
        }

        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (!isAnimationFinished)
            {
                if (money > Singleton<GameSettings>.Instance.data.money)
                {
                    animatedMoney -= delta;
                    if (animatedMoney <= Singleton<GameSettings>.Instance.data.money)
                    {
                        SetMoney(Singleton<GameSettings>.Instance.data.money);
                        isAnimationFinished = true;
                    }
                    else
                    {
                        moneyText.color = Color.red;
                        moneyText.text = Functions.GetCurrencyFormat((int)animatedMoney);
                    }
                }
                else if (money < Singleton<GameSettings>.Instance.data.money)
                {
                    animatedMoney += delta;
                    if (animatedMoney >= Singleton<GameSettings>.Instance.data.money)
                    {
                        SetMoney(Singleton<GameSettings>.Instance.data.money);
                        isAnimationFinished = true;
                    }
                    else
                    {
                        moneyText.color = Color.white;
                        moneyText.text = Functions.GetCurrencyFormat((int)animatedMoney);
                    }
                }
                else
                {
                    SetMoney(Singleton<GameSettings>.Instance.data.money);
                    isAnimationFinished = true;
                }
            }

            if (isAnimationFinished)
            {
                // Restores moneyColor after the red or white used while counting.
                moneyText.color = moneyColor;
                SetMoney(Singleton<GameSettings>.Instance.data.money);
                break;
            }
        }
    }

    #endregion

    #region Common

    /// <summary>
    /// Отображает игровую панель.
    /// </summary>
    public void Show()
    {
        // The rank is refreshed each time the panel is shown, so the bar matches the current
        // defused count.
        fader.Show(false);
        UpdateRank();
    }

    /// <summary>
    /// Скрывает игровую панель.
    /// </summary>
    public void Hide()
    {
        fader.Hide(false);
    }

    public void SetPlaceholders(PlaceholderType type)
    {
    }

    /// <summary>
    /// Обработчик нажатия кнопки перехода в магазин.
    /// </summary>
    public void ExecuteButtonStore()
    {
        // The store tab is chosen before the switch, so the Store screen opens on its coins page.
        Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
    }

    /// <summary>
    /// Устанавливает объем прогресса ранга.
    /// </summary>
    public void SetRankProgressBar(float percentValue)
    {
        // 38% of the bar width is always filled, and the other 62% scales with the percent. For a
        // 200-wide bar, 124 of it scales: 0 gives 76, 0.5 gives 138 and 1 gives 200. Height is
        // kept.
        float width = progressBar.sizeDelta.x * 0.62f;
        progress.sizeDelta = new Vector2(progressBar.sizeDelta.x - width + (width * percentValue), progress.sizeDelta.y);

        // Both labels carry the same text; from 0.65 up only bombLeft2 is enabled, below it only
        // bombLeft.
        if (percentValue >= 0.65f)
        {
            bombLeft.enabled = false;
            bombLeft2.enabled = true;
        }
        else
        {
            bombLeft.enabled = true;
            bombLeft2.enabled = false;
        }
    }

    #endregion
}
