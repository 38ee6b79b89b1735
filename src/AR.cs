/*
 * Runs the AR collection loop from static state, so one scene instance serves static callers:
 * Start copies its inspector references into the statics. SetItems and SetMapItems fill
 * itemObjects with collectable items sorted by GPS distance, and put a textured map marker under
 * markerParent for each one. While isPlaying is set by StartAR, Update picks the nearest item each
 * frame, keeps one ARItem showing it and reports a status label through SendEvent. OnCakeTap then
 * collects that item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AR : MonoBehaviour {
	private static AR ar;
	private static MapNav arMap = null;
	
	public GameObject _ARItemPrefab;
	public static GameObject ARItemPrefab;
	public MapNav ARMap;
	public static List<STL250Item>itemObjects = new List<STL250Item>();
	
	static List<GameObject> mapMarkers = new List<GameObject>();
	
	static bool capturingItem;
	
	private static ARItem nearestARItem = null;
	
	public Transform markerParent;
	public GameObject markerPrefab;
	public Texture2D offerTex;
	public Texture2D cakeTex;
	public Texture2D transparentOfferTex;
	public Texture2D transparentCakeTex;
	
	public static bool isPlaying = false;

	public ARCamera ARCamera;
	public static ARCamera arCamera;
	// Use this for initialization
	void Start () {
		ar = this;
		ARItemPrefab = _ARItemPrefab;
		arCamera = ARCamera;
		
		arMap = ARMap;
		
		
		arMap.zoom = 17;
	}
	
	/// <summary>
	/// Targets of SendEvent; until SetEventDelegate sets both, events are dropped.
	/// </summary>
	private static GameObject delegateObj = null;
	private static string delegateMethod = null;

	
	// Update is called once per frame
	void Update () {
		if (!isPlaying){ return; }
		
		bool isNearby = false;
		bool isCapturing = false;
	
		SetNearestItem();
		if (nearestARItem != null){
			if (nearestARItem.SourceItem.Distance.magnitude < ARItem.VISIBILITY_DISTANCE){
				isNearby = true;
			}
			if (nearestARItem.SourceItem.Distance.magnitude < ARItem.CATCH_DISTANCE){
				isCapturing = true;
			}
		}
		// Read by OnCakeTap: outside debug builds, a tap only counts if the last frame found the
		// nearest item within CATCH_DISTANCE.
		capturingItem = isCapturing;
		
		// Capturing takes priority over nearby, and the label is sent every frame whether it
		// changed or not.
		string labelVariable = String.Empty;
		if (isCapturing){
			labelVariable = "Label-TapCollect";
		}else if (isNearby){
			labelVariable = "Label-Nearby";
		}else {
			labelVariable = "Label-NothingFound";
		}
		SendEvent("Label:" + labelVariable);		
	}
		
	public static void StartAR(){
		isPlaying = true;
		Debug.Log("Start AR");
		if (arCamera == null){
			Debug.LogError("arCamera is null");
			return;
		}
		arCamera.StartVideo();
	}
	
	public static void StopAR(){
		isPlaying = false;
		Debug.Log("Stop AR");
		arCamera.StopVideo();
		Clear();
	}
	
	public static void SetEventDelegate(GameObject targetObject, string methodName){
		Debug.Log("SET ED: " + targetObject + "  " + methodName);
		delegateObj = targetObject;
		delegateMethod = methodName;
	}
	
	static void SendEvent(string eventStr){
		if (delegateObj != null && !String.IsNullOrEmpty(delegateMethod)){
			delegateObj.SendMessage(delegateMethod, eventStr, SendMessageOptions.DontRequireReceiver);	
		}
	}
	
	/// <summary>
	/// The given list itself becomes itemObjects, so AddItem appends to it. Missing items become
	/// collectable, and vault items add see-through markers without clearing the first set.
	/// </summary>
	public static void SetItems(List<STL250Item> items){
		Clear ();
		
		itemObjects = items;
		if (Vault.missingItems != null){
			SetMapItems(Vault.missingItems, false);
		}
		if (Vault.vaultItems != null){
			SetMapItems(Vault.vaultItems, true, false);
		}
	}
	
	public static void SetMapItems(List<STL250Item> items, bool ghostItems = false, bool clearItems = true){
		Debug.Log ("Set Map Items");
		if (clearItems){
			// clear markers
			foreach (GameObject go in mapMarkers){
				GameObject.Destroy(go);
			}
			mapMarkers.Clear();
		}
		// Markers are already cleared at this point, so null items with clearItems true just empty
		// the map.
		if (items == null){ return; }
		
		Debug.Log("Setting map items " + items.Count);
		
		if (items != null){
			// Each item's Distance comes from the last GPS fix at the time of this call, and
			// Update and SetNearestItem reuse these stored values.
			float geoLat = Input.location.lastData.latitude;
			float geoLong = Input.location.lastData.longitude;
			foreach (STL250Item item in items){
				item.Distance = Navigation.lldiff(geoLat, geoLong, item.Lat, item.Lon);
			}
			
			Debug.Log("Nearby items: " + items.Count);
			
			if (items.Count == 0){ return; }
			// SORT BY DISTANCE
			items.Sort(delegate(STL250Item i1, STL250Item i2) { 
				return i1.Distance.magnitude.CompareTo(i2.Distance.magnitude);
			});
			
			Debug.Log("Nearby items: " + items.Count);
			foreach (STL250Item item in items){
				// ADD AR ITEMS
				if (!ghostItems){
					AddItem(item);
				}
				
				// ADD MARKER TO MAP
				if (arMap != null){
					// CREATE MARKER
					Texture2D tex = null;
					if (ghostItems){
						tex = (item.IsVendorItem) ? ar.transparentOfferTex : ar.transparentCakeTex;	
					}else {
						tex = (item.IsVendorItem) ? ar.offerTex : ar.cakeTex;
					}
					
					GameObject go = GameObject.Instantiate(ar.markerPrefab) as GameObject;
					go.transform.parent = ar.markerParent;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.up;
					go.renderer.material.mainTexture = tex;
					SetGeolocation sg = go.GetComponent<SetGeolocation>();
					
					sg.lat = item.Lat;
					sg.lon = item.Lon;
					
					mapMarkers.Add(go);
				}
			}
			Debug.Log ("Added Items " + ar.markerParent.childCount + " " + ar.markerParent.GetChild(0).localScale + " " + ar.markerParent.GetChild(0).localPosition + " " + ar.markerParent.GetChild(0).gameObject.layer);
		}
	}
	
	public static void AddItem(STL250Item item){
		itemObjects.Add(item);
	}
	
	public static void Clear(){
		itemObjects.Clear ();
	}
	
	/// <summary>
	/// Picks the smallest stored distance and keeps the earlier item on a tie, so 80, 40, 40 picks
	/// the first 40. Without an accurate GPS fix, the previous pick stays.
	/// </summary>
	static void SetNearestItem(){
		if (!_GPSController.isAccurateEnough){ return; }
		
		STL250Item nearestItem = null;
		foreach (STL250Item item in itemObjects){
			if (nearestItem != null){
				if (nearestItem.Distance.magnitude <= item.Distance.magnitude){ continue; }
			}
			nearestItem = item;
		}
		
		
		
		// Destroy runs at frame end and the field is not reset, but Unity's == then reports the
		// destroyed component as null, so a later pick instantiates a new ARItem.
		if (nearestItem == null){
			if (nearestARItem != null){
				Destroy(nearestARItem.gameObject);
			}
			return;
		}

		if (nearestARItem == null){
			// One ARItem is reused across picks, and later picks only swap its SourceItem.
			GameObject go = GameObject.Instantiate(ARItemPrefab) as GameObject;
			go.transform.localPosition = Vector3.forward * 2f;
			go.transform.localScale = Vector3.one;
			ARItem ari = go.GetComponent<ARItem>();
			ari.SourceItem = nearestItem;
			nearestARItem = ari;
			
		}
		// AR ITEM
		if (nearestARItem != null && nearestARItem.SourceItem != nearestItem){
			nearestARItem.GetComponent<ARItem>().SourceItem = nearestItem;
		}
	}
	
	
	public static void OnCakeTap(){
		if (!capturingItem && !Debug.isDebugBuild){ return; }
		
		if (nearestARItem != null){
			Debug.Log ("Item pushed " + nearestARItem.SourceItem.Title);
			// Sent as "Cake" plus the item ID before the item leaves itemObjects.
			SendEvent("Cake" + nearestARItem.SourceItem.ID);
			capturingItem = false;
			
			// removed collected items
			itemObjects.Remove(nearestARItem.SourceItem);
			
			// Picks again at once so the next tap cannot target the collected item; while GPS is
			// inaccurate no pick is made, so the collected item's AR item goes instead.
			if (!_GPSController.isAccurateEnough){
				Destroy(nearestARItem.gameObject);
			}
			SetNearestItem();
		}
		
	}
}
