/*
 * Keeps a single instance and creates it from a prefab when none exists in the scene. It tracks
 * continues and enhancement counters. A health or energy enhancement grants a heal that grows with
 * how far the player already stands above the character maximum. Unless the enhancement is
 * infinite, a return to regular values is scheduled ten seconds later. Restart zeroes every
 * counter and rebinds the player controller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnhancementsController : MonoBehaviour
{	
	protected const float _healthEffectTime = 10f;
	protected const float _energyEffectTime = 10f;
	protected const float _ammoEffectTime = 0f;
	
	protected int _continues;
	protected int _extraHealth;
	protected int _extraEnergy;
	protected int _extraAmmo;
	
	protected PlayerController _pc;
	
	#region Singleton
	static EnhancementsController _instance;
	public static EnhancementsController Instance
	{
		get
		{
			if (_instance == null)
			{
	            _instance = (EnhancementsController) FindObjectOfType(typeof(EnhancementsController));
	            if (_instance == null)
				{
		            GameObject g = (GameObject)Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("EnhancementsController"));
		            g.name = "EnhancementsController";
		            _instance = g.GetComponent<EnhancementsController>();
		        }
			}
			
			return _instance;
    	}
	}	

    protected void Awake()
    {
        // A second copy in the scene sees a different instance from the getter and destroys its
        // own GameObject.
        EnhancementsController inst = EnhancementsController.Instance;
        if (this != inst)
        {
            Destroy(gameObject);
        }
		
		_pc = PlayerController.Instance;
		
    }	
	#endregion
	
	public void Restart()
    {
		_pc = PlayerController.Instance;
		_continues = 0;
		_extraHealth = 0;
		_extraEnergy = 0;
		_extraAmmo = 0;
	}
	
	public void ApplyHealthEnhancement(int extraHealth, bool infinite)
	{
		CharacterData cd = _pc.characters[_pc.currentCharacter];	
						
		// Tiers: at or below max the heal is extraHealth, within one bonus above max it is double,
		// beyond that it is triple. Example: max 100, extra 20, health 110 gives a heal of 40.
		if (_pc.GetHealth() <= cd.maxHealth)
		{
			_pc.EnhancementHeal(extraHealth);
			
		} else if (_pc.GetHealth() <= cd.maxHealth + extraHealth) {
			
			_pc.EnhancementHeal(2 * extraHealth);
			
		} else {
			
			_pc.EnhancementHeal(3 * extraHealth);
			
		}
		
		if (!infinite)
		{
			// Every non-infinite call schedules its own reversal, so repeated calls each end with
			// a reset to regular health.
			Invoke("CancelHealthEnhancement", _healthEffectTime);
		}
	}
	
	public void ApplyEnergyEnhancement(int extraEnergy, bool infinite)
	{		
		CharacterData cd = _pc.characters[_pc.currentCharacter];		
		// Uses the same three tiers as health, measured against shield energy and maxEnergy.
		if (_pc.GetShieldEnergy() <= cd.maxEnergy)
		{
			_pc.EnhancementEnergize(extraEnergy);
			
		} else if (_pc.GetShieldEnergy() <= cd.maxEnergy + extraEnergy) {
			
			_pc.EnhancementEnergize(2 * extraEnergy);
			
		} else {
			
			_pc.EnhancementEnergize(3 * extraEnergy);	
			
		}
		
		if (!infinite)
		{
			Invoke("CancelEnergyEnhancement", _energyEffectTime);
		}
	}
	
	public void ApplyAmmoEnhancement()
	{		
		
	}
	
	public void AddContinue()	
	{		
		_continues++;
	}
	
	public void RemoveContinue()
	{
		_continues--;
	}	
		
	private void CancelHealthEnhancement()
	{
		_extraHealth = 0;
		PlayerController.Instance.BackToRegularHealth();
	}
	
	private void CancelEnergyEnhancement()
	{
		_extraEnergy = 0;
		PlayerController.Instance.BackToRegularEnergy();		
	}	
	
	private void CancelAmmoEnhancement()
	{
	}
	
	public int GetContinues ()
	{
		return _continues;
	}
	
	public int GetExtraAmmo ()
	{
		return _extraAmmo;
	}
	
	public int GetExtraEnergy ()
	{
		return _extraEnergy;
	}
	
	public int GetExtraHealth ()
	{
		return _extraHealth;	
	}
	
	public Dictionary<string, int> GetAllEnhancements ()
	{
		// Each call builds a new dictionary with these four fixed keys.
		Dictionary<String, int> dict = new Dictionary<string, int>();
		
		dict.Add("health", _extraHealth);
		dict.Add("energy", _extraEnergy);
		dict.Add("ammo", _extraAmmo);
		dict.Add("continues", _continues);
		
		return dict;
	}
}
