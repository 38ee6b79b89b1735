/*
 * Lists items reported missing and opens the map for a tapped one. OnShow asks
 * Vault.LoadMissingItems to load them, passing and then clearing forceUpdateWhenShown. The
 * callback hands Vault.missingItems to the base table, or an empty list on error, and the
 * overrides here size the grid and fill each cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissingScreenController : TableViewController {

	public GameObject caption;

	// Use this for initialization
	void Start () {
		emptyMessage = "No missing items found";
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable()
	{
	}

	public void SetItems(List<STL250Entity> newItems)
	{
		base.SetItems(newItems);
	}

    /// <summary>
    /// Each entity is cast with as, so every entity passed in must be an STL250Item for the cell to
    /// be filled.
    /// </summary>
    protected override void SetupItemCell(GameObject itemCellObj, STL250Entity entity)
	{
        STL250Item item = entity as STL250Item;

		UIWidget w = itemCellObj.GetComponent<UIWidget>();
		w.width = Screen.width - AppProperties.SCREEN_BORDER * 2;
		w.height = AppProperties.MISSING_ITEM_HEIGHT;

		TableItemController controller = itemCellObj.GetComponent<TableItemController>();
		controller.textLabel.text = string.Empty + item.Title;

		if (controller.icon != null) {
            controller.icon.spriteName = item.IsVendorItem ? "3d-trash-bottle" : "3d-trash-bottle";
		}

		controller.eventReceiver = gameObject;
		controller.sourceItem = item;
	}

	protected override void SetupGrid()
	{
		grid.cellWidth = Screen.width - AppProperties.SCREEN_BORDER * 2;
		// Adds a 10-unit gap to each row beyond the cell's own height.
		grid.cellHeight = AppProperties.MISSING_ITEM_HEIGHT + 10;
		grid.Reposition();
	}

    private void OnItemClick(STL250Item item)
	{
		Debug.Log("Click " + item.ID);
		SceneController.MapScreen.SetItem(item);
		SceneController.ShowScreen(SceneController.MapScreen);
	}

	public override void OnShow()
	{
        // The flag is cleared right after use, so only the first show after it is set forces a
        // reload.
        Vault.LoadMissingItems(OnMissingItemsLoaded, forceUpdateWhenShown);
        forceUpdateWhenShown = false;
	}

    private void OnMissingItemsLoaded(string error)
    {
        if (error == null)
        {
            // OnItemClick sends a tapped item to the map screen, calling SetItem before ShowScreen
            // as that screen requires.
            SetItems(Vault.missingItems.ConvertAll<STL250Entity>(i => i));
        }
        else
        {
            Debug.Log(error);
            SetItems(new List<STL250Entity>());
        }
    }
}
