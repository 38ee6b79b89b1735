/*
 * Lets the user redeem an item by entering a four-character pin. On success the item moves to the
 * front of the redeemed list and out of the vault list, both list screens are flagged for reload,
 * and the app slides to the screen set by SetOnRedeemedScreen, or to the redeemed list if none was
 * set. On error the item text is replaced by the error message.
 */
using UnityEngine;

public class RedemptionScreenController : STL250ScreenController
{
	// UI
	public UILabel itemTitleLabel;
	public UILabel itemTextLabel;
	public UILabel pinLabel;
	public UIInput pinInput;
	public UISprite itemIcon;
	
	private STL250Item currentItem;

	private STL250ScreenController onRedeemedScreen;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		pinLabel.fontSize = Mathf.RoundToInt(pinLabel.height * .7f);
		// Example: a label 230 wide and 100 high gets font size 70 and spacing (230/1.15 − 140)/4
		// = 15.
		pinLabel.spacingX = Mathf.RoundToInt((pinLabel.width / 1.15f - pinLabel.fontSize * 2) / 4);
	}
	
	public void SetItem (STL250Item item)
	{
		itemTextLabel.text = item.Text;
		itemTitleLabel.text = item.Title;
		itemIcon.spriteName = item.IsVendorItem ? "3d-trash-bottle" : "3d-trash-bottle";
		currentItem = item;
	}

	public void SetOnRedeemedScreen (STL250ScreenController screen)
	{
		onRedeemedScreen = screen;
	}
	
	void OnEnable ()
	{
		pinLabel.text = string.Empty;
		pinInput.value = string.Empty;
		pinLabel.GetComponent<UIInput> ().isSelected = false;
	}

	public void OnRedeemButtonClick ()
	{
		Debug.Log ("R: " + pinLabel.text);
		// A pin of any other length sends nothing.
		if (pinLabel.text.Length == 4) {
			Debug.Log ("Redeeming item " + currentItem.ID + " with pin: " + pinLabel.text);
			
			RequestHelper.RequestRedeem (OnItemRedeemed, pinLabel.text, currentItem);
		}
	}
	
	private void OnItemRedeemed (string error, STL250Item item)
	{
		if (!string.IsNullOrEmpty (error)) {
			itemTextLabel.text = error;
		} else {
			if (Vault.redeemedItems != null)
				Vault.redeemedItems.Insert (0, currentItem);
			if (Vault.vaultItems != null)
				Vault.vaultItems.Remove (currentItem);

			if (onRedeemedScreen == null) {
				// With no target screen set, this falls back to the list of redeemed items.
				onRedeemedScreen = SceneController.RedeemedScreen;
			}

			if (onRedeemedScreen == SceneController.PointsScreen) {
				// The points screen reads its item in SetItem, so it must be given one before it
				// is shown.
				SceneController.PointsScreen.SetItem(currentItem, AppProperties.Points4ItemRedeemed);
			}

			SceneController.ShowScreen (onRedeemedScreen, Transition.FromRight);
			// These flags are set after ShowScreen yet still reach OnShow, which runs only when
			// the transition that was started has finished.
			SceneController.RedeemedScreen.forceUpdateWhenShown = true;
			SceneController.VaultScreen.forceUpdateWhenShown = true;
		}
	}
}
