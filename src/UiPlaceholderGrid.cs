/*
 * Lays out up to six registered UI items by copying anchors and positions from one of twelve
 * placeholder sets, chosen by orientation and item count, and rescales them when the orientation
 * changes. Items are added one by one into two parallel lists and cleared, optionally hidden,
 * between uses. RepositionAll stores its offset, so the orientation handlers reapply the same one.
 * Reposition lays out a caller's list the same way, without touching the stored items, offset or
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Предоставляет возможность разместить объекты по сетке.
/// </summary>
public class UiPlaceholderGrid : DeviceOrientation
{
    /// <summary>
    /// Списки позиций объектов.
    /// </summary>
    public RectTransform[] placeholdersInWidth1p;
    /// <summary>
    /// The set used is the one whose position in the series equals the item count; three items in
    /// landscape use placeholdersInWidth3p. Each array must hold at least as many entries as the
    /// items it lays out, since it is indexed by item.
    /// </summary>
    public RectTransform[] placeholdersInWidth2p;
    public RectTransform[] placeholdersInWidth3p;
    public RectTransform[] placeholdersInWidth4p;
    public RectTransform[] placeholdersInWidth5p;
    public RectTransform[] placeholdersInWidth6p;

    /// <summary>
    /// These sets serve portrait, that is whenever isLandscape is false.
    /// </summary>
    public RectTransform[] placeholdersInHeight1p;
    public RectTransform[] placeholdersInHeight2p;
    public RectTransform[] placeholdersInHeight3p;
    public RectTransform[] placeholdersInHeight4p;
    public RectTransform[] placeholdersInHeight5p;
    public RectTransform[] placeholdersInHeight6p;

    /// <summary>
    /// Размер объектов.
    /// </summary>
    public Vector3 portraitScale = Vector3.one;
    /// <summary>
    /// Applied to every registered item by the orientation handlers, landscapeScale in landscape
    /// and portraitScale in portrait.
    /// </summary>
    public Vector3 landscapeScale = Vector3.one;

    /// <summary>
    /// Содержит объекты.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();
    /// <summary>
    /// Содержит объекты интерфейса.
    /// </summary>
    private List<RectTransform> itemsRT = new List<RectTransform>();
    /// <summary>
    /// Смещение объектов.
    /// </summary>
    private Vector2 offset = Vector2.zero;

    public int count
    {
        // Number of items added since the last Clear.
        get { return items.Count; }
    }

    public void Add(RectTransform objectRT)
    {
        // Both lists grow together, so index i refers to the same object in each.
        items.Add(objectRT.gameObject);
        itemsRT.Add(objectRT);
    }

    public List<RectTransform> GetRTItems()
    {
        // The list itself is returned, so changes made by the caller affect later layouts.
        return itemsRT;
    }

    public void Clear(bool hide = true)
    {
        // With hide, each object is deactivated before being forgotten; with false they stay as
        // they are.
        if (hide)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SetActive(false);
            }
        }

        items.Clear();
        itemsRT.Clear();
    }

    public void RepositionAll(Vector2 offset)
    {
        // Stored so that OnLandscape and OnPortrait reposition with the same offset.
        this.offset = offset;

        RectTransform[] rects = null;

        if (isLandscape)
        {
            // A count of 0 or more than 6 matches no case, leaving rects null, so nothing moves.
            switch (itemsRT.Count)
            {
                case 1:
                    rects = placeholdersInWidth1p;
                    break;
                case 2:
                    rects = placeholdersInWidth2p;
                    break;
                case 3:
                    rects = placeholdersInWidth3p;
                    break;
                case 4:
                    rects = placeholdersInWidth4p;
                    break;
                case 5:
                    rects = placeholdersInWidth5p;
                    break;
                case 6:
                    rects = placeholdersInWidth6p;
                    break;
            }
        }
        else
        {
            switch (itemsRT.Count)
            {
                case 1:
                    rects = placeholdersInHeight1p;
                    break;
                case 2:
                    rects = placeholdersInHeight2p;
                    break;
                case 3:
                    rects = placeholdersInHeight3p;
                    break;
                case 4:
                    rects = placeholdersInHeight4p;
                    break;
                case 5:
                    rects = placeholdersInHeight5p;
                    break;
                case 6:
                    rects = placeholdersInHeight6p;
                    break;
            }
        }

        if (rects != null && rects.Length > 0)
        {
            for (int i = 0; i < itemsRT.Count; i++)
            {
                // The position is applied last, relative to the anchors just copied. A placeholder
                // at (0, -40) with offset (10, 0) puts the item at (10, -40).
                itemsRT[i].anchorMax = rects[i].anchorMax;
                itemsRT[i].anchorMin = rects[i].anchorMin;
                itemsRT[i].anchoredPosition = rects[i].anchoredPosition + offset;
            }
        }
    }

    public void RepositionAll()
    {
        // Also resets the stored offset, so later orientation changes use zero as well.
        offset = Vector2.zero;
        RepositionAll(offset);
    }

    /// <summary>
    /// Подбирает объекты в соответствии с сеткой.
    /// </summary>
    public void Reposition(List<RectTransform> objects, Vector2 offset)
    {
        // Nothing is stored here, so a later orientation change will not move these objects unless
        // they are also registered through Add.
        RectTransform[] rects = null;

        if (isLandscape)
        {
            switch (objects.Count)
            {
                case 1:
                    rects = placeholdersInWidth1p;
                    break;
                case 2:
                    rects = placeholdersInWidth2p;
                    break;
                case 3:
                    rects = placeholdersInWidth3p;
                    break;
                case 4:
                    rects = placeholdersInWidth4p;
                    break;
                case 5:
                    rects = placeholdersInWidth5p;
                    break;
                case 6:
                    rects = placeholdersInWidth6p;
                    break;
            }
        }
        else
        {
            switch (objects.Count)
            {
                case 1:
                    rects = placeholdersInHeight1p;
                    break;
                case 2:
                    rects = placeholdersInHeight2p;
                    break;
                case 3:
                    rects = placeholdersInHeight3p;
                    break;
                case 4:
                    rects = placeholdersInHeight4p;
                    break;
                case 5:
                    rects = placeholdersInHeight5p;
                    break;
                case 6:
                    rects = placeholdersInHeight6p;
                    break;
            }
        }

        if (rects != null && rects.Length > 0)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].anchorMax = rects[i].anchorMax;
                objects[i].anchorMin = rects[i].anchorMin;
                objects[i].anchoredPosition = rects[i].anchoredPosition + offset;
            }
        }
    }

    protected override void OnLandscape()
    {
        // Scales first, then reapplies the layout with the offset kept from the last RepositionAll
        // call.
        SetTransformsScale(landscapeScale);
        RepositionAll(offset);
    }

    protected override void OnPortrait()
    {
        SetTransformsScale(portraitScale);
        RepositionAll(offset);
    }

    private void SetTransformsScale(Vector3 scale)
    {
        // Only registered items are scaled; lists passed to Reposition are not.
        for (int i = 0; i < itemsRT.Count; i++)
        {
            itemsRT[i].transform.localScale = scale;
        }
    }
}
