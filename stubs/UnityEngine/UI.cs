// Stand-in for the engine's UI (UnityEngine.UI and CanvasGroup) and the pointer interfaces of
// UnityEngine.EventSystems: each keeps what it is told; nothing is drawn.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds UI and pointer state as plain fields that scripts and tests set and read; nothing is
    /// drawn or laid out.
    /// </summary>
    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Stored as given in this stub, while Unity clamps fillAmount to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Button : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class RectOffset
    {
        public int left;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
