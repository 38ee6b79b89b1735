/*
 * Lists the user's redeemed items in a table. OnShow asks the vault to load them and forces a
 * reload only when forceUpdateWhenShown was set. The callback then fills the table, or shows an
 * empty list on error.
 */
using UnityEngine;
using System.Collections.Generic;

public class RedeemedScreenController : TableViewController
{
	// Use this for initialization
	void Start ()
	{
		emptyMessage = "Make Corpus Christi sparkle and collect trash throughout the city. Currently, you have collected none.";
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	protected override void SetupItemCell (GameObject itemCellObj, STL250Entity entity)
	{
		STL250Item item = entity as STL250Item;
		
		// Scale
		UIWidget widget = itemCellObj.GetComponent<UIWidget> ();
		widget.width = Screen.width - AppProperties.SCREEN_BORDER * 2;
		widget.height = AppProperties.REDEEMED_ITEM_HEIGHT;
		
		// Title
		TableItemController controller = itemCellObj.GetComponent<TableItemController> ();
		// Example: title A with location B gives A, a blank line, then B; a null or empty location
		// adds nothing.
		controller.titleLabel.text = item.Title + (string.IsNullOrEmpty (item.Location) ? string.Empty : "\n\n" + item.Location);
		controller.eventReceiver = gameObject;
		
	}
	
	protected override void SetupGrid ()
	{
		// Redeemed grid config
		grid.cellWidth = Screen.width - AppProperties.SCREEN_BORDER * 2;
		grid.cellHeight = AppProperties.REDEEMED_ITEM_HEIGHT;
		grid.Reposition ();
		grid.repositionByItemHeight = true;
	}
	
	public override void OnShow ()
	{
		Vault.LoadRedeemedItems (OnRedeemedItemsLoaded, forceUpdateWhenShown);
		
		// The flag is cleared after use, so later shows reuse the loaded data until something sets
		// it again.
		forceUpdateWhenShown = false;
	}
	
	void OnItemClick (STL250Item item)
	{
	}
	
	void OnRedeemedItemsLoaded (string error)
	{
		if (error == null) {
			// ConvertAll builds a new List<STL250Entity>, since a List<STL250Item> cannot be
			// passed where that type is expected.
			SetItems (Vault.redeemedItems.ConvertAll (i => (STL250Entity)i));
		} else {
			Debug.Log (error);
			SetItems (new List<STL250Entity> ());
		}
	}
}
