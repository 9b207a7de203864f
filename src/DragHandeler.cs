using UnityEngine;

/// <summary>
/// Holds the UI object being dragged, so drop targets can tell what was dropped on them.
/// </summary>
public static class DragHandeler {

    public static GameObject itemBeingDragged;
}
