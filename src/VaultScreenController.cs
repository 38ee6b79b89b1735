/*
 * Vault screen that lists the user's STL250Item entries in the table base. It reloads them through
 * Vault on each show and handles the cells' expand, redeem and share messages. Share stores the
 * chosen item until the share popup reports the pressed button.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class VaultScreenController : TableViewController
{
    private STL250Item currentShareItem;


    void Start()
    {
		emptyMessage = "Your Vault is currently empty, \n Go collect Water Bottles";
    }

    void Update()
    {
    }

    protected override void SetupItemCell(GameObject itemCellObj, STL250Entity entity)
    {
        STL250Item item = entity as STL250Item;

        UIWidget cellWidget = itemCellObj.GetComponent<UIWidget>();
        cellWidget.width = Screen.width - AppProperties.SCREEN_BORDER * 2;
        cellWidget.height = AppProperties.VAULT_ITEM_HEIGHT;
        TableItemController itemController = itemCellObj.GetComponent<TableItemController>();
        

        // A location, when present, follows the title after a blank line.
        itemController.titleLabel.text = item.Title + (string.IsNullOrEmpty(item.Location) ? string.Empty : "\n\n" + item.Location);
        itemController.textLabel.text = item.Text;
        itemController.eventReceiver = gameObject;

        if (itemController.icon != null)
        {
			itemController.icon.spriteName = item.IsVendorItem ? "3d-trash-bottle" : "3d-trash-bottle";
            // Fun facts have no redeem button, so their text reaches the bottom. Other offers keep
            // 20 units for the button.
            if (item.OfferType == ItemOfferType.FunFact)
            {
                itemController.redeemButton.gameObject.SetActive(false);
                itemController.textLabel.bottomAnchor.absolute = 0;
				
            }
            else
            {
                itemController.redeemButton.gameObject.SetActive(true);
                itemController.textLabel.bottomAnchor.absolute = 20;
            }
			
			if (itemController.shareButton != null) {
				// Share stays visible until the collection has been shared to both Facebook and
				// Twitter.
				itemController.shareButton.gameObject.SetActive(!item.CollectionSharedToFacebook || !item.CollectionSharedToTwitter);
			}
        }
    }

    protected override void SetupGrid()
    {
        grid.cellWidth = Screen.width - AppProperties.SCREEN_BORDER * 2;
        // Each slot is an item plus a 10-unit gap, and ExpandCell subtracts the gap to get back
        // the compact height.
        grid.cellHeight = AppProperties.VAULT_ITEM_HEIGHT + 10;
        grid.Reposition();
        grid.itemsDistance = 10;
        grid.repositionByItemHeight = true;
    }

    /// <summary>
    /// Called by name through SendMessage from TableItemController, as are the redeem and share
    /// handlers.
    /// </summary>
    private void OnItemClick(STL250Item item)
    {
        ExpandItem(item);
    }

    private void OnItemRedeemClick(STL250Item item)
    {
        Debug.Log("Redeem " + item.ID);
        SceneController.RedemptionScreen.SetItem(item);
        SceneController.RedemptionScreen.SetOnRedeemedScreen(SceneController.PointsScreen);
        SceneController.ShowScreen(SceneController.RedemptionScreen, Transition.FromRight);
    }

    private void OnItemShareClick(STL250Item item)
    {
        Debug.Log("Share " + item.ID);
        currentShareItem = item;
        SceneController.ShowPopup(true);
    }

    public override void OnSharePopupButtonClick(ShareButton button)
    {
		AppController.ShareItem(currentShareItem, button, "I left it better than I found it!", false);
    }

    public override void OnShow()
    {
        // The force flag applies to this load only and is cleared at once.
        Vault.LoadVaultItems(OnVaultItemsLoaded, forceUpdateWhenShown);
        forceUpdateWhenShown = false;
    }

    /// <summary>
    /// An error is only logged, and the table is still filled from Vault.vaultItems. A null or
    /// empty list shows the empty placeholder.
    /// </summary>
    private void OnVaultItemsLoaded(string error)
    {
        if (!String.IsNullOrEmpty(error))
        {
            Debug.Log(error);
        }

        if (Vault.vaultItems != null && Vault.vaultItems.Count > 0)
        {
            SetItems(Vault.vaultItems.ConvertAll(i => (STL250Entity) i));
        }
        else
        {
            SetItems(new List<STL250Entity>());
        }
    }
}
