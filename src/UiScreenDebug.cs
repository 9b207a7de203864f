/*
 * Debug screen for editing saved game data: it adds coins or money from text fields, resets data,
 * switches the graphics quality level and steps the EMP and flash counts within 0 to 99. Each
 * change writes straight to GameSettings data, and the coin and money changes also refresh the
 * menu bar.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiScreenDebug : UiScreen
{
    public UIDebugValueChanger[]    debugValueChanger;
    public InputField               inputCoins;
    public InputField               inputMoney;
    public Dropdown                 qualityDropdown;

    // consumables
    public Text         empCount;
    public Text         flashCount;
    public Button       empButtonLeft;
    public Button       empButtonRight;
    public Button       flashButtonLeft;
    public Button       flashButtonRight;

    protected override void ScreenActivation()
    {
        for (int i = 0; i < debugValueChanger.Length; i++)
        {
            debugValueChanger[i].Activate();
        }

        inputCoins.text     = "1000";
        inputMoney.text     = "1000";

        // Options are built in QualitySettings.names order, so a dropdown index is also a quality
        // level index, which OnQualityChanged relies on.
        string[] names = QualitySettings.names;
        List<Dropdown.OptionData>     itemList = new List<Dropdown.OptionData>();
        qualityDropdown.ClearOptions();
        for (int i = 0; i < names.Length; i++)
        {
            itemList.Add(new UnityEngine.UI.Dropdown.OptionData(names[i]));
        }
        qualityDropdown.AddOptions(itemList);
        qualityDropdown.value = QualitySettings.GetQualityLevel();

        // consumables
        SetConsumables();
    }

    protected override void ScreenDeactivation()
    {
    }

    public void ExecuteButtonHome()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0.0f, 0.0f);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonHome();
    }

    public void ExecuteButtonAddCoins()
    {
        // The field text is parsed with int.Parse, so it must hold a whole number; the preset is
        // 1000.
        Singleton<GameSettings>.Instance.data.coins += int.Parse(inputCoins.text);
        Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
    }

    public void ExecuteButtonAddMoney()
    {
        Singleton<GameSettings>.Instance.data.money += int.Parse(inputMoney.text);
        // Added money also counts toward the SaveOrBuyMoney quest by the same amount.
        Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, int.Parse(inputMoney.text));
        Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
    }

    public void ExecuteButtonResetData()
    {
        Singleton<GameSettings>.Instance.ResetData();
    }

    public override void GoBack()
    {
        ExecuteButtonHome();
    }

    public void OnQualityChanged()
    {
        // Passing true also applies the level's expensive changes right away.
        QualitySettings.SetQualityLevel(qualityDropdown.value, true);
    }

    public void ExecuteEmp(int value)
    {
        // && binds tighter than ||, so a step applies when raising a count below 99 or lowering
        // one above 0. Only the count before the step is checked, so the range 0 to 99 holds for
        // steps of one.
        if (value > 0 && Singleton<GameSettings>.Instance.data.empCount < 99 || value < 0 && Singleton<GameSettings>.Instance.data.empCount > 0)
        {
            Singleton<GameSettings>.Instance.data.empCount += value;
        }
        SetConsumables();
    }

    public void ExecuteFlash(int value)
    {
        if (value > 0 && Singleton<GameSettings>.Instance.data.flashCount < 99 || value < 0 && Singleton<GameSettings>.Instance.data.flashCount > 0)
        {
            Singleton<GameSettings>.Instance.data.flashCount += value;
        }
        SetConsumables();
    }

    /// <summary>
    /// Refreshes both counts and turns off each button at its bound: the right button at 99, the
    /// left button at 0.
    /// </summary>
    private void SetConsumables()
    {
        empCount.text = Singleton<GameSettings>.Instance.data.empCount.ToString();
        flashCount.text = Singleton<GameSettings>.Instance.data.flashCount.ToString();
        empButtonRight.interactable = Singleton<GameSettings>.Instance.data.empCount < 99;
        empButtonLeft.interactable = Singleton<GameSettings>.Instance.data.empCount > 0;
        flashButtonRight.interactable = Singleton<GameSettings>.Instance.data.flashCount < 99;
        flashButtonLeft.interactable = Singleton<GameSettings>.Instance.data.flashCount > 0;
    }
}
