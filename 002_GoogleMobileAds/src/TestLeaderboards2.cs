/*
 * On start, logs a fixed test user in and uses the returned token to open a stats session. It then
 * writes one stat with the current game time and ends the session, destroying each session object
 * when its chain finishes or fails.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class TestLeaderboards2 : MonoBehaviour {


	// Use this for initialization
	void Start () {

		string url = "http://192.168.69.45:8080/rpc";
		string user = "testuser";
		string password = "<password>";
		string tag = "The_Belts";

		LoginSession session = LoginSession.CreateInstance (url, true);
		session.LoginUser (user, password, (bool success, string result, int error) => {
			// The login session is destroyed as soon as its answer arrives, before the result is
			// used.
			session.DestroyInstance ();
			if (success) {
					
				string token = result;
					
				StatsSession stats = StatsSession.CreateInstance (url, true);
				stats.StartStatsSession (user, tag, token, (bool success2, string result2, int error2) => {
					if (success2) {
						stats.SetStat (user, token, (int)Time.time, null, (bool success3, string result3, int error3) => {
							stats.EndStatsSession (null);
							stats.DestroyInstance ();
						});
					} else {
						stats.DestroyInstance ();
					}
				});
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
