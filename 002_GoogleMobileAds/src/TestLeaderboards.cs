/*
 * Runs a scripted leaderboard round trip when the scene starts. It picks an endpoint from the
 * inspector's server choice and asks whether the user exists, then either creates the account or
 * logs in and takes a stats session through start, one stat write, end and two reads. Each call is
 * made from the previous call's callback, so the steps run strictly in sequence, and the token
 * returned by login is reused by every stats call. Each failure branch destroys the sessions
 * created so far and throws.
 */
using UnityEngine;

public class TestLeaderboards : MonoBehaviour {

	public enum Server
	{
		Production,
		Dradenor,
		Local
	};
	
	public Server server;
	public string user;
	public string email;
	public string password;
	public string level;

	private string url;

	// Use this for initialization
	void Start () {
	
		// If server holds none of the three values, url stays null.
		switch(server)
		{
		case Server.Production :
			url = "https://leaderboards-production.example/rpc";
			break;
		
		case Server.Dradenor :
			url = "https://leaderboards-staging.example/rpc";
			break;
		
		case Server.Local :
			url = "http://192.168.69.45:8080/rpc";
			break;
		}

		LoginSession loginSession = LoginSession.CreateInstance(url, true);

		string token = null;

		GUIController.Instance.SetLoading(true);

		loginSession.CheckUserName(user, delegate(bool success, string result, int error){

			GUIController.Instance.SetLoading(false);
			Debug.Log("result:" + result);

			// A user counts as existing only when the check succeeds and its result is exactly the
			// text "true"; a failed check also goes to the creation branch.
			if(success && result == "true") // If the user exists, we log in.
			{
				GUIController.Instance.SetLoading(true);

				loginSession.LoginUser(user, password, delegate(bool loginSuccess, string loginResult, int loginError){
					
					GUIController.Instance.SetLoading(false);

					if(!loginSuccess)
					{
						loginSession.DestroyInstance();
						throw new System.Exception("Failed to login!");
					}

					token = loginResult;
					Debug.Log("token: " + token);
					
					StatsSession statsSession = StatsSession.CreateInstance(url, true);

					statsSession.StartStatsSession(user, level, token, delegate(bool startSuccess, string startResult, int startError){

						if(!startSuccess)
						{
							statsSession.DestroyInstance();
							loginSession.DestroyInstance();
							throw new System.Exception("Failed to start stats session!");
						}
						 
						// Writes the fixed value 600 for this user with the token from login, and
						// only after the session has started.
						statsSession.SetStat(user, token, 600, null, delegate(bool setSuccess, string setResult, int setError){

							if(!setSuccess)
							{
								statsSession.DestroyInstance();
								loginSession.DestroyInstance();
								throw new System.Exception("Failed to set stat!");
							}

							statsSession.EndStatsSession(delegate(bool endSuccess, string endResult, int endError){
								
								if(!endSuccess)
								{
									statsSession.DestroyInstance();
									loginSession.DestroyInstance();
									throw new System.Exception("Failed to close stats session!");
								}

								// Reads back stats for the level with the arguments 0 and 5, and
								// only after the session has ended.
								statsSession.GetStats(level, 0, 5, delegate(bool statsSuccess, string statsResult, int statsError){
									
									if(!statsSuccess)
									{
										statsSession.DestroyInstance();
										loginSession.DestroyInstance();
										throw new System.Exception("Failed to get stats!");
									}

									statsSession.GetUserStats(user, level, delegate(bool userStatsSuccess, string userStatsResult, int userStatsError){
										
										if(!userStatsSuccess)
										{
											statsSession.DestroyInstance();
											loginSession.DestroyInstance();
											throw new System.Exception("Failed to get user stats!");
										}

										statsSession.DestroyInstance();
										loginSession.DestroyInstance();

									});
								});
							});
						});
					});
				});
			}
			else // We create the user.
			{
				GUIController.Instance.SetLoading(true);

				loginSession.CreateUser(user, password, email, delegate(bool createSuccess, string createResult, int createError) {

					GUIController.Instance.SetLoading(false);
					// The session is destroyed before the outcome is checked, so it is released
					// whether creation failed or not.
					loginSession.DestroyInstance();

					if(!createSuccess)
						throw new System.Exception("Failed to create account!");
				});
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
