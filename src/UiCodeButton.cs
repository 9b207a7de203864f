/*
 * One button of the code-lock keypad. Pressing it asks the current code-lock minigame whether its
 * label is the expected next symbol, colors itself positive or negative, then submits the label.
 * The minigame calls ClearColor back to fade the button from that result color to the default
 * through a TweenColor and to mark it unused again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiCodeButton : MonoBehaviour, IPointerDownHandler
{

    public Color colorDefault;
    public Color colorPositive;
    public Color colorNegative;
    public Image foregroundImage;
    public Text label;
    public TweenColor tween;

    /// <summary>
    /// Marks buttons pressed during the current attempt; the minigame clears only those.
    /// </summary>
    public bool used { get; private set; }
    private bool rightCode;

    void Start()
    {
        foregroundImage.color = colorDefault;
        used = false;
    }

    public void ExecuteButton()
    {

    }

    #region IPointerDownHandler implementation

    public void OnPointerDown(PointerEventData eventData)
    {
        used = true;
        // The check must come before PutCode, because PutCode advances or rewinds the minigame's
        // position, and checking afterwards would compare against a different symbol.
        if (Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameCodeLock>().CheckCode(label.text))
        {
            foregroundImage.color = colorPositive;
            rightCode = true;
        }
        else
        {
            foregroundImage.color = colorNegative;
            rightCode = false;
        }
        // Stops any fade still running so its updates do not overwrite the result color just set.
        tween.Stop();
        Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameCodeLock>().PutCode(label.text);
    }

    /// <summary>
    /// The fade starts from the result color. PlayForward restarts the tween from its from end,
    /// replacing the color that OnPointerDown set.
    /// </summary>
    public void ClearColor(bool positive)
    {
        if (positive)
        {
            foregroundImage.color = colorPositive;
            tween.from = colorPositive;
        }
        else
        {
            foregroundImage.color = colorNegative;
            tween.from = colorNegative;
        }
        tween.to = colorDefault;
        tween.PlayForward();

        used = false;
    }

    #endregion
}
