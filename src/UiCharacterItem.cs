/*
 * Builds one character card: it shows the character's sprite, sets the card's buttons, panels and
 * price to match the state CharacterPreferences reports for it, and runs the purchase when the
 * main button is used. Activate or ActivateWithSale sets index and the sale flag, then calls
 * SetVisual, which reads them. SetVisual calls SetPrice, which stores the currency and price that
 * ExecuteButtonBuy later charges. For early-access characters, UpdateRank adds up the bombs still
 * needed before the character's rank and fills the progress bar with that figure.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCharacterItem : UiCard {

	public Text textRank;
	public Text textHearts;

	public GameObject buttonBuyCoins;
	public GameObject buttonBuyMoney;
	public GameObject buttonBuyFree;
	public GameObject buttonEquipped;
	public GameObject buttonNeedRank;
	public GameObject buttonNeedPrevious;
	public GameObject sale;
	public GameObject infoPanel;
	public GameObject lockedObject;

	public Text saleText;
	public Image characterIcon;
	public Button mainButton;

	public GameObject boughtObject;

	public RectTransform progressBar;
	public RectTransform progress;
	public Text bombLeft;
	public Text bombLeft2;

    bool isVisible = false;
	/// <summary>
	/// The last values passed to SetPrice. ExecuteButtonBuy charges exactly these, so they only
	/// mean something after SetVisual has run through the Unlocked or EarlyAccess case.
	/// </summary>
	int price;
	Currency currency;
	/// <summary>
	/// salePercent is read only while isSale is true. Activate clears isSale but keeps the previous
	/// percent.
	/// </summary>
	bool isSale;
	float salePercent;
    
	public int index {
		get;
		set;
	}

	/// <summary>
	/// index has to be set before SetVisual, because SetVisual looks up characterSettings and State
	/// by it. Clearing isSale here stops a discount from an earlier sale activation being carried
	/// over.
	/// </summary>
	public void Activate(int characterIndex)
	{
		BaseInit();
		gameObject.SetActive(true);
		index = characterIndex;
		isSale = false;

		characterIcon.sprite = UiManager.Instance.screenCharacters.characterSprites[characterIndex];
		characterIcon.SetNativeSize();

		SetVisual();
	}

	/// <summary>
	/// SetSale runs after SetVisual because SetVisual hides the sale badge as its first step.
	/// </summary>
	public void ActivateWithSale(int characterIndex, float salePercent)
	{
		BaseInit();
		gameObject.SetActive(true);
		isSale = true;
		this.salePercent = salePercent;
		index = characterIndex;
		characterIcon.sprite = UiManager.Instance.screenCharacters.characterSprites[characterIndex];
		characterIcon.SetNativeSize();

		SetVisual();
		SetSale(salePercent);
	}

	/// <summary>
	/// Every state object is hidden first, so a reused card never keeps buttons from its previous
	/// state. The switch then turns on only what belongs to the current state and decides whether
	/// the main button is interactable.
	/// </summary>
	public void SetVisual()
	{
		buttonBuyCoins.SetActive(false);
		buttonBuyMoney.SetActive(false);
		buttonEquipped.SetActive(false);
		buttonNeedRank.SetActive(false);
		buttonBuyFree.SetActive(false);
		buttonNeedPrevious.SetActive(false);
		infoPanel.SetActive(false);
		sale.SetActive(false);
		boughtObject.SetActive(false);
		progressBar.gameObject.SetActive(false);
		lockedObject.SetActive(false);

		CharacterPreferences.CharacterSettings character = CharacterPreferences.Instance.characterSettings[index];

		textRank.text = character.rank.ToString();
		textHearts.text = character.hearts.ToString();

		switch (CharacterPreferences.Instance.State(index))
		{
			case CharacterPreferences.StateType.Equipped:
				buttonEquipped.SetActive(true);
				mainButton.interactable = false;
				infoPanel.SetActive(true);
				break;
			case CharacterPreferences.StateType.Bought:
				mainButton.interactable = false;
				boughtObject.SetActive(true);
				break;
			case CharacterPreferences.StateType.Unlocked:
				// The discounted price is rounded to the nearest whole number. For example, a
				// value of 199 at 15 percent gives 199 * 0.85 = 169.15, which becomes 169.
				if (isSale)
				{
					SetPrice(character.price.currency, Mathf.RoundToInt(character.price.value * (1f - salePercent / 100f)));
				}
				else
				{
					SetPrice(character.price.currency, character.price.value);
				}
				mainButton.interactable = true;
				infoPanel.SetActive(true);
				break;
			// An early-access character can be bought before its rank is reached, at earlyPrice,
			// and it shows how many bombs remain until that rank.
			case CharacterPreferences.StateType.EarlyAccess:
				progressBar.gameObject.SetActive(true);
				buttonNeedRank.SetActive(true);
				infoPanel.SetActive(true);
				if (isSale)
				{
					SetPrice(character.earlyPrice.currency, Mathf.RoundToInt(character.earlyPrice.value * (1f - salePercent / 100f)));
				}
				else
				{
					SetPrice(character.earlyPrice.currency, character.earlyPrice.value);
				}
				mainButton.interactable = true;
				UpdateRank();
				break;
			case CharacterPreferences.StateType.NeedPrevious:
				buttonNeedPrevious.SetActive(true);
				mainButton.interactable = false;
				break;
			case CharacterPreferences.StateType.Locked:
				lockedObject.SetActive(true);
				mainButton.interactable = false;
				break;
		}
	}

	/// <summary>
	/// Shows the buy button for the currency and writes the formatted price into its child called
	/// "Price". The free button has no price text. For any other currency no button is shown, but
	/// the currency and price are still stored for ExecuteButtonBuy.
	/// </summary>
	void SetPrice(Currency currency, int price)
	{
		switch (currency)
		{
			case Currency.coins:
				buttonBuyCoins.SetActive(true);
				buttonBuyCoins.transform.FindChild("Price").GetComponent<Text>().text = Functions.GetCurrencyFormat(price);
				buttonBuyCoins.GetComponent<UiCanvasGroupFader>().Show(true);
				break;
			case Currency.money:
				buttonBuyMoney.SetActive(true);
				buttonBuyMoney.transform.FindChild("Price").GetComponent<Text>().text = Functions.GetCurrencyFormat(price);
				buttonBuyMoney.GetComponent<UiCanvasGroupFader>().Show(true);
				break;
			case Currency.free:
				buttonBuyFree.SetActive(true);
				buttonBuyFree.GetComponent<UiCanvasGroupFader>().Show(true);
				break;
			default:
				break;
		}

		this.currency = currency;
		this.price = price;
	}

	void SetSale(float percent)
	{
		sale.SetActive(true);
		saleText.text = "SALE " + percent + "%";
	}

	/// <summary>
	/// BuyForPrice decides success. On success the character becomes both bought and equipped, the
	/// coin and money bars refresh, and the cards are redrawn. On failure the Store screen is
	/// opened on the tab for the missing currency.
	/// </summary>
	public void ExecuteButtonBuy ()
	{
		if (GameSettings.Instance.BuyForPrice(currency, price))
		{
            Analytics.Instance.logPurchaseEvent("characters_" + index, currency, price);

			UiManager.Instance.menuBar.UpdateCoins(true, true);
			UiManager.Instance.menuBar.UpdateMoney(true, true);

			GameSettings.Instance.data.characterEquipped = index;
			GameSettings.Instance.data.characters[index].bought = 1;
			AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.Click);

			// After a sale purchase only this card is redrawn, and the HQ screen and player health
			// are told about the new character. Any other purchase redraws every card on the
			// characters screen, since they all read the shared characterEquipped value.
			if (isSale)
			{
				SetVisual();
				UiManager.Instance.screenHQ.previousUsedCharacterSale = true;
				GameMaster.Instance.RefreshHealth();
			}
			else
			{
				UiManager.Instance.screenCharacters.SetVisualAll();
			}

			// The buy-character tutorial step ends only if the purchase was made from the
			// Characters screen.
			if (TutorialManager.Instance.state == TutorialManager.State.BuyCharacter && UiManager.Instance.currentScreen == UiManager.Screens.Characters)
			{
				TutorialManager.Instance.Deactivate();
			}

			if(UiManager.Instance.currentScreen == UiManager.Screens.HQ)
			{
				GameMaster.Instance.player.ResetCharacterModel();
			}

			AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
            
			if (currency != Currency.free)
			{
				AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.Buy);
			}
		}
		else
		{
			AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.Wrong);
			// Every currency except coins, free included, selects the money tab.
			if (currency == Currency.coins)
			{
				UiManager.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
			}
			else
			{
				UiManager.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
			}

			// When the currency is video, the wrong sound plays but the screen stays where it is.
			if (currency != Currency.video)
				UiManager.Instance.SwitchToScreen(UiManager.Screens.Store);
		}
	}

	/// <summary>
	/// The first 31 percent of the bar width is always filled, and percentValue spreads over the
	/// other 69 percent. With a bar 100 wide and a value of 0.5, the width is 100 - 69 + 34.5 =
	/// 65.5.
	/// </summary>
	public void SetRankProgressBar (float percentValue)
	{
		float maxBarWidth = progressBar.sizeDelta.x * 0.69f;
		progress.sizeDelta = new Vector2(progressBar.sizeDelta.x - maxBarWidth + maxBarWidth * percentValue, progress.sizeDelta.y);
		// From 0.65 up, the second label is shown in place of the first, and both carry the same
		// text.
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

	/// <summary>
	/// Adds defusedBombs for the ranks from currentRank up to just below the character's rank minus
	/// one, capped at the number of settings. With currentRank 2 and a character rank of 5,
	/// settings[2] and settings[3] are added. Bombs already defused in the current rank are then
	/// subtracted for the label and used as the bar's fraction.
	/// </summary>
	void UpdateRank()
	{
		RankPreferences rankPreferences = RankPreferences.Instance;
		CharacterPreferences.CharacterSettings character = CharacterPreferences.Instance.characterSettings[index];

		int totalBombs = 0;
		for (int i = rankPreferences.currentRank; i < character.rank - 1 && i < rankPreferences.settings.Count; i++)
		{
			totalBombs += rankPreferences.settings[i].defusedBombs;
		}

        bombLeft.text = bombLeft2.text = (totalBombs - rankPreferences.currentDefusedBombs).ToString();
		SetRankProgressBar((float)rankPreferences.currentDefusedBombs / totalBombs);
	}
}
