/*
 * Maps typed code strings onto one-way flags on a lazily created shared instance, which other code
 * reads through the getters.
 */
using UnityEngine;


public class CheatManager{
	
	bool _levelsUnlocked = false;
	bool _invincible = false;
	bool _infiniteAmmo = false;
	bool _infiniteEnergy = false;
	bool _faces = false;
	
	static CheatManager _instance ;
	public bool LevelsUnlocked
	{
		get { return _levelsUnlocked; }
	}
	
	public bool Invincible
	{
		get { return _invincible;	}
	}
	
	public bool InfiniteAmmo
	{
		get { return _infiniteAmmo; }
	}
	
	public bool InfiniteEnergy
	{
		get { return _infiniteEnergy; }
	}
	
	/// <summary>
	/// Created on first access, and every later read returns that same object, so flags set through
	/// it stay visible everywhere.
	/// </summary>
	public static CheatManager Instance
	{
	  get
	  {
		if (_instance == null) 
		{
			_instance = new CheatManager();
		}
		
		return _instance;
	  }
	}
	
	public void ManageCode(string code)
	{
		// Matching is exact and case-sensitive. Any other string, including null, matches no case
		// and changes nothing. Flags are only ever set to true.
		switch(code)
		{
			case "levels": UnlockAllLevels(); break;
			case "invincible": BeInvincible(); break;
			case "ammo": NoAmmoConsumption(); break;
			case "energy": NoEnergyConsumption(); break;
			case "faces": ProgrammerFaces(); break;
		}
	}
	
	protected void	UnlockAllLevels()
	{
		_levelsUnlocked = true;
	}
	
	protected void BeInvincible()
	{
		_invincible = true;
	}
	
	protected void NoAmmoConsumption()
	{
		_infiniteAmmo = true;
	}
	
	protected void NoEnergyConsumption()
	{
		_infiniteEnergy = true;
	}
	
	protected void ProgrammerFaces()
	{
		_faces = true;
	}
}
