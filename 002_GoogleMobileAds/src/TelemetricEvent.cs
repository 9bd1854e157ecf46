/*
 * Immutable record of one telemetry event: a base JSON object, an event-specific JSON object and a
 * category, set once in the constructor and returned as the same references.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class TelemetricEvent 
{
	public enum TelemetricEventType 
	{
		EV_GAMEPLAY,
		EV_DEBUG,
		EV_MONETARY
	}

	private JSONObject			_baseData;
	private JSONObject			_eventData;
	
	private TelemetricEventType _type;
	
	public TelemetricEvent(JSONObject baseData, JSONObject eventData, TelemetricEventType type)
	{
		_baseData = baseData;
		_eventData = eventData;
		_type = type;
	}
	
	public JSONObject GetBaseData() 
	{
		return _baseData;
	}
	
	public JSONObject GetEventData() 
	{
		return _eventData;
	}
	
	public TelemetricEventType GetEventType()
	{
		return _type;
	}
}
