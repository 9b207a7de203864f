/*
 * Fills a reward row: the icon follows the reward type, and the text shows the value with a
 * leading plus.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiReward : MonoBehaviour
{
    public enum RewardType
    {
        Coins,
        Money,
        Time,
    }

	public Sprite   spriteMoney;
	public Sprite   spriteCoins;
	public Sprite   spriteTime;

	public Image    icon;
	public Text     valueText;

	public void Init(RewardType type, int value)
	{
		switch (type) {
			case RewardType.Coins:
				icon.sprite = spriteCoins;
				break;
			case RewardType.Money:
				icon.sprite = spriteMoney;
				break;
			case RewardType.Time:
				icon.sprite = spriteTime;
				break;
		}

		// Time rewards get ".0" appended after the formatted value; the other types show the
		// formatted value alone.
		if (type == RewardType.Time) {
			valueText.text = '+' + Functions.GetCurrencyFormat(value) + ".0";
		} else {
			valueText.text = '+' + Functions.GetCurrencyFormat(value);
		}
	}
}
