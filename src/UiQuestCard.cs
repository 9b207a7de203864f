using UnityEngine;

/// <summary>
/// Класс доски заданий.
/// </summary>
public class UiQuestCard : UiSub
{
    /// <summary>
    /// Название задания.
    /// </summary>
    public UnityEngine.UI.Text questName;
    /// <summary>
    /// Описание задания.
    /// </summary>
    public UnityEngine.UI.Text description;
    /// <summary>
    /// Текст кнопки пропуска задания.
    /// </summary>
    public UnityEngine.UI.Text skipQuest;

    /// <summary>
    /// Инициализация доски заданий.
    /// </summary>
    public void Init(Quest quest, bool lastQuest)
    {
        questName.text = quest.QuestAttributes.title;
        description.text = quest.QuestAttributes.description;
        currency = quest.QuestAttributes.skipCurrency;
        price = quest.QuestAttributes.skipPrice;
        // The price and currency must be set before Activate, which may read them to draw the
        // buttons.
        Activate(0f, false);

        // A completed quest, or the last one in the set, cannot be skipped, so its buttons and
        // skip label are hidden.
        if (quest.IsCompleted || lastQuest)
        {
            HideAllButtons();
            skipQuest.enabled = false;
        }
        else
        {
            skipQuest.enabled = true;
        }
    }

    /// <summary>
    /// Выполнение команды покупки задания.
    /// </summary>
    protected override void OnBuyButtonExecution(bool bought)
    {
        if (bought)
        {
            // The event name takes the shown title, so a changed title changes the analytics key.
            Analytics.Instance.logQuestEvent("SKIP_" + this.questName.text, this.currency, this.price);
            // A skip moves to the next card first, so the counters then reflect the charge.
            Singleton<UiManager>.Instance.screenQuests.NextCard(true);

            //проигрывание звука успешной покупки
            //проигрывается только при оплате ресурсами, т.к. за видео свой звук.
            if (currency != Currency.video)
            {
                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Buy, 0f, 0f);
            }
            // The bar updates after the skip is paid, from the saved totals.
            UpdateCurrency();
        }
        else
        {
            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Wrong, 0f, 0f);

            // Any currency other than coins picks the money tab, video included; the store opens
            // only for coins and money.
            if (currency == Currency.coins)
            {
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
            }
            else
            {
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
            }

            if (currency != Currency.video)
            {
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
            }
        }
    }
}
