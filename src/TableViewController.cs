/*
 * Base for screens that list STL250Entity items in a scrolling UIGrid. Subclasses fill each cell
 * in SetupItemCell and size the grid in SetupGrid. SetItems reuses existing cells, trims or adds
 * cells to match the new count, and shows a placeholder with emptyMessage when the list is empty.
 * ExpandItem keeps at most one cell expanded through lastExpandedCell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class TableViewController : STL250ScreenController
{
    public UIGrid grid;
    public UIScrollView scrollView;

    public GameObject tableItemPrefab;
    public GameObject tableEmptyPrefab;

    /// <summary>
    /// Cells in grid order, where index i shows item i after SetItems.
    /// </summary>
    protected List<GameObject> itemCells = new List<GameObject>();
    private GameObject emptyPlaceholder;
    
    public bool forceUpdateWhenShown;

    protected string emptyMessage = string.Empty;
    private int poolItemsCount = 25;
    private GameObject lastExpandedCell;

    void Start()
    {
    }

    void Update()
    {
    }

    private void AdjustUI()
    {
        AppController.AdjustLabelFonts(tableItemPrefab);
        AppController.AdjustLabelFonts(tableEmptyPrefab);
    }

    protected virtual void SetItems(List<STL250Entity> newItems)
    {
        // Destroys cells from the front until at most newItems.Count remain. For example, 5 cells
        // and 3 items destroy 2, while 2 cells and 5 items destroy none and the loop adds 3. An
        // empty list removes every cell.
        Clear(newItems.Count);
        if (newItems.Count == 0)
        {
            AddEmptyPlaceholder();
        }
        else
        {
            if (emptyPlaceholder != null)
            {
                Destroy(emptyPlaceholder);
            }

            for (int i = 0; i < newItems.Count; i++)
            {
                STL250Entity item = newItems[i];

                GameObject cell;
                if (i < itemCells.Count)
                    cell = itemCells[i];
                else
                    cell = AddNewCell();

                // AddNewCell leaves new cells inactive, so each one is switched on here.
                cell.SetActive(true);

                cell.GetComponent<UIDragScrollView>().scrollView = scrollView;
                SetupItemCell(cell, item);

                TableItemController controller = cell.GetComponent<TableItemController>();
                controller.sourceItem = item;
                if (controller.numberLabel != null)
                {
                    controller.numberLabel.text = (i + 1) + ".";
                }
                // A reused cell may still be expanded from the previous list, so it is collapsed
                // and the expansion record is cleared.
                if (controller.isExpanded)
                {
                    controller.Expand(false);
                    lastExpandedCell = null;
                }
            }

            // The grid is laid out once all cells are filled, then the scroll view returns to its
            // start.
            SetupGrid();
            scrollView.ResetPosition();
            scrollView.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Always removes index 0, so the list shrinks in step with the loop. A leave value at or above
    /// the count destroys nothing.
    /// </summary>
    protected void Clear(int leave = 0)
    {
        poolItemsCount = 0;

        int count = itemCells.Count - leave;
        for (int i = 0; i < count; i++)
        {
            DestroyImmediate(itemCells[0]);
            itemCells.RemoveAt(0);
        }
    }

    private GameObject AddNewCell()
    {
        GameObject itemCell = Instantiate(tableItemPrefab) as GameObject;
        itemCell.transform.parent = grid.transform;
        itemCell.transform.localScale = Vector3.one;
        itemCell.transform.localPosition = Vector3.zero;
        itemCell.SetActive(false);
        itemCells.Add(itemCell);
        return itemCell;
    }

    protected virtual void AddEmptyPlaceholder()
    {
        // Built once and then reused, with later calls only refreshing the message. Without
        // tableEmptyPrefab nothing is shown.
        if (!emptyPlaceholder && tableEmptyPrefab)
        {
            emptyPlaceholder = Instantiate(tableEmptyPrefab) as GameObject;
            emptyPlaceholder.transform.parent = transform;
            emptyPlaceholder.transform.localPosition = Vector3.zero;
            emptyPlaceholder.transform.localScale = Vector3.one;
            UIWidget widget = emptyPlaceholder.GetComponent<UIWidget>();
            // Spans this screen's full width, from the bottom up to 75% of its height.
            widget.SetAnchor(transform);
            widget.leftAnchor.relative = 0;
            widget.rightAnchor.relative = 1;
            widget.topAnchor.relative = 0.75f;
            widget.bottomAnchor.relative = 0;
        }

        if (emptyPlaceholder)
        {
            emptyPlaceholder.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = emptyMessage;
        }
    }

    /// <summary>
    /// Toggles the matching cell, so tapping an expanded cell collapses it and tapping another cell
    /// collapses the previous one first. An item with no cell only collapses the previous one.
    /// </summary>
    protected void ExpandItem(STL250Entity item)
    {
        GameObject cell = null;
        foreach (GameObject obj in itemCells)
        {
            if (obj.GetComponent<TableItemController>().sourceItem == item)
            {
                cell = obj;
                break;
            }
        }

        if (lastExpandedCell != null && lastExpandedCell != cell)
        {
            ExpandCell(lastExpandedCell);
        }

        if (cell != null)
        {
            ExpandCell(cell);
        }
    }

    private void ExpandCell(GameObject cell)
    {
        UIWidget widget = cell.GetComponent<UIWidget>();
        TableItemController itemController = cell.GetComponent<TableItemController>();

        // Resetting the height to the slot height minus the gap restores the compact size on
        // collapse. On expand, it gives SetupAnchors the compact height to centre the icon on.
        widget.height = ((int)grid.cellHeight) - grid.itemsDistance;

        bool expand = !itemController.isExpanded;
        itemController.Expand(expand);

        grid.Reposition();

        if (expand)
        {
            lastExpandedCell = cell;
        }
        else
        {
            lastExpandedCell = null;
        }
    }

    private void RemoveEmptyPlaceholder()
    {
        if (emptyPlaceholder)
        {
            Destroy(emptyPlaceholder);
            emptyPlaceholder = null;
        }
    }

    /// <summary>
    /// Adds one inactive cell per frame until poolItemsCount is reached. Clear sets that target to
    /// 0.
    /// </summary>
    private IEnumerator FillItemsPool()
    {
        while (itemCells.Count < poolItemsCount)
        {
            yield return new WaitForEndOfFrame();

            AddNewCell();
        }
    }
    
    protected abstract void SetupItemCell(GameObject itemCellObj, STL250Entity item);
    protected abstract void SetupGrid();
}
