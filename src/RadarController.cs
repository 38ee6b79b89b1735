/*
 * Plots the nearest items as dots on a radar that turns with the compass. SetDotsForItems measures
 * each item from the last location fix, keeps those within RadarDistance, sorts them by distance,
 * trims the list to RadarMaxItems and scales each offset to the radar radius. Update replots the
 * kept list once the device moves more than radarUpdateDist from where the dots were last plotted.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarController : MonoBehaviour
{
	public Transform dotsParent;
	public GameObject dotPrefab;

	private float lastLat = -1, lastLon = -1;
	private float radarUpdateDist = 5f;
	List<STL250Item> radarItems;

	// Use this for initialization
	void Start ()
	{
	}

	void radarTest ()
	{
		if (radarItems != null) {
			SetDotsForItems (radarItems);
		}

	}

	// Update is called once per frame
	void Update ()
	{
		dotsParent.localRotation = Quaternion.Euler (0,0, 180 + Input.compass.trueHeading);

		if (radarItems != null && radarItems.Count > 0) {
			// The rebuild uses radarItems, the list kept by the last plot, so only those items are
			// ranked again.
			if (Navigation.lldiff (lastLat, lastLon, Input.location.lastData.latitude, Input.location.lastData.longitude).magnitude > radarUpdateDist) {
				SetDotsForItems (radarItems);
			}
		}

	}

	void AdjustUI ()
	{
		GetComponent<UIWidget> ().bottomAnchor.absolute = -AppProperties.RADAR_HEIGHT - 10;
		dotsParent.localPosition = new Vector3 (-AppProperties.RADAR_HEIGHT / 2, -AppProperties.RADAR_HEIGHT / 2, 0);

		UISprite dotSprite = dotPrefab.GetComponent<UISprite> ();
		dotSprite.width = AppProperties.RADAR_DOT_SIZE;
		dotSprite.height = AppProperties.RADAR_DOT_SIZE;
	}

	public void SetDotsForItems (List<STL250Item> items)
	{
		// Clear everything
		Clear ();

		if (items == null)
			return;
		
		lastLat = Input.location.lastData.latitude;
		lastLon = Input.location.lastData.longitude;

		// Compute distances
		List<STL250Item> reducedItems = new List<STL250Item> ();

		foreach (STL250Item item in items) {
			item.Distance = Navigation.lldiff (lastLat, lastLon, item.Lat, item.Lon);
			// Items RadarDistance or more away are dropped from the radar.
			if (item.Distance.magnitude < AppProperties.RadarDistance) {
				reducedItems.Add (item);
			}
		}

		// An empty result returns after Clear, which leaves no dots and leaves radarItems
		// unchanged.
		if (reducedItems.Count == 0) {
			return;
		}

		// Sort
		reducedItems.Sort ((STL250Item i1, STL250Item i2) => {
			return i1.Distance.magnitude.CompareTo (i2.Distance.magnitude);
		});

		// Get closest items
		if (reducedItems.Count > AppProperties.RadarMaxItems) {
			// Only the nearest RadarMaxItems are kept; the list is sorted first.
			reducedItems = reducedItems.GetRange (0, AppProperties.RadarMaxItems);
		}

		// The farthest kept item sets the scale, with a floor of 100. If the farthest is at 40,
		// maxDist is 100 and every dot stays within the inner 40% of the radius; if it is at 250,
		// that dot sits on the rim.
		float maxDist = Mathf.Max (reducedItems [reducedItems.Count - 1].Distance.magnitude, 100f);

		// Set radar dots position
		foreach (STL250Item item in reducedItems) {
			// Get point
			float x = (AppProperties.RADAR_HEIGHT / 2 - 2) * (item.Distance.x / maxDist);
			float y = -(AppProperties.RADAR_HEIGHT / 2 - 2) * (item.Distance.y / maxDist);

			GameObject dotObj = Instantiate (dotPrefab) as GameObject;
			dotObj.transform.parent = dotsParent;
			dotObj.transform.localScale = Vector3.one;
			dotObj.transform.localPosition = new Vector3 (x, y, 0);
		}

		radarItems = reducedItems;
	}

	public void Clear ()
	{
		// DestroyImmediate is needed: Destroy waits until the frame ends, so childCount would
		// never drop and the loop would not end.
		while (dotsParent.childCount > 0)
			DestroyImmediate (dotsParent.GetChild (0).gameObject);
	}
}
