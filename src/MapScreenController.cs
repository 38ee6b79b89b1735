/*
 * Shows route guidance from the device's last known location to one chosen item. SetItem stores
 * the item and hides both the map and the empty placeholder. OnShow then runs ShowMapDirections
 * and ShowDirectionList, and each requests directions through GMapUtil.GetDirections. The first
 * draws a static map with a route path and two markers, and the second rebuilds a list of numbered
 * step rows. The map enters scrollList once, and OnHide clears everything after it, so SetItem
 * must be called before the screen is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class MapScreenController : STL250ScreenController {

    /// <summary>
    /// Index 0 of markers holds the user and index 1 holds the item, so at least two markers must
    /// be configured.
    /// </summary>
    public GoogleMap          mapTexture;
	public GameObject         emptyPlaceholder;
    public Camera             uiCam;
	public GameObject         directionStepPrefab;
	public UIScrollView       scrollView;
	public GameObject         grid;
	public GameObject         scrollViewContainer;
	public GameObject         directionStepContainer;
	public ScrollableList     scrollList;

	/// <summary>
	/// Rows made by the last ShowDirectionList call; they are destroyed and the list emptied before
	/// each rebuild.
	/// </summary>
	public List<GameObject>  directionStepItems = new List<GameObject>();

    private STL250Item       currentItem;
    private float            lastRefreshTime;
    private float            refreshInterval = 15f;
    /// <summary>
    /// Set once the map has been added to scrollList and never cleared here, so later shows reuse
    /// that list entry.
    /// </summary>
    private bool             mapInList;

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

	void OnEnable()
	{
	}

    public void SetItem(STL250Item item)
    {
        currentItem = item;
		emptyPlaceholder.SetActive(false);
		mapTexture.gameObject.SetActive(false);
        lastRefreshTime = 0.0f;
    }

	private void ShowMapDirections()
	{
        // The position comes from the last location sample; this method neither starts nor waits
        // for the location service.
        float userLat = Input.location.lastData.latitude;
        float userLon = Input.location.lastData.longitude;
        mapTexture.gameObject.SetActive(true);
		emptyPlaceholder.SetActive(false);

        // The user marker is set and the map refreshed before the route lookup, so the user's
        // position shows even before any path is added.
        mapTexture.markers[0].locations = new GoogleMapLocation[] { new GoogleMapLocation { latitude = userLat, longitude = userLon } };
        mapTexture.Refresh();

        // Coordinates go as "lat,lon" strings with a decimal point in any locale, e.g. "51.5,-0.12".
        List<DirectionSteps> directions = GMapUtil.GetDirections(string.Format(CultureInfo.InvariantCulture, "{0},{1}", userLat,
            userLon), string.Format(CultureInfo.InvariantCulture, "{0},{1}", currentItem.Lat, currentItem.Lon));

        if (directions != null && directions.Count > 0)
        {
            var totalDistance = directions[0].TotalDistanceNum;
            var steps = new GoogleMapPath();
            steps.color = GoogleMapColor.blue;

            // A route under 100 in TotalDistanceNum draws a path through every step end, and a
            // longer one draws a two-point line from the user to the last step end. For example, a
            // three-step route of 80 gets four locations, while one of 150 gets two.
            if (totalDistance < 100)
            {

                // Slot 0 holds the user, so the array needs one slot more than the step count.
                steps.locations = new GoogleMapLocation[directions[0].Steps.Count + 1];
            }
            else
            {

                steps.locations = new GoogleMapLocation[2];
            }

            steps.locations[0] = new GoogleMapLocation { latitude = userLat, longitude = userLon };

            if (totalDistance < 100)
            {
                for (int i = 0; i < directions[0].Steps.Count; i++)
                {
                    steps.locations[i + 1] = new GoogleMapLocation { latitude = directions[0].Steps[i].EndLat, longitude = directions[0].Steps[i].EndLon };
                }
            }
            else
            {
                var lastStepIndex = directions[0].Steps.Count - 1;
                steps.locations[1] = new GoogleMapLocation { latitude = directions[0].Steps[lastStepIndex].EndLat, longitude = directions[0].Steps[lastStepIndex].EndLon };
            }

            mapTexture.paths = new GoogleMapPath[] { steps };
            mapTexture.markers[0].locations = new GoogleMapLocation[] { new GoogleMapLocation { latitude = userLat, longitude = userLon } };
            mapTexture.markers[1].locations = new GoogleMapLocation[] { new GoogleMapLocation { latitude = currentItem.Lat, longitude = currentItem.Lon } };
            mapTexture.Refresh();

            mapTexture.transform.localScale = Vector3.one;
            mapTexture.transform.localPosition = Vector3.zero;

            // The list entry's height is taken as twice the map's size value.
            float mapHeight = mapTexture.GetComponent<GoogleMap>().size * 2;
            Debug.Log("Map Height: " + mapHeight);
            // The map joins the list once, as item 0, which OnHide's Clear(1) keeps.
            if (!mapInList) scrollList.AddItemToList(mapTexture.transform, mapHeight);
            mapInList = true;
        } 
        else
        {
			// When no route is found, only the placeholder is visible and the map is not added to
			// the list.
			emptyPlaceholder.SetActive(true);
			mapTexture.gameObject.SetActive(false);
        }
	}

	void ShowDirectionList()
	{
        float userLat = Input.location.lastData.latitude;
        float userLon = Input.location.lastData.longitude;
        List<DirectionSteps> directions = GMapUtil.GetDirections(string.Format(CultureInfo.InvariantCulture, "{0},{1}", userLat, userLon), string.Format(CultureInfo.InvariantCulture, "{0},{1}", currentItem.Lat, currentItem.Lon));
        Debug.Log("Finished getting directions");
		// Old rows are destroyed whatever the lookup returned, so a failed lookup leaves the list
		// empty.
		foreach (GameObject step in directionStepItems)
		{
			Destroy(step);
		}

		directionStepItems.Clear();

		if (directions != null && directions.Count > 0)
		{
			List<DirectionStep> steps = directions[0].Steps;
			for (int i = 0; i < steps.Count; i++)
			{
                var step = Instantiate(directionStepPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				DirectionStepController controller = step.GetComponent<DirectionStepController>();
                controller.direction.text = steps[i].Description;
                // Step numbers are shown starting at 1.
                controller.number.text = string.Empty + (i + 1);
                controller.GetComponent<UIDragScrollView>().scrollView = scrollView;
				step.transform.parent = directionStepContainer.transform;
				step.transform.localScale = Vector3.one;
				step.GetComponent<UIWidget>().width = grid.GetComponent<UIWidget>().width;
				step.GetComponent<UIWidget>().height = AppProperties.DIRECTION_STEP_HEIGHT;
				// Rows stack downward with a 10-unit top margin and a 10-unit gap; with
				// DIRECTION_STEP_HEIGHT at 50, rows 0, 1 and 2 sit at y = -10, -70 and -130.
				float y = -i * (AppProperties.DIRECTION_STEP_HEIGHT + 10) - 10;
				step.transform.localPosition = new Vector3(0, y);
				directionStepItems.Add(step);
			}
		} else
		{
			Debug.Log("Error! Couldn't find proper directions to location!");
		}
	}

    /// <summary>
    /// Each of the two methods calls GetDirections itself, so every show makes two lookups for the
    /// same route.
    /// </summary>
    public override void OnShow()
    {
        ShowMapDirections();
        ShowDirectionList();
    }

	public override void OnHide()
	{
		// Clears the scroll list after item 0, the static map.
		scrollList.Clear(1);
	}
}
