/*
 * Describes one on-screen control action, such as shot, shield, reload, pause or weapon switch, as
 * an InputEvent with a kind and a boolean flag. The shorter constructors default the flag to false
 * and the source to null.
 */
using UnityEngine;

public class HUDEvent : InputEvent
{
	public enum EventType
	{
		SHOT, SHIELD, SHOCKWAVE, RELOAD, PICKUP, PAUSE, SW_WEAPON
	}

	protected EventType _eventType;
	
	protected bool _flag;

	public HUDEvent(EventType eventType, bool flag, object source) : base(source)
	{
		_eventType = eventType;
		_flag = flag;
	}
		
	public HUDEvent(EventType eventType, bool flag) : this(eventType, flag, null)
	{

	}

	public HUDEvent(EventType eventType) : this(eventType, false, null)
	{

	}

	public EventType GetEventType()
	{
		return _eventType;
	}
	
	public void SetEventType(EventType eventType)
	{
		_eventType = eventType;
	}

	public bool GetFlag()
	{
		return _flag;
	}
	
	public void SetFlag(bool flag)
	{
		_flag = flag;
	}
}
