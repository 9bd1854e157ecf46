/*
 * Colours its own sprite light or dark, starting light on every enable; BossHealth switches these
 * per remaining weak point.
 */
using UnityEngine;


[RequireComponent ( typeof(UISprite) )]
public class WeakPoint : MonoBehaviour 
{
	public Color lightColor;
	public Color darkColor;
	
	public UISprite target;
	
	public void Awake()
	{
		target = this.GetComponent<UISprite>();
	}
	
	public void OnEnable()
	{
		Lighten();
	}
	
	public void Darken()
	{
		target.color = darkColor;
	}
	
	public void Lighten()
	{
		target.color = lightColor;
	}
}
