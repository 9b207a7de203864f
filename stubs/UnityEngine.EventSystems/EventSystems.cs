// Stands in for UnityEngine.EventSystems' pointer and drag handler interfaces and PointerEventData.
namespace UnityEngine.EventSystems {
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    /// <summary>
    /// Holds only position in this stub; Unity's PointerEventData also carries delta, button and
    /// other pointer state.
    /// </summary>
    public class PointerEventData {
        public Vector2 position { get; set; }
    }
}
