/*
 * Shows the points won for one item and routes the user onward. SetItem must run before either
 * button is used, because both handlers read the stored item. FunFact items lead to the game
 * screen and other items to the redeemed list. Sharing posts one of two messages, then returns to
 * the main screen.
 */
using UnityEngine;

public class PointsScreenController : STL250ScreenController
{
	// UI
	public UILabel itemTextLabel;
	public UILabel itemPointsLabel;
	public UISprite itemIcon;
	public UIWidget pointsWidget;
	public UILabel nextButtonLabel;

	public GameObject fireworksObj;

	private STL250Item currentItem;
		
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	private void AdjustUI ()
	{
		// Example: a circle 100 wide gives a right offset of -20 and a left offset of -120, so the
		// widget spans the circle's width and ends a fifth of it left of the anchor.
		pointsWidget.rightAnchor.absolute = -(int)(AppProperties.POINTS_CIRCLE_SIZE.x * .2f);
		pointsWidget.leftAnchor.absolute = -(int)(AppProperties.POINTS_CIRCLE_SIZE.x * 1.2f);
	}
	
	public void SetItem (STL250Entity entity, int points = 5)
	{
		// The entity must be an STL250Item; otherwise the cast yields null and the next line
		// throws.
		STL250Item item = entity as STL250Item;
		
		// Set submitted text
		itemTextLabel.text = item.Text;
		itemIcon.spriteName = item.IsVendorItem ? "3d-trash-bottle" : "3d-trash-bottle";
		itemPointsLabel.text = points.ToString();
		nextButtonLabel.text = item.OfferType == ItemOfferType.FunFact ? "Play" : "Next";
		
		currentItem = item;
	}
	
	public void OnNextButtonClick ()
	{
		if (currentItem.OfferType == ItemOfferType.FunFact) {
			SceneController.ShowScreen (SceneController.GameScreen);
		} else {
			SceneController.ShowScreen (SceneController.RedeemedScreen);	
		}
	}
	
	public void OnShareButtonClick ()
	{
		SceneController.ShowPopup (true);
	}
	
	public override void OnSharePopupButtonClick (ShareButton button)
	{
		AppController.ShareItem (currentItem, 
			button, 
			currentItem.OfferType == ItemOfferType.FunFact ? 
				"I left it better than I found it!" :
				"I received a reward for leaving it better and helping stop the wrath!");
		
		SceneController.ShowScreen (SceneController.MainScreen, Transition.FromRight);
	}
	
	void OnEnable ()
	{
		fireworksObj.SetActive (true);
	}
	
	void OnDisable ()
	{
		fireworksObj.SetActive (false);
	}
}
