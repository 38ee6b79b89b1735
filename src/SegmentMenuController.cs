/*
 * Drives a circular menu whose buttons are identified by name. SetItems renames the buttons after
 * the menu items in order, and a click parses the name back and raises OnSegmentMenuItemClick. The
 * center trigger opens a web page.
 */
using UnityEngine;
using System.Collections.Generic;

public class SegmentMenuController : MonoBehaviour
{
	public delegate void SegmentMenuItemClickHandler(SegmentMenuItem item);
	public event SegmentMenuItemClickHandler OnSegmentMenuItemClick;
	
	public UIWidget triggerButton;
	public UIWidget menu;

	public List<GameObject> buttons;
	public List<GameObject> labels;

	void Start ()
	{}

	void Update ()
	{}

	private void AdjustUI ()
	{
		// Container
		menu.width = (int)AppProperties.SEGMENT_MENU_SIZE.x;	
		menu.height = (int)AppProperties.SEGMENT_MENU_SIZE.y;	

		// A radius of half the width gives a round hit area that matches the menu.
		menu.GetComponent<SphereCollider> ().radius = AppProperties.SEGMENT_MENU_SIZE.x / 2;

		// Center
		triggerButton.width = (int)AppProperties.SEGMENT_MENU_CENTER_SIZE.x;	
		triggerButton.height = (int)AppProperties.SEGMENT_MENU_CENTER_SIZE.y;	

		triggerButton.GetComponent<SphereCollider> ().radius = AppProperties.SEGMENT_MENU_CENTER_SIZE.x / 2;
	}

	public void SetItems (List<SegmentMenuItem> items)
	{
		for (int i = 0; i < buttons.Count; i++) {
			GameObject button = buttons [i];
			
			// Icons
			if (items.Count > i) {
				button.name = items [i].ToString ();
			} else {
				// Once the items run out, the remaining buttons keep their previous names.
				break;
			}
		}
	}

	void OnMenuItemClick (GameObject sender)
	{
		// A name that does not match a SegmentMenuItem member makes Enum.Parse throw.
		SegmentMenuItem item = (SegmentMenuItem)System.Enum.Parse (typeof(SegmentMenuItem), sender.name);

		if (OnSegmentMenuItemClick != null)
			OnSegmentMenuItemClick (item);
	}

	void OnMenuTriggerClick ()
	{
		// Go to website
		Application.OpenURL ("http://www.campaign.example/");
	}
	
	public void Show (bool show, bool animated = true)
	{
	}
}
