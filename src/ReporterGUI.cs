/*
 * Forwards every OnGUI call to OnGUIDraw on the Reporter fetched from this GameObject in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour 
{
	private Reporter reporter;
	
	void Awake()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}
	
	void OnGUI()
	{
		reporter.OnGUIDraw();
	}
}
