using UnityEngine;
using System.Collections.Generic;

// Score and Wave controller
public class ScoreController : MonoBehaviour {
	// The fast kill modifier. This is a percentage of the soldier score. 
	public float fastKillModifier = 0;
	
	// How much time can we wait until reseting the killstrike
	public float killStrikeTimeThreshold = 0;
	// How many kills do we need before the killin streak modifier starts applying
	public int killStrikeCountThreshold = 0;
	// How much we add to the score of each soldier for a certain kill streak. This is a percentage.
	public float killStrikeModifier = 0;

	// How wide is the multikill window. 
	public float multiKillWindow = 0;
	// How much should the multi kill bonus should be worth for each soldier
	public float multiKillModifier = 0;
	
	public int scoreBonusDuration = 5;	
	
	protected int _playerScore;
	protected float _scoreBonus;
	protected float _lastKillTime;
	protected float _killStrikeStartTime;
	protected int _killStrikeCount;
	protected float _scoreBonusStartTime;
	protected float _multiKillStartTime;
	
	protected List<SoldierKill> _multikillList;
	
	protected float _updateTime;
	
	public int KillStrike {
		get {
	 		return _killStrikeCount;
		}
	}
	
	private static ScoreController _instance; 
		
	public static ScoreController Instance 
	{ 
		get 
		{ 
			if(_instance == null)  
			{ 
				_instance = (ScoreController)FindObjectOfType(typeof(ScoreController)); 
				
				if(_instance == null) 
				{ 
					GameObject sc = (GameObject) Instantiate(
						PrefabDictionary.controllerDictionary.GetPrefabByName("ScoreController")
					);
					
					sc.name = "ScoreController";
					
					_instance = sc.GetComponent<ScoreController>();
				}
			} 
			
			return _instance; 
		} 
	} 
	
	// Update
	protected void Update () {
        _updateTime = Time.time;

		UpdateBonus();
		UpdateMultiKill();
		UpdateKillStrike();
	}	
	
	// Get the player score
	public int GetPlayerScore() {
		return _playerScore;
	}

	public int GetPlayerWave()
	{	
		return SpawnController.Instance.GetCurrentSeqNumber();
	}

	public void ExtraScore(int extra)
	{
		_playerScore+= extra;
	}

	public void StartBonus(int bonusValue)
	{
		this._scoreBonus = bonusValue;
		this._scoreBonusStartTime = Time.time;
	}
	
	// If we're hit, reset the killStreak
	public void PlayerHit(){
		ResetKillStrike();
	}
	
	public void ScoreKill(SoldierBehavior soldier) {
        
		var timeNow = Time.time;
		float soldierScore = soldier.score;
		var scoreToAdd = soldierScore;
		
		AddMultikill(new SoldierKill(soldier, timeNow));
		
		// If we have another kill in the streak and we were too slow for it, reset
		if (_lastKillTime != 0 && timeNow - _lastKillTime > killStrikeTimeThreshold) {
			ResetKillStrike();
		}
		
		_killStrikeCount++;
		
		// apply a kill streak bonus for kill counts
		
		if (_killStrikeCount >= killStrikeCountThreshold) {
			//calculate current killstreak bonus
			scoreToAdd += soldierScore*killStrikeModifier;

			//extend the killstreak time window
			_killStrikeStartTime = Time.time;

			HUDController.Instance.ShowKillStreak(_killStrikeCount);
		}
		
		// apply a fast kill bonus, hell yea!
		if (!soldier.HasShot()) {
			scoreToAdd += soldierScore*fastKillModifier;

			HUDController.Instance.ShowFastKill();
		}

		scoreToAdd += soldierScore * _scoreBonus;

		_lastKillTime = timeNow;
		_playerScore += Mathf.RoundToInt(scoreToAdd);

	}
	
	protected void ResetKillStrike() {
		_killStrikeCount = 0;
		_killStrikeStartTime = 0;

		HUDController.Instance.HideKillStreak();
	}
	
	// Add a killed soldier to the current multikill
	protected void AddMultikill(SoldierKill kill) {
		
		if(_multikillList == null)
		{
			_multikillList = new List<SoldierKill>();
		}
		
		_multikillList.Add(kill);
	}
	
	// Look at the list of killed soldiers and see if we can give a multikill modifier
	protected void UpdateMultiKill() {
		
		if(_multikillList == null)
			return;
		
		if (_multikillList.Count <= 1) {
			return;
		}

		var removeCount = 0;
		
		// remove all expired kills from the list, we assume they are in order here
		foreach (var kill in _multikillList) {
			if (kill.killTime < _updateTime - multiKillWindow) {
				removeCount++;
			} else {
				// the rest will not be out of bounds
				break; 
			}
		}
		// do the actual removal
		_multikillList.RemoveRange(0, removeCount);

		var counter = _multikillList.Count;
		
		// nothing to be applied
		if (counter <= 1) {
			return;
		}
		
		float bonus = 0f;
		
		// calculate total bonus
		foreach (var kill in _multikillList) {
			float score = kill.soldier.score;
			
			bonus += (score*counter*multiKillModifier);
		}
		
		// apply bonus
		_playerScore += (int)bonus;
		_multikillList.Clear();
	}

	protected void UpdateBonus()
	{
		if(_updateTime - _scoreBonusStartTime > scoreBonusDuration)
		{
			_scoreBonus = 0;
		}
	}
	
	protected void UpdateKillStrike()
	{
		if(_killStrikeStartTime != 0 && _updateTime - _killStrikeStartTime > killStrikeTimeThreshold)
		{
			ResetKillStrike();
		}		
	}
	
	protected class SoldierKill {
		public SoldierKill(SoldierBehavior s, float t) {
			soldier = s;
			killTime = t;
		}
		
		public SoldierBehavior soldier;
		public float killTime;
	}
}
