using UnityEngine;
using System.Collections;
/// <summary>
/// Wraps Unity's location service. isAccurateEnough is set only when the reported horizontal
/// accuracy is within radius metres.
/// </summary>
public class _GPSController : MonoBehaviour
{
	static _GPSController gpsController;
	
	//in volatile conditions the GPS can be sketchy
	public static bool isGPSRunning;
	public static bool isAccurateEnough;
	
	//only here to pass into GPS functions that start the GPS intitialized
	private static float accuracyInMeters = 1f;
	private static float updateDistanceInMeters = 1f;
	private static float timeOut = 20f;
	public static float radius = 5f;
	void Awake ()
	{
		// The static methods use this instance to run coroutines, so StartGPS needs Awake to have
		// run first.
		gpsController = this;
	}
	
	public static void StartGPS (float accuracy, float updateDistance, float timeOutVal)
	{
		accuracyInMeters = accuracy;
		updateDistanceInMeters = updateDistance;
		timeOut = timeOutVal;
		
		//this way our ui won't freeze while GPS starts up
		gpsController.StartCoroutine(InitGPS());
	}
	
	public static void StopGPS ()
	{
		Input.location.Stop ();
		isGPSRunning = false;
	}
	
	//inits gps
	static IEnumerator InitGPS ()
	{
		isGPSRunning = false;
		
		// Start service before querying location
		Input.location.Start (accuracyInMeters, updateDistanceInMeters);
		
		// Wait until service initializes
		while (Input.location.status == LocationServiceStatus.Initializing && timeOut > 0) {
			yield return new WaitForSeconds(1);
			// timeOut counts down in whole seconds and is not reset, so a second StartGPS call
			// must pass its own timeout.
			timeOut--;
		}
		
		// Service didn't initialize in time
		if (timeOut < 1) {
			print ("Timed out");
			isGPSRunning = false;
		}

		// Connection has failed
		if (Input.location.status == LocationServiceStatus.Failed) {
			print ("Unable to determine device location");
			isGPSRunning = false;
		}
		else if (Input.location.status == LocationServiceStatus.Running)
		{
			print ("GPS successfully initialized!");
			isGPSRunning = true;
		}
		yield break;
	}
	
	public static float AccuracyRange ()
	{
		return Input.location.lastData.horizontalAccuracy;	
	}
	
	void Update()
	{
		if (isGPSRunning)
		{
			// horizontalAccuracy is an error radius in metres, so smaller is better. A value of 5
			// or less passes.
			if (Input.location.lastData.horizontalAccuracy <= radius) {
				isAccurateEnough = true;
			} else {
				isAccurateEnough = false;
			}
		}
		else
		{
			//assume the worst
			isAccurateEnough = false;
		}
		
	}
	
	void OnGUI ()
	{
	}
}
