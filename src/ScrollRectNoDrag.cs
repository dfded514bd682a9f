/*
 * Passes drag and scroll events received by this object on to a ScrollRect. The scroll view then
 * still moves when the pointer starts over a child that catches those events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectNoDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
	public ScrollRect MainScroll;

	public void Start()
	{
		// Falls back to the nearest ScrollRect on this object or its parents.
		if(MainScroll == null) { MainScroll = transform.GetComponentInParent<ScrollRect>(); }
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		MainScroll.OnBeginDrag(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		MainScroll.OnDrag(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		MainScroll.OnEndDrag(eventData);
	}

	public void OnScroll(PointerEventData data)
	{
		MainScroll.OnScroll(data);
	}
}
