using UnityEngine;

/// <summary>
/// Класс для позиционирования объектов интерфейса.
/// </summary>
public class UiPlaceholder : DeviceOrientation
{
    //change object size
    public bool changeRectSize;
    //object to move
    public RectTransform currentObject;
    //placeholders showing where ui will be positioned depending on orientation
    public RectTransform placeholderInWidth;
    public RectTransform placeholderInHeight;
    //change scale or position
    public bool changeScale = true;
    public Vector2 portraitScale = Vector2.one;
    public Vector2 landscapeScale = Vector2.one;
    //change position type - world or local
    public bool localPosition = true;

    /// <summary>
    /// Позиционирование объектов UI
    /// </summary>
    public void RepositionAll()
    {
        RectTransform placeholder = null;

        if (isLandscape)
        {
            placeholder = placeholderInWidth;
        }
        else
        {
            placeholder = placeholderInHeight;
        }

        // With no placeholder for the current orientation the object is left untouched, and its
        // size is left too.
        if (placeholder != null && currentObject != null)
        {
            if (localPosition)
            {
                // anchoredPosition depends on the anchors, so the placeholder and the object need
                // matching anchors for the copy to line up.
                currentObject.anchoredPosition = placeholder.anchoredPosition;
            }
            else
            {
                currentObject.transform.position = placeholder.transform.position;
            }

            if (changeRectSize)
            {
                // Size is copied only when asked, because sizeDelta also depends on the anchors.
                currentObject.sizeDelta = placeholder.sizeDelta;
            }
        }
    }

    protected override void OnLandscape()
    {
        SetTransformsScale(landscapeScale);
        RepositionAll();
    }

    protected override void OnPortrait()
    {
        SetTransformsScale(portraitScale);
        RepositionAll();
    }

    private void SetTransformsScale(Vector2 scale)
    {
        if (changeScale && currentObject != null)
        {
            // The Vector2 sets x and y; z stays 1.
            currentObject.transform.localScale = new Vector3(scale.x, scale.y, 1f);
        }
    }
}
