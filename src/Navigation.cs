using UnityEngine;

public static class Navigation
{
	const double EarthRadius = 6371000.0;

	/// <summary>
	/// Metres east (x) and north (y) from the first point to the second, on a flat projection
	/// around their mean latitude; close enough for the few kilometres the game looks at.
	/// </summary>
	public static Vector2 lldiff(float lat1, float lon1, float lat2, float lon2)
	{
		double toRad = System.Math.PI / 180.0;
		double meanLat = (lat1 + (double)lat2) / 2 * toRad;
		double north = (lat2 - (double)lat1) * toRad * EarthRadius;
		double east = (lon2 - (double)lon1) * toRad * EarthRadius * System.Math.Cos(meanLat);
		return new Vector2((float)east, (float)north);
	}
}
