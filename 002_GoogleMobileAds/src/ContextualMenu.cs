/*
 * Side menu that shows a title and subtitle, sets its visible width and sends navigation requests
 * to rightPanel. Awake links the labels and checks that rightPanel is assigned. The width setter
 * passes the width to the EffectiveArea component on the same object and then moves the menu.
 * GoHome and GoBack receive messages from buttons; a NavigationButton with target "Home" calls
 * GoHome.
 */
using UnityEngine;
using System;

public class ContextualMenu : MonoBehaviour {
	
	[HideInInspector, SerializeField]
	private string m_text1;
	
	[SerializeField, HideInInspector]
    private string m_text2;
    /// <summary>
    /// Both levels start at -1 until a navigation message is handled.
    /// </summary>
    private int level = -1;
    private int previousLevel = -1;
    
    private GameObject labelTitle;
    
    private GameObject labelSubtitle;
    
    public GameObject rightPanel;
    
    [SerializeField, HideInInspector]
    private float m_width;
    
    
    
	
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
			// The labels are linked only in Awake, so before then the value is stored but not
			// shown.
			if(labelTitle != null) 	
    		{
    			labelTitle.GetComponent<UILabel>().text = m_text1;
    		}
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
			if(labelSubtitle != null)
		    {
		     	labelSubtitle.GetComponent<UILabel>().text = m_text2;
		    }
		}
	}
	
	[ExposeProperty]
	public float width
	{
		get
		{
			return m_width;
		}
		
		set
		{			
			m_width = value;
			// This needs an EffectiveArea component on the same object, whose setter changes the
			// panel's clipping width.
			gameObject.GetComponent<EffectiveArea>().effectiveWidth = m_width;
			UpdatePosition();
		}
	}

	
	// Use this for initialization
	void Awake () {
	
		// The paths are relative to this object, so the labels must stay at these positions under
		// TextAnchor/Table.
		this.labelTitle = this.transform.Find("TextAnchor/Table/1LabelTitle").gameObject;
		
		this.labelSubtitle = this.transform.Find("TextAnchor/Table/2LabelSubtitle").gameObject;
		
		if(labelTitle == null || labelSubtitle == null)
		{
			throw new Exception("Could not link Label Title or Label Subtitle objects in this Contextual Menu object.");
		}
		
		if(rightPanel == null)
		{
			throw new Exception("No Right Panel was assigned to this Contextual Menu script.");
		}
	}
	
	//------------------------------------------------
	// Event Receivers
	//------------------------------------------------
	
	private void GoHome()
	{
		previousLevel = level;
		// Home is always level 0.
		level = 0;
		
		rightPanel.SendMessage("LoadLevel", level);

	}
	
	private void GoBack()
	{
		int current = level;
		level = previousLevel;
		previousLevel = current;
		
		rightPanel.SendMessage("LoadLevel", level);
		
	}
	
	private void UpdatePosition()
	{
		Vector3 pos = transform.localPosition;
		
		// The menu's x becomes half its width, so a width of 200 gives x = 100.
		pos.x = m_width/2;
		transform.localPosition = pos;
	}
	
	
}
