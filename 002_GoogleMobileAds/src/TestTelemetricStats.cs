/*
 * On start, opens a telemetry session for the stored user, queues ten gameplay test events, sends
 * them in one batch and ends the session. The session object is destroyed on every exit path of
 * the callback chain.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class TestTelemetricStats : MonoBehaviour {

	private TelemetricStatsSession _stats;

	void Start () {

		_stats = TelemetricStatsSession.CreateInstance("http://stats-prod.example/rpc",false);

		_stats.StartSession ( PlayerPrefs.GetString("user") , 
		                      (bool success, string result, int error) => {
			
			if(success) {

				for(int i=0;i<10;i++) {

					// Each event gets a numbered tag, test_event_0 to test_event_9, with the same
					// location and extra text.
					JSONObject obj1 = new JSONObject ();
					obj1.Add ("tag",new JSONValue ("test_event_"+i.ToString()));
					obj1.Add ("location", new JSONValue ("level 1"));

					JSONObject obj2 = new JSONObject ();
					obj2.Add ("extra",new JSONValue ("This is a test event"));

					TelemetricEvent e = new TelemetricEvent (obj1,obj2, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);

					_stats.AddBatchedEvent (e);
				
				}

				_stats.CommitBatchedEvents ( (bool success2, string[] results2, int[] errors2) => {

					if(success2) {
						_stats.EndSession ( (bool success3, string result3, int error3) => {
							if(success3) {
								Debug.Log ("Session closed successfully!");
							}
							_stats.DestroyInstance();
						
						});
					} else {
						_stats.DestroyInstance();
					}
					
				});

			} else {
			_stats.DestroyInstance();
			}

		});
	

	}

}
