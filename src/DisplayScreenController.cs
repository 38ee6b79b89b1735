/*
 * Shows one item's title, text, points and icon, and offers redeem for offers or share for fun
 * facts. SetItem fills the labels and stores the item that the redeem, share and share-popup
 * handlers use, so it must be called before those buttons are pressed. The icon sprite shows until
 * a downloaded image, if any, replaces it.
 */
using UnityEngine;

public class DisplayScreenController : STL250ScreenController  {
	
	public UILabel itemTitleLabel, itemTextLabel;
	public UIScrollView itemTextScroll;
	public UIWidget pointsWidget;
	public UILabel pointsLabel;
	public UISprite itemIcon;
	public UITexture itemTexture;
	public UIWidget redeemButton, shareButton;
	
	public GameObject arrowsObj;
	
	private STL250Item currentItem;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void AdjustUI() {
		// Anchors the points widget inside the right edge using the scaled circle width. For a
		// width of 100 the left anchor is -120 and the right anchor is -20, which keeps the widget
		// 100 wide.
		pointsWidget.rightAnchor.absolute = - (int)(AppProperties.POINTS_CIRCLE_SIZE.x*0.2f);
		pointsWidget.leftAnchor.absolute = - (int)(AppProperties.POINTS_CIRCLE_SIZE.x*1.2f);
	}
	
	public void SetItem(STL250Item item) {
		itemTextLabel.text = item.Text;		
		itemTextScroll.ResetPosition();
		itemTitleLabel.text = item.Title;
		itemIcon.spriteName = item.IsVendorItem? "3d-trash-bottle" : "3d-trash-bottle";
		pointsLabel.text = "" + (item.IsVendorItem? AppProperties.Points4VendorItemCollected : AppProperties.Points4ItemCollected);

		// Fun facts can only be shared, and every other offer type can only be redeemed.
		bool isFunFact = (item.OfferType == ItemOfferType.FunFact);
		
		shareButton.gameObject.SetActive(isFunFact);
		redeemButton.gameObject.SetActive(!isFunFact);
		
		itemIcon.gameObject.SetActive(true);
		itemTexture.gameObject.SetActive(false);
		
		if(!string.IsNullOrEmpty(item.IconURL)) {
			AppController.LoadTextureFromURL(item.IconURL, itemTexture, itemIcon);
		}
		
		currentItem = item;
	}
	
	void OnEnable() {
		if(arrowsObj!=null) {
			// Workaround to update the table
			itemTextLabel.enabled = false;
			itemTextLabel.enabled = true;
			itemTextLabel.CalculateBounds();
					
			// After the label and panel sizes are recomputed, the scroll content is offset by half
			// the label height. The arrows appear only when the text is taller than the panel's
			// clip height.
			UIPanel panel = itemTextScroll.gameObject.GetComponent<UIPanel>();		
			gameObject.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
			
			itemTextScroll.transform.localPosition = new Vector3(0, -itemTextLabel.height/2, 0);
			arrowsObj.SetActive(itemTextLabel.height > panel.baseClipRegion.w);
		}
	}	
	
	void OnRedeemClick() {
		if(currentItem != null) {
			SceneController.RedemptionScreen.SetItem(currentItem);
			SceneController.RedemptionScreen.SetOnRedeemedScreen(SceneController.PointsScreen);
			SceneController.ShowScreen(SceneController.RedemptionScreen);
		}
	}
	
	public void  OnShareClick() {
		SceneController.PhotoScreen.SetItem(currentItem);
		SceneController.ShowScreen(SceneController.PhotoScreen);
	}
	
	private void OnNextClick() {
		SceneController.ShowScreen(SceneController.GameScreen);
	}
	
	//-----------------------------------------------//
	//-----------------------------------------------//
	//---------------- SHARING ----------------------//
	//-----------------------------------------------//
	//-----------------------------------------------//
	
	public override void OnSharePopupButtonClick(ShareButton button) {
		Debug.Log("Share with " + button);
		AppController.ShareItem (currentItem, button, "I left it better than I found it!");
	
	}
	
}
