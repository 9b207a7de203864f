using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snap-to-centre list: its items lie side by side in content, one spacing apart (measured
/// between distanceObject1 and distanceObject2); content eases so the item nearest the centre
/// ends up centred.
/// </summary>
public class UiScrollRectCenter : MonoBehaviour {

    public RectTransform content;
    public List<GameObject> items = new List<GameObject>();
    public GameObject distanceObject1;
    public GameObject distanceObject2;

    private float distance;

    public void Clear() {
        items.Clear();
        distance = 0;
    }

    public void Activate() {
        distance = Mathf.Abs(distanceObject2.transform.localPosition.x - distanceObject1.transform.localPosition.x);
    }

    void Update() {
        if (distance > 0 && items.Count > 0) {
            Vector2 position = content.anchoredPosition;
            int index = System.Math.Clamp((int)System.Math.Round(-position.x / distance), 0, items.Count - 1);
            content.anchoredPosition = new Vector2(Mathf.Lerp(position.x, -index * distance, 10f * Time.unscaledDeltaTime), position.y);
        }
    }
}
