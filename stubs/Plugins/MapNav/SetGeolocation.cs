// Stand-in for MapNav's SetGeolocation: a marker's place on the map; MapNav.MyUpdate moves it there.
using UnityEngine;

public class SetGeolocation : MonoBehaviour
{
	public float lat;
	public float lon;
}
