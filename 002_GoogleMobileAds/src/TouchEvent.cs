/*
 * Carries one touch as an InputEvent: its screen position, whether it is a press, release or drag,
 * a press time and a drag delta. The shorter constructors chain to the full one, filling press
 * time with 0, drag delta with Vector2.zero and source with null.
 */
using UnityEngine;

public class TouchEvent : InputEvent
{
	public enum EventType
	{
		PRESS, RELEASE, DRAG
	}
		
	// TOUCH EVENT
	protected Vector2 _screenPosition;
	protected EventType _eventType;
	protected float _pressTime;	
	/// <summary>
	/// Stays Vector2.zero for events built without a delta, so this value alone cannot tell a drag
	/// that did not move from an event that never set it.
	/// </summary>
	protected Vector2 _dragDelta;

	public TouchEvent(Vector2 screenPosition, EventType eventType) : this(screenPosition, eventType, 
		0.0f, Vector2.zero, null)
	{
			
	}

	public TouchEvent(Vector2 screenPosition, EventType eventType, float pressTime) : this(screenPosition, eventType, 
		pressTime, Vector2.zero, null)
	{
			
	}

	public TouchEvent(Vector2 screenPosition, EventType eventType, float pressTime, Vector2 dragDelta) : this(screenPosition, eventType, 
		pressTime, dragDelta, null)
	{
						
	}

	public TouchEvent(Vector2 screenPosition, EventType eventType, float pressTime, 
		Vector2 dragDelta, object source) : base(source)
	{
		_screenPosition = screenPosition;
		_eventType = eventType;
		_pressTime = pressTime;
		_dragDelta = dragDelta;
	}

	public Vector2 GetScreenPosition()
	{
		return _screenPosition;
	}

	public void SetScreenPosition(Vector2 screenPosition)
	{
		_screenPosition = screenPosition;
	}
		
	public EventType GetEventType()
	{
		return _eventType;
	}
		
	public void SetEventType(EventType eventType)
	{
		_eventType = eventType;
	}

	public float GetPressTime()
	{
		return _pressTime;
	}

	public void SetPressTime(float pressTime)
	{
		_pressTime = pressTime;
	}

	public Vector2 GetDragDelta()
	{
		return _dragDelta;
	}

	public void SetDragDelta(Vector2 dragDelta)
	{
		_dragDelta = dragDelta;
	}
}
