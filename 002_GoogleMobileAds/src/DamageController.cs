/*
 * Forwards damage to the IDamagable found on root at Start, letting this object pass hits to
 * another object's element.
 */
using UnityEngine;

public class DamageController : MonoBehaviour
{
	public GameObject root;
	private IDamagable _damagableElement;
	
	void Start ()
	{
		_damagableElement = root.GetInterfaceComponent<IDamagable>();
	}

	public IDamagable GetDamagableElement()
	{
		return _damagableElement;
	}
	
	public void ApplyDamage(float baseDamage, DamageType dmgType)
	{
		_damagableElement.ApplyDamage(baseDamage, dmgType);
	}
}
