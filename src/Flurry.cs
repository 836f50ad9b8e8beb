/*
 * Starts one analytics session per process on the first Awake, guarded by a static flag, and
 * forwards event logging and timed-event ending to FlurryAndroid.
 */
using UnityEngine;

public class Flurry : MonoBehaviour {
	private string apiKey = "YOUR_FLURRY_API_KEY";
	
	private static bool initialized = false;
	void Awake() {
		if (!initialized) {
		Debug.Log("Initializing Flurry");			
		initialized = true;
		FlurryAndroid.onStartSession(apiKey, false, false);
	}
	}
	
	public static void logEvent(string name, bool timed = false)
	{
		FlurryAndroid.logEvent(name, timed);
	}
	
	public static void endTimedEvent(string name)
	{
		FlurryAndroid.endTimedEvent(name);
	}
}
