using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Drags its object with the pointer and reports the object under the pointer (null over nothing) to
/// the begin, drag and end actions. No drag starts while the hand's CanvasGroup blocks no raycasts;
/// while dragging, the object's own image lets raycasts through to what lies below. BreakDrag ends the
/// drag at once: no further action of that drag runs.
/// </summary>
public class DragCompent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Image image;
    public CanvasGroup canvsGroup;
    public UnityAction<GameObject> OnBeginDragAction;
    public UnityAction<GameObject> OnDragAction;
    public UnityAction<GameObject> OnEndDragAction;

    private bool isDrag;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (canvsGroup != null && !canvsGroup.blocksRaycasts)
        {
            return;
        }
        isDrag = true;
        image.raycastTarget = false;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(eventData.pointerCurrentRaycast.gameObject);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDrag)
        {
            return;
        }
        transform.position = new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
        if (OnDragAction != null)
        {
            OnDragAction(eventData.pointerCurrentRaycast.gameObject);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDrag)
        {
            return;
        }
        BreakDrag();
        if (OnEndDragAction != null)
        {
            OnEndDragAction(eventData.pointerCurrentRaycast.gameObject);
        }
    }

    public void BreakDrag()
    {
        isDrag = false;
        image.raycastTarget = true;
    }
}
