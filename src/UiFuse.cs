/*
 * A draggable fuse carrying the color index and letter that a socket compares on drop. Init sets
 * its look and data, gives it a random tilt of 0 to 354 degrees, then calls Reset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiFuse : UiDragable
{
    public Image bodyImage;
    public Text letterText;

    public Color color { get; set; }
    public string letter { get; set; }
    public int colorIndex { get; set; }

    public void Init(Color color, int colorIndex, string letter)
    {
        this.color = color;
        bodyImage.color = color;
        this.letter = letter;
        letterText.text = letter;
        this.colorIndex = colorIndex;
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 355)));
        Reset();
    }
}
