using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс отображения полученной за выполнение награды.
/// </summary>
public class UiQuestRewardCard : MonoBehaviour
{
    /// <summary>
    /// Содержит текст прогресса текущей шкалы заданий.
    /// </summary>
    public GameObject contentProgress;
    /// <summary>
    /// Содержит таймер отсчета до следующего комплекта заданий.
    /// </summary>
    public GameObject contentNewQuestTime;
    /// <summary>
    /// Содержит сообщение об отсутствии заданий.
    /// </summary>
    public GameObject contentNoQuests;
    /// <summary>
    /// Текст прогресса текущей шкалы заданий.
    /// </summary>
    public Text progressText;

    /// <summary>
    /// Объект вознаграждения бомбами.
    /// </summary>
    public GameObject rewardBomb;
    /// <summary>
    /// Объект вознаграждения коинами.
    /// </summary>
    public GameObject rewardCoins;
    /// <summary>
    /// Объект вознаграждения деньгами.
    /// </summary>
    public GameObject rewardMoney;

    /// <summary>
    /// Градиент кнопки активированного задания.
    /// </summary>
    public GameObject claimObject;
    /// <summary>
    /// Кнопка активации выполненного задания.
    /// </summary>
    public Button button;

    /// <summary>
    /// Таймер времени до следующего комплекта заданий.
    /// </summary>
    public Text time;

    private Quest quest;

    /// <summary>
    /// Предоставляет первоначальную информацию на карточке вознаграждения.
    /// </summary>
    public void Init(Quest quest)
    {
        this.quest = quest;

        // No quest, an active quest and an inactive quest each show exactly one of the three
        // content blocks.
        if (quest == null)
        {
            this.contentNoQuests.SetActive(true);
            this.contentProgress.SetActive(false);
            this.contentNewQuestTime.SetActive(false);
        }
        else if(quest.IsActive)
        {
            this.contentProgress.SetActive(true);
            this.contentNewQuestTime.SetActive(false);
            this.contentNoQuests.SetActive(false);
        }
        else
        {
            this.contentProgress.SetActive(false);
            this.contentNewQuestTime.SetActive(true);
            this.contentNoQuests.SetActive(false);
        }

        if (quest != null)
        {
            // Claiming requires a quest both active and completed; otherwise the button is
            // disabled and the highlight hidden.
            if (quest.IsActive && quest.IsCompleted)
            {
                button.interactable = true;
                claimObject.SetActive(true);
            }
            else
            {
                button.interactable = false;
                claimObject.SetActive(false);
            }

            if (quest.QuestAttributes.rewardBombs > 0)
            {
                rewardBomb.SetActive(true);
                // Each reward object needs a child named "Value" with a Text, or this lookup
                // throws.
                rewardBomb.transform.FindChild("Value").GetComponent<Text>().text = quest.QuestAttributes.rewardBombs.ToString();
            }
            else
            {
                rewardBomb.SetActive(false);
            }

            if (quest.QuestAttributes.rewardCoins > 0)
            {
                rewardCoins.SetActive(true);
                rewardCoins.transform.FindChild("Value").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(quest.QuestAttributes.rewardCoins);
            }
            else
            {
                rewardCoins.SetActive(false);
            }

            if (quest.QuestAttributes.rewardMoney > 0)
            {
                rewardMoney.SetActive(true);
                rewardMoney.transform.FindChild("Value").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(quest.QuestAttributes.rewardMoney);
            }
            else
            {
                rewardMoney.SetActive(false);
            }

            // Progress is read from the manager, not the quest, so the whole set's percentage is
            // shown.
            progressText.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
        }
    }

    private void Update()
    {
        if (quest != null)
        {
            // The countdown runs only while the quest is locked; active quests keep their progress
            // text.
            if (!quest.IsActive)
            {
                System.DateTime questTime = Singleton<QuestManager>.Instance.FromUnixTime(quest.unlockTime);
                System.TimeSpan span = questTime - System.DateTime.UtcNow;

                // Once the unlock time passes, the text stays at its last value until Init runs
                // again.
                if (span.TotalSeconds > 0)
                {
                    // Whole hours include whole days, so a wait of a day or more shows 24H and up.
                    time.text = string.Format("{0:D}H {1:D}M {2:D}S", (int)span.TotalHours, span.Minutes, span.Seconds);
                }
            }
        }
    }

    #region Buttons Handlers

    /// <summary>
    /// Обработчик кнопки активации задания.
    /// </summary>
    public void ExecuteButtonClaim()
    {
        // The next card is shown before the rank check, so the reward is applied first and can
        // raise the rank.
        Singleton<UiManager>.Instance.screenQuests.NextCard(false);

        var quests = Singleton<QuestManager>.Instance.GetAllQuests();
        // The rank is read before Check so a promotion can be found by comparison.
        int curRank = Singleton<RankPreferences>.Instance.currentRank;
        Singleton<RankPreferences>.Instance.Check(false);

        if (curRank < Singleton<RankPreferences>.Instance.currentRank)
        {
            // The flag is set before the switch so the promotion screen knows to return to quests.
            Singleton<UiManager>.Instance.screenPromotion.questScreen = true;
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Promotion, 0.3f);
        }
    }

    #endregion Buttons Handlers
}
