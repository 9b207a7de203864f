using UnityEngine;

/// <summary>
/// Позиционирует объекты равномерно на экране.
/// </summary>
public class UiObjectPlaceholder : DeviceOrientation
{
    //object to move
    public Transform currentObject;
    //placeholders showing where ui will be positioned depending on orientation
    public Transform placeholderInWidth;
    public Transform placeholderInHeight;
    //change scale or position
    public bool changeScale = true;
    public Vector3 portraitScale = Vector3.one;
    public Vector3 landscapeScale = Vector3.one;
    //change position type - world or local
    public bool localPosition = true;

    /// <summary>
    /// Меняет положение UI объектов
    /// </summary>
    public void RepositionAll()
    {
        Transform placeholder = null;

        // Landscape uses the width placeholder and portrait the height one; if either is
        // unassigned, the object keeps its place.
        if (isLandscape)
        {
            placeholder = placeholderInWidth;
        }
        else
        {
            placeholder = placeholderInHeight;
        }

        if (placeholder != null && currentObject != null)
        {
            if (localPosition)
            {
                // Local mode copies only localPosition, so both transforms need the same parent
                // for the copy to land in the same spot.
                currentObject.localPosition = placeholder.localPosition;
            }
            else
            {
                currentObject.position = placeholder.position;
            }
        }
    }

    protected override void OnLandscape()
    {
        // Scale is applied before the move, and both run on every orientation change.
        SetTransformsScale(landscapeScale);
        RepositionAll();
    }

    protected override void OnPortrait()
    {
        SetTransformsScale(portraitScale);
        RepositionAll();
    }

    /// <summary>
    /// Меняет размеры объекта.
    /// </summary>
    private void SetTransformsScale(Vector3 scale)
    {
        if (changeScale && currentObject != null)
        {
            currentObject.localScale = scale;
        }
    }
}
