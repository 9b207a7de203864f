/*
 * A drop target in the fuses minigame that accepts one fuse. Init gives it a color index and
 * letter, or blinds it, and OnDrop compares the dropped fuse against them. A match marks the
 * socket plugged and asks the minigame to check progress; a mismatch fails the minigame. Either
 * way the socket shows a fuse in the dropped one's color, hides the dragged object and takes no
 * further drops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiFuseSocket : MonoBehaviour, IDropHandler {
    public GameObject fuse;
    public Image bodyImage;
    public Text letterText;
    public Color colorBlind;
    public GameObject blinder;

    public bool isPlugged { get; private set; }
    
	private Color color;
    private int colorIndex;
    private string letter;
    private bool isOccupied;
    public bool isInitiated
    {
        get; set;
    }

    public void Init(Color color, int colorIndex, string letter, bool blinded)
    {
        // A blinded socket shows colorBlind and starts out occupied, so it never accepts a drop
        // and never becomes plugged.
        if (blinded)
        {
            this.color = colorBlind;
            blinder.SetActive(true);
            isOccupied = true;
        }
        else
        {
            this.color = color;
            blinder.SetActive(false);
            isOccupied = false;
        }
           
		bodyImage.color = this.color;
		this.letter = letter;
		letterText.text = letter;
		this.colorIndex = colorIndex;

		isPlugged = false;
		fuse.SetActive(false);
        isInitiated = true;
    }

	void IDropHandler.OnDrop(PointerEventData eventData) {

        // isOccupied allows one drop per Init, whether right or wrong.
        if (!isOccupied)
        {
            fuse.GetComponent<Image>().color = DragHandeler.itemBeingDragged.GetComponent<UiFuse>().color;
            Debug.Log("|Drop");
            fuse.SetActive(true);
            DragHandeler.itemBeingDragged.SetActive(false);

            // Both the color index and the letter must match; the color value itself is not
            // compared.
            if(DragHandeler.itemBeingDragged.GetComponent<UiFuse>().colorIndex == colorIndex && DragHandeler.itemBeingDragged.GetComponent<UiFuse>().letter.Equals(letter))
            {
                Debug.Log("Right fuse");
                isPlugged = true;

                Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameFuses>().Check();
                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.FuceClick);
            }
            else
            {
                Debug.Log("Wrong fuse");
                Singleton<MiniGameManager>.Instance.currentMiniGame.Fail();
            }
            isOccupied = true;
        }
	}
}
