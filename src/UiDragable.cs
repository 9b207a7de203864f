/*
 * Lets a UI element be dragged by the pointer inside its canvas. Start caches the canvas camera
 * and transforms. While a drag is in progress, the element's CanvasGroup stops blocking raycasts,
 * so pointer hits reach what lies beneath it. Each drag event turns the pointer position into a
 * canvas-local point, moves objectTransform there, keeps the RectTransform inside parentRT and
 * records this object in DragHandeler.itemBeingDragged. Ending the drag, or calling Reset, makes
 * it block raycasts again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiDragable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    public Transform objectTransform;
    public Canvas parentCanvas;
    public RectTransform parentRT;

    Camera canvasCamera;
    RectTransform canvasRT;
    Transform canvasTransform;
    RectTransform objectRT;

    void Start()
    {
        canvasCamera = parentCanvas.worldCamera;
        canvasRT = parentCanvas.transform as RectTransform;
        canvasTransform = parentCanvas.transform;
		objectRT = GetComponent<RectTransform>();
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.FuseGrab);
	}

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        Vector2 position;

        // The screen point becomes a point local to the canvas rect, then TransformPoint turns it
        // back into a world position, so the object follows the pointer under any canvas camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRT, eventData.position, canvasCamera, out position);

        objectTransform.position = canvasTransform.TransformPoint(position);
		Functions.ScreenEdgeLimiter(parentRT.sizeDelta.x, parentRT.sizeDelta.y, objectRT, 0f, 0f, 0f, 0f);
		DragHandeler.itemBeingDragged = gameObject;
    }

	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

	public void Reset()
	{
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}
}
