/*
 * Shows the quest deck. Activation puts the first active quest on the quest and reward cards. With
 * no active quest, it waits on the first locked one, or shows only the progress card. A stack of
 * decorative cards is hidden from index 0 according to how many of the 5 quests are unlocked.
 * Update polls the awaited quest's unlock time and switches to this screen again once it passes.
 * NextCard handles a claim or skip and, after one second, IE_SkipCard plays the stack tweens.
 * hiddenCardCount is shared between activation, NextCard and IE_SkipCard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UiScreenQuests : UiScreen
{
    public Text questCountText;
    public UiPlaceholderGrid grid;
    public UiQuestCard[] questCards;
    public Transform[] cards;
    private float[] cardAngles;
    private Color[] cardColors;
    public UiCard uiProgressCard;
    public UiCard uiQuestCards;
    public UiQuestRewardCard uiQuestRewardCard;
    /// <summary>
    /// Count of stack cards hidden from index 0. Activation sets it from the unlocked count, and
    /// IE_SkipCard raises it by one after each claim or skip.
    /// </summary>
    private int hiddenCardCount;
    /// <summary>
    /// The locked quest whose unlock time Update polls; null when there is nothing to wait for.
    /// </summary>
    private Quest waitingForQuest;

    private void Awake()
    {
        // Records each stack card's rotation z component and Image colour, stored by the same
        // index as cards.
        cardAngles = new float[cards.Length];
        cardColors = new Color[cards.Length];
        for (int i = 0; i < cards.Length; ++i)
        {
            cardAngles[i] = cards[i].rotation.z;
            cardColors[i] = cards[i].GetComponent<Image>().color;
        }
        hiddenCardCount = 0;
    }

    protected override void ScreenActivation()
    {
        // Both quest cards are switched on first, because the unlocked-count switch below may turn
        // them off again.
        questCards[0].gameObject.SetActive(true);
        questCards[1].gameObject.SetActive(true);
        uiProgressCard.BaseInit();
        uiQuestCards.BaseInit();
        uiProgressCard.Show(0.1f);
        uiQuestCards.Show(0.0f);
        // Tweens are reset so every entry starts the stack from its start pose.
        for (int index = 0; index < cards.Length; ++index)
            cards[index].GetComponent<TweenPlayer>().ResetToStart();
        questCards[0].GetComponent<TweenPlayer>().ResetToStart();
        questCards[1].GetComponent<TweenPlayer>().ResetToStart();
        List<Quest> allQuests = Singleton<QuestManager>.Instance.GetAllQuests();
        // Clamped to 0..5 to match the switch cases and the "/5" counter. For example, 7 unlocked
        // counts as 5.
        int countUnlockedQuest = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(), 0, 5);
        bool noActiveQuest = true;
        waitingForQuest = null;
        // The first active quest in list order fills the reward card and questCards[1];
        // questCards[0]'s button is disabled.
        for (int i = 0; i < allQuests.Count; ++i)
        {
            if (allQuests[i].IsActive)
            {
                Quest quest = allQuests[i];
                uiQuestRewardCard.Init(quest);
                questCards[1].Init(quest, false);
                questCards[0].DisableButton();
                noActiveQuest = false;
                break;
            }
        }
        // noActiveQuest stays true only when no quest is active; the screen then waits for the first
        // locked quest or, when none is left, shows just the progress card.
        if (noActiveQuest)
        {
            for (int i = 0; i < allQuests.Count; ++i)
            {
                if (!allQuests[i].IsUnlocked)
                {
                    Quest quest = allQuests[i];
                    uiQuestRewardCard.Init(quest);
                    questCards[1].Init(quest, false);
                    questCards[0].DisableButton();
                    waitingForQuest = quest;
                    break;
                }
            }
            // With no locked quest left, the progress card alone tweens from where it is to
            // placeholdersInHeight1p[0], and the reward card is given null.
            if (waitingForQuest == null)
            {
                grid.Clear(false);
                grid.Add(uiProgressCard.GetComponent<RectTransform>());
                TweenPosition tweenPosition = uiProgressCard.GetComponent<TweenPosition>();
                tweenPosition.from = uiProgressCard.transform.localPosition;
                tweenPosition.to = grid.placeholdersInHeight1p[0].anchoredPosition;
                tweenPosition.PlayForward();
                hiddenCardCount = 3;
                uiQuestRewardCard.Init(null);
            } else
            {
                // Waiting on a locked quest: the grid holds only the progress card.
                grid.Clear(true);
                grid.Add(uiProgressCard.GetComponent<RectTransform>());
                grid.RepositionAll();
            }
        } else
        {
            // An active quest places the quest-card group first and the progress card second.
            grid.Clear(true);
            grid.Add(uiQuestCards.GetComponent<RectTransform>());
            grid.Add(uiProgressCard.GetComponent<RectTransform>());
            grid.RepositionAll();
        }
        // Hidden cards equal 5 minus the unlocked count. For example, 3 unlocked hides 2 cards,
        // indices 0 and 1. At 1 unlocked questCards[0] is also hidden, and at 0 both quest cards
        // are hidden.
        switch (countUnlockedQuest)
        {
            case 5:
                hiddenCardCount = 0;
                break;
            case 4:
                hiddenCardCount = 1;
                break;
            case 3:
                hiddenCardCount = 2;
                break;
            case 2:
                hiddenCardCount = 3;
                break;
            case 1:
                hiddenCardCount = 4;
                questCards[0].gameObject.SetActive(false);
                break;
            case 0:
                questCards[0].gameObject.SetActive(false);
                questCards[1].gameObject.SetActive(false);
                hiddenCardCount = 5;
                break;
        }
        for (int index = 0; index < cards.Length; ++index)
        {
            // This hides indices 0 through hiddenCardCount - 1; when hiddenCardCount is 0, every card
            // stays visible.
            if (hiddenCardCount - 1 >= 0 && hiddenCardCount - 1 >= index)
                cards[index].gameObject.SetActive(false);
            else
                cards[index].gameObject.SetActive(true);
        }
        // Shows, for example, "3/5".
        questCountText.text = countUnlockedQuest + "/" + 5;
    }

    protected override void ScreenDeactivation()
    {
        // The grid is emptied on exit, and the next activation rebuilds it.
        grid.Clear(false);
    }

    private void Update()
    {
        // Polled every frame while a locked quest is awaited. Its unlockTime goes through
        // FromUnixTime and is compared against UTC now.
        if (waitingForQuest != null)
        {
            TimeSpan timeSpan = Singleton<QuestManager>.Instance.FromUnixTime(waitingForQuest.unlockTime) - DateTime.UtcNow;
            if (timeSpan.TotalSeconds < 0.0)
            {
                // The field is cleared before the switch, so the switch is requested once per
                // wait.
                waitingForQuest = null;
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Quests, 0.3f);
            }
        }
    }

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public override void DebugOnInputKeySpace()
    {
    }

    public void ExecuteButtonContinue()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
    }

    private IEnumerator IE_SkipCard()
    {
        // After one second, every stack tween and questCards[0]'s tween play. The hidden count
        // then grows by one, and the next NextCard call hides that card.
        yield return new WaitForSeconds(1f);
        for (int index = 0; index < cards.Length; ++index)
            cards[index].GetComponent<TweenPlayer>().Play();
        questCards[0].GetComponent<TweenPlayer>().Play();
        ++hiddenCardCount;
    }

    /// <summary>
    /// Order matters here. The still-active quest is put on questCards[1] before Claim or SkipQuest
    /// changes QuestManager. The list is then read again so the next active quest lands on
    /// questCards[0].
    /// </summary>
    public void NextCard(bool skip)
    {
        int countUnlockedQuest = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(), 0, 5);
        questCards[0].GetComponent<TweenPlayer>().ResetToStart();
        questCards[1].gameObject.SetActive(true);
        // Cards already counted as hidden are switched off; unlike activation, the others are not
        // switched back on.
        for (int index = 0; index < cards.Length; ++index)
        {
            if (hiddenCardCount - 1 >= 0 && hiddenCardCount - 1 >= index)
                cards[index].gameObject.SetActive(false);
        }
        questCards[1].GetComponent<TweenPlayer>().Play();
        for (int index = 0; index < cards.Length; ++index)
            cards[index].GetComponent<TweenPlayer>().ResetToStart();
        List<Quest> allQuests = Singleton<QuestManager>.Instance.GetAllQuests();
        for (int i = 0; i < allQuests.Count; ++i)
        {
            if (allQuests[i].IsActive)
            {
                Quest quest = allQuests[i];
                uiQuestRewardCard.Init(quest);
                questCards[1].Init(quest, false);
                break;
            }
        }
        if (skip)
        {
            Singleton<QuestManager>.Instance.SkipQuest();
            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
        } else
        {
            Singleton<QuestManager>.Instance.Claim();
            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Claim, 0f, 0f);
            Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
            Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
            Singleton<UiManager>.Instance.menuBar.UpdateRank();
        }
        // The unlocked count is re-read after the claim or skip, so the counter shows the new
        // state. At 0, questCards[0] is hidden.
        countUnlockedQuest = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(), 0, 5);
        if (countUnlockedQuest == 0)
            questCards[0].gameObject.SetActive(false);
        allQuests = Singleton<QuestManager>.Instance.GetAllQuests();
        bool noActiveQuest = true;
        for (int i = 0; i < allQuests.Count; ++i)
        {
            if (allQuests[i].IsActive)
            {
                Quest quest = allQuests[i];
                uiQuestRewardCard.Init(quest);
                questCards[0].Init(quest, false);
                noActiveQuest = false;
                break;
            }
        }
        if (noActiveQuest)
        {
            for (int i = 0; i < allQuests.Count; ++i)
            {
                if (!allQuests[i].IsUnlocked)
                {
                    Quest quest = allQuests[i];
                    uiQuestRewardCard.Init(quest);
                    waitingForQuest = quest;
                    break;
                }
            }
            // No quest remains, so the progress card tweens to placeholdersInHeight1p[0] and stack
            // cards 0–2 are hidden directly.
            if (waitingForQuest == null)
            {
                grid.Clear(false);
                grid.Add(uiProgressCard.GetComponent<RectTransform>());
                TweenPosition tweenPosition = uiProgressCard.GetComponent<TweenPosition>();
                tweenPosition.from = uiProgressCard.transform.localPosition;
                tweenPosition.to = grid.placeholdersInHeight1p[0].anchoredPosition;
                tweenPosition.PlayForward();
                cards[0].gameObject.SetActive(false);
                cards[1].gameObject.SetActive(false);
                cards[2].gameObject.SetActive(false);
                uiQuestRewardCard.Init(null);
            } else
            {
                // A quest is still locked, so the progress card moves to the same placeholder and
                // Update handles the unlock later.
                grid.Clear(false);
                grid.Add(uiProgressCard.GetComponent<RectTransform>());
                TweenPosition tweenPosition = uiProgressCard.GetComponent<TweenPosition>();
                tweenPosition.from = uiProgressCard.transform.localPosition;
                tweenPosition.to = grid.placeholdersInHeight1p[0].anchoredPosition;
                tweenPosition.PlayForward();
            }
        }
        questCountText.text = countUnlockedQuest + "/" + 5;
        // The stack tweens start one second after this call, through IE_SkipCard.
        StartCoroutine(IE_SkipCard());
    }

    public override void GoBack()
    {
        // Back behaves like Continue and returns to the main menu.
        ExecuteButtonContinue();
    }
}
