/*
 * Holds the UI references of one leaderboard row. isVisible toggles only the content object,
 * leaving background alone, and it skips SetActive when the value doesn't change. Because the flag
 * starts true, setting it to true first does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLeaderboardLine : MonoBehaviour {

    bool mIsVisible = true;
    public bool isVisible
    {
        get
        {
            return mIsVisible;
        }
        set
        {
            if (mIsVisible != value)
            {
                content.SetActive(value);
                mIsVisible = value;
            }
        }
    }
    public GameObject background;
    public Text highscore;
    public Text name;
    public Text rank;
    public GameObject content;
    public Transform currentTransform;
    public Image character;
    public Image flag;
    public Image profilePicture;
}
