/*
 * Base for components that show or hide their object with an animation; each call is first passed
 * on to every entry in synchronized, so linked objects move together.
 */
using UnityEngine;

public abstract class AbstractAppear : MonoBehaviour {

	public AbstractAppear[] synchronized;

	public virtual void SmoothEnable(){
		foreach(AbstractAppear ap in synchronized){
			ap.SmoothEnable();
		}
	}
	
	public virtual void SmoothDisable(){
		foreach(AbstractAppear ap in synchronized){
			ap.SmoothDisable();
		}
	}
	
	public virtual void SmoothSetActive(bool active){
		if(active){
			SmoothEnable();
		}
		else{
			SmoothDisable();
		}
		
	}
}
