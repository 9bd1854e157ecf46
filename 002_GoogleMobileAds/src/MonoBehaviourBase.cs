/*
 * Base behaviour keeping a static registry of instances keyed by their runtime type name. Setting
 * doRegister adds or removes the instance, and GetAllObjectsOfType reads a type's list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonoBehaviourBase : MonoBehaviour {
	/// <summary>
	/// Shared by all subclasses; each key is the exact runtime type name, so derived instances are
	/// filed under their own type, not a base type.
	/// </summary>
	protected static Dictionary<string, List<MonoBehaviourBase>> _generalRegistry;
	
	private bool _doRegister = false;
	
	private void Awake()
	{
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	/// <summary>
	/// The hook fires only when the value actually changes, so setting true twice never adds a
	/// duplicate entry.
	/// </summary>
	public bool doRegister{
		get { return _doRegister; }
		set { if(_doRegister != value) { 
			_doRegister = value;
			OnDoRegisterChange(_doRegister);
		} }
	}
	
	/// <summary>
	/// Looks up the exact type T only and returns null, not an empty list, when nothing was ever
	/// registered for it; the returned list is the registry's own.
	/// </summary>
	public static List<MonoBehaviourBase> GetAllObjectsOfType<T>() where T: MonoBehaviourBase
	{
		if(_generalRegistry == null)
			return(null);
		
		string typeStr = typeof(T).ToString();
		if(!_generalRegistry.ContainsKey(typeStr))
			return(null);
		
		return(_generalRegistry[typeStr]);
	}
	
	/// <summary>
	/// Overrides must call this base version, or the registry is not updated.
	/// </summary>
	protected virtual void OnDoRegisterChange(bool doRegister) {
		if(doRegister) {
			RegisterObject();
		} else {
			DeregisterObject();
		}
	}
	
	private void RegisterObject()
	{
		if(_generalRegistry == null)
			_generalRegistry = new Dictionary<string, List<MonoBehaviourBase>>();
		
		string typeStr = this.GetType().ToString();
								
		if(!_generalRegistry.ContainsKey(typeStr))
			_generalRegistry.Add(typeStr, new List<MonoBehaviourBase>());
		
		_generalRegistry[typeStr].Add(this);
	}
	
	/// <summary>
	/// The entry always exists here, because the flag starts false and turning it false must follow
	/// an earlier registration.
	/// </summary>
	private void DeregisterObject()
	{		
		string typeStr = this.GetType().ToString();
					
		_generalRegistry[typeStr].Remove(this);
	}
}
