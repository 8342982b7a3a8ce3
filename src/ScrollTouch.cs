using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The in-game touch area: a drag moves the planet as far as the finger moves. Planet.LateUpdate
/// keeps the planet on the screen.
/// </summary>
public class ScrollTouch : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// The last pointer event; UIManager hands it back to OnPointerUp to end a held drag.
    /// </summary>
    public PointerEventData eventDataTemp;

    private bool isDrag;

    /// <summary>
    /// World point under the finger at the last event of this drag.
    /// </summary>
    private Vector3 prevWorldPos;

    public void OnPointerDown(PointerEventData eventData)
    {
        eventDataTemp = eventData;
        isDrag = true;
        prevWorldPos = ScreenToWorld(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        eventDataTemp = eventData;
        // A drag that OnPointerUp already ended moves nothing, even while the finger stays down.
        if (!isDrag)
            return;

        Vector3 worldPos = ScreenToWorld(eventData.position);
        GameManager.Instance.myPlanet.transform.position += worldPos - prevWorldPos;
        prevWorldPos = worldPos;
    }

    /// <summary>
    /// Ends the drag. UIManager also calls it, with eventDataTemp, which may be null.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        eventDataTemp = eventData;
        isDrag = false;
    }

    private Vector3 ScreenToWorld(Vector2 screenPos)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
        worldPos.z = 0f;
        return worldPos;
    }
}
