/*
 * Points a UIButtonMessage at a handler whose name is built from a target word. For example, the
 * target "Home" gives "GoHome", which calls ContextualMenu.GoHome on the message's receiver.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButtonMessage))]
public class NavigationButton : MonoBehaviour {

	private UIButtonMessage uiButtonMessage;
	
	[SerializeField, HideInInspector]
	private string m_target;
	
	[SerializeField, HideInInspector]
	private string m_spriteName;
	
	
	[ExposeProperty]
	public string target
	{
		get
		{
			return m_target;
		}

		set
		{
			m_target = value;
        	// Fetched here, as Start may not have run yet when the target is set.
        	gameObject.GetComponent<UIButtonMessage>().functionName = "Go" + m_target;
		}
	}
	
	[ExposeProperty]
	public string spriteName
	{
		get
		{
			return m_spriteName;
		}

		set
		{
			m_spriteName = value;
		}
	}
	
	void Start()
	{		
		uiButtonMessage = gameObject.GetComponent<UIButtonMessage>();
		
		// The receiver is the target set on UIButtonMessage, and this button has none of its own.
		if(uiButtonMessage.target == null)
		{
			throw new Exception("No event receiver was assigned to this Navigation Button script.");
		}
		

	}
}
