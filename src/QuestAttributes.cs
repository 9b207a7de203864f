/*
 * Holds a quest's editable definition for the inspector: its kind, text, rewards, target and skip
 * cost, with the kind starting at None.
 */
using UnityEngine;

[System.Serializable]
public class QuestAttributes
{
    #region Properties

    public Quest.Type type = Quest.Type.None;

    public string title = string.Empty;
    public string description = string.Empty;

    public int rewardBombs = 0;
    public int rewardCoins = 0;
    public int rewardMoney = 0;

    public int target = 0;

    public Currency skipCurrency;
    public int skipPrice = 0;

    public bool show;

    #endregion
}
