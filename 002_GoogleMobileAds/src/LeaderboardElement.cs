/*
 * Holds one leaderboard entry; GameOverScreen reads a "wave" value from extra.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class LeaderboardElement : ScriptableObject
{
	public int rank;
	public string user;
	public int score;
	public JSONObject extra;
	
}
