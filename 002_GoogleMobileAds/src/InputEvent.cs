/*
 * Base for input events. It holds the object that raised the event, which may be null.
 */
using UnityEngine;

public class InputEvent 
{
	protected object _source;

	public InputEvent(object source)
	{
		_source = source;
	}

	public object GetSource()
	{
		return _source;
	}

	public void SetSource(object source)
	{
		_source = source;
	}
}
