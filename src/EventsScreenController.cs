/*
 * Lists events in a table. Showing the screen loads events from the vault, converts them to the
 * base entity type and passes them to SetItems, and each cell is then filled in SetupItemCell.
 */
using UnityEngine;

public class EventsScreenController : TableViewController {
	
	void Start() {
		
	}
	
	void Update() {
	}
	
	protected override void SetupItemCell(GameObject itemCellObj, STL250Entity entity) {
		STL250Event item = entity as STL250Event;
		UIWidget widget = itemCellObj.GetComponent<UIWidget>();
		// Each cell spans the screen width minus both borders, and the grid adds 10 units between
		// rows.
		widget.width = Screen.width - AppProperties.SCREEN_BORDER*2;
		widget.height = AppProperties.EVENT_ITEM_HEIGHT;
		
		TableItemController tableItemController = itemCellObj.GetComponent<TableItemController>();
				
		tableItemController.titleLabel.text = item.Name;
		// Triple spaces in the event text become paragraph breaks.
		tableItemController.textLabel.text = item.Text.Replace("   ", "\n\n");
		tableItemController.dateLabel.text = "" + item.StartDate + ", " + item.Location;
		tableItemController.eventReceiver = gameObject;
		AppController.LoadTextureFromURL(item.IconURL, tableItemController.texture, tableItemController.icon);
	}
	
	protected override void SetupGrid() {
		grid.cellWidth = Screen.width - AppProperties.SCREEN_BORDER * 2;
		grid.cellHeight = AppProperties.EVENT_ITEM_HEIGHT + 10;
		grid.Reposition();
		grid.itemsDistance = 10;
		grid.repositionByItemHeight = true;
	}
	
	public override void OnShow() {
		Vault.LoadEvents(OnEventsLoaded);
    }

	private void OnEventsLoaded(string error) {
		// Only a null error counts as success. Any other value is logged, and the list is left
		// unchanged.
		if (error == null) {
			SetItems(Vault.events.ConvertAll(i => (STL250Entity)i));	
		} else {
			Debug.Log(error);
		}
	}
	
	private void OnItemClick(STL250Event item) {
		ExpandItem(item);
	}
}
