/*
 * Runs the game screen as a small state machine whose current state lives in a static field: a
 * timed loading phase, an AR view, a map view and an error view. OnShow either starts the loading
 * delay or reapplies the saved state, and OnHide stops AR and returns to Loading. SetState does
 * all of the UI, nav bar and tab bar switching, and it assigns the new state only at its end, so
 * each step can still read the old one. Each frame in AR or Map, it may reload nearby items from
 * Vault based on GPS movement, and in AR it shows the distance to the closest visible item. Events
 * from the AR engine arrive as strings and lead to item capture, label changes, navigation or a
 * state change.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

public enum GameState
{
    Loading,
    AR,
    Map,
    Error
}

public class GameScreenController : STL250ScreenController
{
	public GameObject loadingUI;
    public GameObject errorUI;
    public GameObject mapUI;
    public GameObject cakeTapButton;
    public DistanceIndicatorController distanceIndicator;

    public MapNav mapContainer;
    public GameObject markersContainer;

    public Texture2D gpsIndicatorBG;
    public GameObject GPSSignalIndicator;

	/// <summary>
	/// Being static, the state outlives a single show and hide cycle. OnShow reads it to decide
	/// whether the loading delay runs again.
	/// </summary>
	public static GameState state = GameState.Loading;

    public Texture2D tex_item;

	/// <summary>
	/// This is the number of seconds between CheckItemsUpdate calls from Update.
	/// </summary>
	float updateInterval = 5f;
	/// <summary>
	/// Starting far in the past makes the first Update in AR or Map pass the interval check at
	/// once.
	/// </summary>
	float lastUpdateTime = -1000;
    /// <summary>
    /// This is compared against the magnitude that Navigation.lldiff returns, between the current
    /// fix and the point of the last load.
    /// </summary>
    float updateDistanceThreshold = 100;
    float scanCakeDistance = 10;
    /// <summary>
    /// Together with lastUpdatedLon, this holds the position of the last requested load. It starts
    /// at -1, and it is set back to -1 after a failed load or a capture.
    /// </summary>
    float lastUpdatedLat = -1;
    float lastUpdatedLon = -1;
	/// <summary>
	/// This is the number of seconds WaitForLoading waits before it switches to AR.
	/// </summary>
	float loadingDelay = 4f;

    public GameObject cameraPreviewObj;

	void Start ()
	{

	}

	/// <summary>
	/// The item reload is throttled by Time.time, while the nearest-item update and the GPS
	/// indicator check run on every frame. The label sprite is visible only in AR.
	/// </summary>
	void Update ()
	{
        if (state == GameState.AR || state == GameState.Map)
        {
            // For example, with an interval of 5 and a last update at 10.0, the check runs on the
            // first frame after Time.time passes 15.0.
            if (Time.time - lastUpdateTime > updateInterval)
            {
                CheckItemsUpdate();

                lastUpdateTime = Time.time;
            }
        }

        if (state == GameState.AR)
        {
            updateNearestItem();
        }

        labelSprite.gameObject.SetActive(state == GameState.AR);

        CheckGPSSignal();
	}

   

    void AdjustUI()
    {
    }

    /// <summary>
    /// The warning is shown only in AR, and only when GPS is not running or not accurate enough. In
    /// every other state it is hidden.
    /// </summary>
    void CheckGPSSignal()
    {
        if(state == GameState.AR)
        {
            if(!_GPSController.isAccurateEnough || !_GPSController.isGPSRunning)
            {
                GPSSignalIndicator.SetActive(true);
            }
            else
            {
                GPSSignalIndicator.SetActive(false);
            }
        }
        else
        {
            GPSSignalIndicator.SetActive(false);
        }
    }

    void updateNearestItem()
    {
        List<STL250Item> nearbyItems = Vault.nearbyItems;

        // This sorts the shared Vault.nearbyItems list in place by distance. Radar and AR receive
        // this same list.
        nearbyItems.Sort( (i1,i2) => i1.Distance.magnitude.CompareTo(i2.Distance.magnitude) );

        STL250Item closestItem = null;

        foreach(STL250Item item in nearbyItems)
        {
            // Only items closer than ARItem.VISIBILITY_DISTANCE can become the closest one. If
            // none qualifies, the indicator is hidden.
            if(item.Distance.magnitude < ARItem.VISIBILITY_DISTANCE)
            {
                if(closestItem != null)
                {
                    if(item.Distance.magnitude < closestItem.Distance.magnitude)
                    {
                        closestItem = item;
                    }
                }
                else
                {
                    closestItem = item;
                }
            }
        }

        if(closestItem != null)
        {
            // Show(true) is called only when the indicator is hidden, and the distance is
            // refreshed on every call.
            if(!distanceIndicator.Shown)
                distanceIndicator.Show(true);

            distanceIndicator.SetDistance(closestItem.Distance.magnitude);
        }
        else
        {
            distanceIndicator.Show(false);
        }
    }

    void CheckItemsUpdate(bool forceUpdate = false)
    {
        // The accuracy gate applies even when forceUpdate is set. Only the location-service status
        // check is skipped by forceUpdate.
        if (!_GPSController.isAccurateEnough)
        {
            return;
        }

        if (UnityEngine.Input.location.status != LocationServiceStatus.Running && !forceUpdate)
            return;
        
        
        float difference = Navigation.lldiff(Input.location.lastData.latitude, Input.location.lastData.longitude, lastUpdatedLat, lastUpdatedLon).magnitude;

        // For example, a difference of 150 with a threshold of 100 reloads and stores the new
        // point, while 50 does nothing.
        if (difference > updateDistanceThreshold || forceUpdate)
        {
            // The point is stored before the request is sent, so later checks during the load
            // compare against it. OnNearbyItemsUpdated resets it if the load fails.
            lastUpdatedLat = UnityEngine.Input.location.lastData.latitude;
            lastUpdatedLon = UnityEngine.Input.location.lastData.longitude;

            // The request is centred on the current fix, and AppProperties supplies the search
            // radius and the maximum item count.
            Vault.LoadNearbyItems(OnNearbyItemsUpdated, Input.location.lastData.latitude, Input.location.lastData.longitude, AppProperties.MissingItemDistance, AppProperties.MaxMissingItems);
        }
        else if(difference > scanCakeDistance)
        {
            
        }
    }

    void OnNearbyItemsUpdated(string error)
    {
        // A null error means success. The same list is then pushed to both the AR view and the
        // radar.
        if(error == null)
        {
            AR.SetItems(Vault.nearbyItems);
            SceneController.NavBar.radar.SetDotsForItems(Vault.nearbyItems);
            Debug.Log("Successfully updated nearby items. "+Vault.nearbyItems.Count+" found");
        }
        else
        {
            Debug.Log("Update items error: "+ error);
            // The stored point is cleared so that the next check does not treat the failed
            // position as already loaded.
            lastUpdatedLat = -1;
            lastUpdatedLon = -1;
        }
    }

    void OnEnable()
    {
       
    }

    public override void OnShow()
	{
		SceneController.TabBar.SetSplitColor();

	    // When the screen is still in Loading, the AR switch waits for the delay. Otherwise the
	    // saved state is applied again.
	    if (state == GameState.Loading)
	    {
            StartCoroutine(WaitForLoading());
	    }
	    else
	    {
	        SetState(state);

            // When doFakeTap is set, FakeCakeTap is scheduled by name to run three seconds later.
            if(doFakeTap)
                Invoke("FakeCakeTap", 3);
	    }

	    // A refresh is forced on every show, but it still returns early when GPS accuracy is too
	    // low.
	    CheckItemsUpdate(true);
	}
    
	public override void OnHide()
	{
        AR.StopAR();
        SceneController.NavBar.ShowRadar = false;
		// ShowLoadingUI must run after SetState, because SetState slides the loading panel away
		// whenever the old state is Loading.
		SetState(GameState.Loading);
		ShowLoadingUI();
		SceneController.TabBar.SetUnifiedColor();
	    
	}

	IEnumerator WaitForLoading()
	{
		yield return new WaitForSeconds(loadingDelay);
		
		// If another call changed the state during the wait, the automatic switch to AR is
		// skipped.
		if (state != GameState.Loading)
			yield break;
		
		SetState(GameState.AR);
        AR.StartAR();
	}
    
    bool doFakeTap;



	void FakeCakeTap()
	{
        OnCakeTap();
	}

	IEnumerator DoScreenshot()
	{
        yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// This polls every half second until the file exists, then saves it to the gallery. If the
	/// file never appears, it keeps polling.
	/// </summary>
	IEnumerator WaitForScreenshotReady(string path)
	{
		while(!File.Exists(path))
		{
			Debug.Log(".");
			yield return new WaitForSeconds(0.5f);
		}

		Screenshot.SaveImageAtPathToGallery(path);
	}
	void OnScreenshotReady(string path)
	{
		// The logged size falls back to 0 when the file is missing.
		Debug.Log("Got screenshot at path: "+path+"\nSuccessfull: "+File.Exists(path)+"\nSize: "+(File.Exists(path) ? (new FileInfo(path)).Length : 0));
		StartCoroutine(loadSTex(path));
        Screenshot.SaveImageAtPathToGallery(path);
	}

	/// <summary>
	/// After a short delay and the end of the frame, this reactivates the GameObject of each camera
	/// that Camera.allCameras returns.
	/// </summary>
	IEnumerator loadSTex(string path)
	{
		Debug.Log("LT");
		yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame ();
        
        Debug.Log("LT2");
		foreach(Camera cam in Camera.allCameras)
		{
			cam.gameObject.SetActive(true);
		}
	}

    public void SetState( GameState newState )
    {
        // The old state is still in the field here, so the loading and error UI of that state is
        // torn down first.
        if (state == GameState.Loading)
            HideLoadingUI();

        if(state == GameState.Error)
        {
            errorUI.SetActive(false);
        }

        SceneController.NavBar.ShowRadar = (newState == GameState.AR);
        SceneController.NavBar.ShowBackButton = (newState == GameState.AR);

        cakeTapButton.SetActive( newState == GameState.AR );
        mapUI.SetActive(newState == GameState.Map);

        markersContainer.gameObject.SetActive(newState == GameState.Map);
        
        mapContainer.mapDisabled = newState != GameState.Map;

        // Clearing prevLabel first defeats SetLabel's equality check, so the sprite gets
        // rewritten. SetLabel still returns early unless the old state was AR, because the field
        // is updated last.
        string oldLabel = prevLabel;
        prevLabel = "";
        SetLabel(oldLabel);

        // AR gets two tab items and Map gets three. Loading and Error leave the tab bar items as
        // they were.
        if(newState == GameState.AR)
        {
            // The split prefab is chosen before the buttons are built, as every Show puts the
            // unified one back.
            SceneController.TabBar.SetSplitColor();
            SceneController.TabBar.SetItems(new List<TabBarItem>
                {
                    TabBarItem.Missing,
                    TabBarItem.Map
                });
        }
        else if(newState == GameState.Map)
        {
            
            SceneController.TabBar.SetItems(new List<TabBarItem>
                {
                    TabBarItem.Vault,
                    TabBarItem.Play,
                    TabBarItem.Support
                });
            SceneController.TabBar.SetUnifiedColor();
        }
        
        distanceIndicator.Enabled = newState == GameState.AR;
        SceneController.TabBar.Show(true, true);

        switch( newState )
        {
            case GameState.Map:
            SceneController.NavBar.ShowStlButton = true;
            SceneController.NavBar.ShowCloseButton = true;
            
            mapContainer.renderer.enabled = true;
            
            // The AR camera video is stopped by message only while AR is playing.
            if(AR.isPlaying)
            {
                GameObject.Find("AREngineCamera").SendMessage("StopVideo");
            }
            break;
        
            case GameState.AR:
            SceneController.NavBar.ShowStlButton = false;
            SceneController.NavBar.ShowCloseButton = false;
            
            mapContainer.renderer.enabled = false;
            
            // AR is started when it is not playing. Otherwise its video resumes, and GPS is
            // restarted if it stopped.
            if(!AR.isPlaying)
            {
                AR.StartAR();
            }
            else
            {
                GameObject.Find("AREngineCamera").SendMessage("StartVideo");
                if(!_GPSController.isGPSRunning)
                {
                    _GPSController.StartGPS(1f, 1f, 20f);
                }
            }
            break;

            case GameState.Error:
            errorUI.SetActive(true);
            SceneController.NavBar.ShowStlButton = true;
            SceneController.NavBar.ShowCloseButton = true;

            Debug.Log("GameController:state is ERROR");
            break;
        }

        state = newState;
    }

    void OnAREngineEvent(string arEvent)
    {
        // The checks run in a fixed order, so an event containing several markers is handled by
        // the first one that matches.
        if (arEvent.Contains("Item_"))
        {
            // This takes everything after the first five characters, which is the "Item_" prefix
            // when the event starts with it. For example, "Item_42" gives "42".
            string cakeID = arEvent.Substring(5, arEvent.Length - 5);
            OnTappedItemWithID(cakeID);
            return;            
        }

        if(arEvent.Contains("Cake"))
        {
            // Splitting "Cake17" on "Cake" gives "" and "17", and element 1 is the text between
            // the first "Cake" and any later one.
            string cakeID = arEvent.Split(new string[]{"Cake"}, StringSplitOptions.None)[1];
            OnTappedItemWithID(cakeID);
            return;
        }
    
        if(arEvent.Contains("Label:"))
        {
            string label = arEvent.Split(new string[]{"Label:"}, StringSplitOptions.None)[1];
            SetLabel( label );
            return;
        }

        if(arEvent == "Back")
        {
            SceneController.ShowScreen(SceneController.MainScreen, Transition.FromRight);
            return;
        }
        
        // Any other text is parsed as a GameState name, so "Map" leads to SetState(Map). Names
        // that Enum.Parse rejects throw ArgumentException and are only logged.
        try
        {
            GameState newState = (GameState)Enum.Parse(typeof(GameState), arEvent);        
            SetState(newState);
        }
        catch (ArgumentException e)
        {
            Debug.Log("GameController:Unknown AREngine event: " + arEvent);
            Debug.Log("Exception:" + e);
        }
    }
    
    string prevLabel = "";
    /// <summary>
    /// The sprite is updated only in AR and only when the name differs from the last one applied.
    /// prevLabel changes only when the sprite does.
    /// </summary>
    void SetLabel( string newLabel)
    {
        if(newLabel == prevLabel || (state != GameState.AR))
            return;

        labelSprite.spriteName = newLabel;
        prevLabel = newLabel;
    }

	/// <summary>
	/// The ID is first confirmed in nearbyItems, and unknown IDs are only logged.
	/// OnCaptureItemWithID then looks the item up again.
	/// </summary>
	void OnTappedItemWithID(string _itemId)
	{
        foreach(STL250Item item in Vault.nearbyItems)
        {
            if(item.ID == _itemId)
            {
                OnCaptureItemWithID(_itemId);
                return;
            }
        }

        Debug.Log("No item found in Nearby list with ID = " + _itemId);
	}
	
	/// <summary>
	/// When the ID is not in nearbyItems, this returns without doing anything.
	/// </summary>
	public void OnCaptureItemWithID(string itemId)
	{
        Debug.Log("OnCaptureItemWithID "+itemId);

        foreach(STL250Item item in Vault.nearbyItems)
        {
            if(item.ID == itemId)
            {
                OnItemDetailsReceived(null, item);
                return;
            }
        }
	}
	/// <summary>
	/// Local callers pass a null error. A non-empty error is logged, and a null item is ignored.
	/// </summary>
	void OnItemDetailsReceived(string error, STL250Item item)
	{
		if (!string.IsNullOrEmpty(error))
		{
			Debug.Log("Error receiving captured item details: " + error);
		}
		else if (item != null)
		{
			Vault.AddItemToVault(item);
			OnItemCaptured(item);
		}
	}
	
	/// <summary>
	/// This opens the display screen, then drops the item from the nearby and missing lists. It
	/// flags the Missing and Vault screens to refresh when they are shown, and redraws the radar
	/// and the AR map from the reduced lists.
	/// </summary>
	void OnItemCaptured(STL250Item item)
    {
        SceneController.DisplayScreen.SetItem(item);
        SceneController.ShowScreen(SceneController.DisplayScreen, Transition.None);
        
        Vault.nearbyItems.Remove(item);
        if(Vault.missingItems != null)
        {
            Vault.missingItems.Remove(item);
        }
        SceneController.MissingScreen.forceUpdateWhenShown = true;
        SceneController.VaultScreen.forceUpdateWhenShown = true;
        
        //this is to force reupdate of items
        lastUpdatedLat = -1;
        lastUpdatedLon = -1;
        
        SceneController.NavBar.radar.SetDotsForItems(Vault.nearbyItems);
        AR.SetMapItems(Vault.missingItems, false, true);
    }
    
    void OnCloseButtonClick()
    {
		Debug.Log("GameController:OnCloseButtonClick");
        SceneController.ShowScreen(SceneController.MainScreen, Transition.FromRight);
    }

    public void OnNextButtonClick()
    {
        // AR is started before SetState(AR), which then takes its branch for AR being already
        // playing or not.
        AR.StartAR();
        SceneController.NavBar.ShowStlButton = false;
        SetState(GameState.AR);

        if(doFakeTap)
            Invoke("FakeCakeTap", 3);
    }
    
	public void OnCakeTap()
    {
       
        AR.OnCakeTap();
        Debug.Log("push");
    }


    void OnApplicationPause(bool paused)
    {
        
        
    }

    /// <summary>
    /// The anchor targets are saved and detached so the tween can move the panel freely. A new
    /// TweenPosition is added on each call and slides the panel up to y = Screen.height.
    /// </summary>
    void HideLoadingUI()
    {
        Debug.Log("GameController:HideLoadingUI");
        UIWidget widget = loadingUI.GetComponent<UIWidget>();
        topAnchor = widget.topAnchor.target;
        bottomAnchor = widget.bottomAnchor.target;
        widget.topAnchor.target = null;
        widget.bottomAnchor.target = null;

        TweenPosition tween = loadingUI.AddComponent<TweenPosition>();
        tween.duration = AppProperties.SHORT_ANIMATION_DURATION;
        tween.from = loadingUI.transform.localPosition;
        tween.to = loadingUI.transform.localPosition.SetY(Screen.height);
        tween.PlayForward();

    }

    /// <summary>
    /// This reattaches the anchors saved by HideLoadingUI and puts the panel's world y back to 0.
    /// </summary>
    void ShowLoadingUI()
    {
        Debug.Log("GameController:ShowLoadingUI");
        UIWidget widget = loadingUI.GetComponent<UIWidget>();
        widget.topAnchor.target = topAnchor;
        widget.bottomAnchor.target = bottomAnchor;

        loadingUI.transform.position = new Vector3(loadingUI.transform.position.x, 0, loadingUI.transform.position.z);
    }

    public void OnMapPlusButtonClick()
    {
        // Each click moves one zoom step, only within the range from minZoom to maxZoom, and
        // MyUpdate redraws the map after each change.
        if(mapContainer.zoom < mapContainer.maxZoom)
        {
            mapContainer.zoom++;
            mapContainer.MyUpdate();
        }
    }

    public void OnMapMinusButtonClick()
    {
        if(mapContainer.zoom > mapContainer.minZoom)
        {
            mapContainer.zoom--;
            mapContainer.MyUpdate();
        }
    }

    public UISprite labelSprite;

    /// <summary>
    /// These hold the loading panel's anchor targets between HideLoadingUI and ShowLoadingUI.
    /// </summary>
    Transform topAnchor;
    Transform bottomAnchor;

    float UIAlpha;
    public static Texture2D sTex;
}
