/*
 * Shows a title, subtitle and image on child NGUI widgets and, through DoAction, asks a receiver
 * to load a chosen level. Each property setter stores its serialized field and then writes the
 * value to a child object found by name. Start finds the receiver, so DoAction depends on Start
 * having run first.
 */
using UnityEngine;
using System;

public class CloudStoreButton1 : MonoBehaviour
{
	private GameObject eventReceiver;
	
	[SerializeField, HideInInspector]
	private string m_text1;
	
	[SerializeField, HideInInspector]
    private string m_text2;

	[SerializeField, HideInInspector]
	private string m_imageSpriteName;
	
	public int targetLevel;


	[ExposeProperty]
	public string title
	{
		get
		{
			return m_text1;
		}
		
		set
		{
			m_text1 = value;
			UpdateLabel("LabelTitle", m_text1);
		}
	}
	
	
	[ExposeProperty]
	public string subTitle
	{
		get
		{
			return m_text2;
		}

		set
		{
			m_text2 = value;
			UpdateLabel("LabelSubtitle", m_text2);
		}
	}
	
	[ExposeProperty]
	public string imageSpriteName
	{
		get
		{
			return m_imageSpriteName;
		}
		
		set
		{			
			m_imageSpriteName = value;
			UpdateImage(m_imageSpriteName);
		}
	}
	
	void Start()
	{
		// The receiver is three levels up the hierarchy, where the panel that handles LoadLevel is
		// expected to be.
		eventReceiver = this.transform.parent.parent.parent.gameObject;
		if(eventReceiver == null)
		{
			throw new Exception("No Event Receiver was assigned to this CloudStore Button1 script.");
		}
	}
	
	private void UpdateLabel(string objectName, string text)
	{
		// Find with a plain name searches direct children only, so the label must sit directly
		// under this button.
		GameObject currentObject = this.transform.Find(objectName).gameObject;
		
		currentObject.GetComponent<UILabel>().text = text;
	}
	
	private void UpdateImage(string spriteName)
	{
		GameObject currentObject = this.transform.Find("SpriteImage").gameObject;
		
		currentObject.GetComponent<UISprite>().spriteName = spriteName;
	}

	private void DoAction()
	{
		// SendMessage calls a method named LoadLevel on any component of the receiver and passes
		// targetLevel as its one argument.
		eventReceiver.SendMessage("LoadLevel", targetLevel);
	}
	
}
