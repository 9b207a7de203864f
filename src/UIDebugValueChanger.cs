using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug screen widget for one whole-number setting of GameSettings, named by field: shows its
/// value and steps it with its - and + buttons.
/// </summary>
public class UIDebugValueChanger : MonoBehaviour {

    public string field;
    public Text valueText;

    public void Activate() {
        valueText.text = field + ": " + Field().GetValue(Singleton<GameSettings>.Instance);
    }

    public void ExecuteChange(int value) {
        Field().SetValue(Singleton<GameSettings>.Instance, (int)Field().GetValue(Singleton<GameSettings>.Instance) + value);
        Activate();
    }

    private FieldInfo Field() {
        return typeof(GameSettings).GetField(field);
    }
}
