/*
 * Builds and animates a bottom tab bar with one equal-width button per TabBarItem given to
 * SetItems, and turns button clicks into the OnTabBarItemClick event. Each button is cloned from
 * the prefab last chosen by Show, SetUnifiedColor or SetSplitColor, so that choice must come
 * before SetItems to take effect. ButtonForItem names each clone after its item and
 * OnButtonItemClick parses that name back, so the two must stay in step. Show slides the bar
 * between visibleY and a point below hiddenY with the object's TweenPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabBarController : MonoBehaviour
{

    public delegate void TabBarItemClickHandler(TabBarItem item);
    public event TabBarItemClickHandler OnTabBarItemClick; 
	
	public GameObject splitButtonPrefab;
	public GameObject unifiedButtonPrefab;
	public UISprite bgLeft;
	public UISprite bgRight;
	
	public Color unifiedBgColor;
	public Color leftBgColor;
	public Color rightBgColor;
	
	private GameObject tabBarButtonPrefab;
	
	static string kTitle = "title";
	static string kIconName = "icon_name";
	
    /// <summary>
    /// Gives each item its title text and sprite name. An item missing here makes ButtonForItem's
    /// lookup throw KeyNotFoundException. STLPage has an empty title and shows a logo sprite
    /// instead.
    /// </summary>
    private static Dictionary<TabBarItem, Dictionary<string, string>> itemTitles = new Dictionary<TabBarItem, Dictionary<string, string>>
    {
        {TabBarItem.About, new Dictionary<string, string>{
		   	{kTitle, "About"},
			{kIconName, "Tabbar-icon-About@2x"}
		}}
        , {TabBarItem.Support, new Dictionary<string, string>{
			{kTitle, "Support"},
			{kIconName, "Tabbar-icon-Support@2x"}
		}} 
        , {TabBarItem.STLPage, new Dictionary<string, string>{
			{kTitle, string.Empty},
			{kIconName, "Tabbar-Logo@2x"}
		}} 
        , {TabBarItem.HowToPlay, new Dictionary<string, string>{
			{kTitle, "How To Play"},
			{kIconName, "Tabbar-icon-HowToPlay@2x"}
		}}
        , {TabBarItem.Play, new Dictionary<string, string>{
			{kTitle, "Play"},
			{kIconName, "Tabbar-icon-Play@2x"}
		}}
        , {TabBarItem.Vault, new Dictionary<string, string>{
			{kTitle, "Vault"},
			{kIconName, "Tabbar-icon-Vault@2x"}
		}}
        , {TabBarItem.Missing, new Dictionary<string, string>{
			{kTitle, "Missing"},
			{kIconName, "Tabbar-icon-Missing@2x"}
		}}
        , {TabBarItem.Redeemed, new Dictionary<string, string>{
			{kTitle, "Redeemed"},
			{kIconName, "Tabbar-icon-Redeemed@2x"}
		}}
        , {TabBarItem.Leaderboard, new Dictionary<string, string>{
			{kTitle, "Leaderboard"},
			{kIconName, "Tabbar-icon-Leaderboard@2x"}
		}} 
        , {TabBarItem.Visit, new Dictionary<string, string>{
			{kTitle, "Website"},
			{kIconName, "Tabbar-icon-VisitSite@2x"}
		}} 
        , {TabBarItem.Map, new Dictionary<string, string>{
			{kTitle, "View Map"},
			{kIconName, "Tabbar-icon-ViewMap@2x"}
		}}
    };
    private List<GameObject> itemButtons = new List<GameObject>();
    private float visibleY = -Screen.height / 2 + AppProperties.TABBAR_HEIGHT / 2;
    private float hiddenY = -Screen.height / 2 - AppProperties.TABBAR_HEIGHT / 1.5f;

    void Start()
    {
		// With Screen.height 960 and a bar height of 100, visibleY = -480 + 50 = -430 and hiddenY
		// = -480 - 50 - 30 = -560. Screen.height / 2 is integer division.
		visibleY = -Screen.height / 2 + AppProperties.TABBAR_HEIGHT / 2;
        hiddenY = -Screen.height / 2 - AppProperties.TABBAR_HEIGHT / 2 - 30;
        Show(false, false);
    }

    void Update()
    {
    }
	
	private void AdjustUI() {
		AppController.AdjustLabelFonts(tabBarButtonPrefab);
		UIWidget widget = GetComponent<UIWidget>();
		widget.height = AppProperties.TABBAR_HEIGHT;
		visibleY = - Screen.height / 2 + AppProperties.TABBAR_HEIGHT / 2;
        hiddenY = - Screen.height / 2 - AppProperties.TABBAR_HEIGHT / 1.5f;
	}

    /// <summary>
    /// The tween always starts from the bar's current position, so a call made mid-animation
    /// continues from there. Resetting the prefab means a later SetItems uses the unified button
    /// unless SetSplitColor is called after Show.
    /// </summary>
    public void Show(bool show = true, bool animated = true)
    {
		tabBarButtonPrefab = unifiedButtonPrefab;
		

        TweenPosition tween = GetComponent<TweenPosition>();
        tween.from = transform.localPosition;
        // Hiding aims a further 200 units below hiddenY, which gives -760 in the example above. A
        // duration of 0 makes the tween jump straight to its end.
        tween.to = transform.localPosition.SetY(show ? visibleY : hiddenY - 200);
        tween.duration = animated ? AppProperties.SHORT_ANIMATION_DURATION : 0;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary>
    /// Destroys every existing button, then builds one per entry. A null list leaves the bar empty.
    /// </summary>
    public void SetItems(List<TabBarItem> items)
    {
        //Clean items
        foreach (GameObject obj in itemButtons)
        {
            Destroy(obj);
        }
        itemButtons.Clear();

        if (items != null)
        {
            foreach (TabBarItem item in items)
            {
                // IndexOf returns the first match, so a repeated item gets the same slot as its
                // first occurrence.
                GameObject itemButton = ButtonForItem(item, items.IndexOf(item), items.Count);
                itemButtons.Add(itemButton);
            }
        }
    }

    private GameObject ButtonForItem(TabBarItem item, int number, int count)
    {
        GameObject button = Instantiate(tabBarButtonPrefab) as GameObject;
        button.name = item.ToString();
        button.transform.parent = transform;
        button.transform.localScale = Vector3.one;
		
		UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
		label.text = itemTitles[item][kTitle];  
        label.fontSize = AppProperties.FONT_SIZE_LARGE;
		
        // UIButtonMessage routes clicks to OnButtonItemClick on this object.
        button.GetComponent<UIButtonMessage>().target = gameObject;
        button.GetComponent<UIButtonMessage>().functionName = "OnButtonItemClick";

        UISprite background = button.transform.FindChild("Bg").GetComponent<UISprite>();
        UISprite icon = button.transform.FindChild("Icon").GetComponent<UISprite>();
		UISprite labelIcon = button.transform.FindChild ("Bg").FindChild("imgLabel").GetComponent<UISprite>();

        icon.spriteName = itemTitles[item][kIconName];

		// The STLPage logo is anchored to the bar's bottom plus 5 and rises to
		// TABBAR_STL_BUTTON_HEIGHT + 5. Its press tint goes to the icon rather than the whole
		// button.
		if (item == TabBarItem.STLPage)
		{
			icon.bottomAnchor.target = transform;
			icon.bottomAnchor.absolute = 5;
			icon.bottomAnchor.relative = 0f;
			icon.topAnchor.absolute = AppProperties.TABBAR_STL_BUTTON_HEIGHT + 5;
			icon.topAnchor.relative = 0f;
			
			UIButton buttonScript = button.GetComponent<UIButton>();
			buttonScript.tweenTarget = icon.gameObject;
			buttonScript.defaultColor = Color.white;
			buttonScript.hover = Color.white;
			buttonScript.pressed = Color.gray;
		}
		else if (item == TabBarItem.Map)
		{
			// Map keeps its bottom anchor but gets the same raised top, an orange background and a
			// white title.
			icon.topAnchor.absolute = AppProperties.TABBAR_STL_BUTTON_HEIGHT + 5;
			icon.topAnchor.relative = 0f;
			background.color = AppProperties.ORANGE_COLOR;
			label.color = Color.white;
		}
		else if(item == TabBarItem.Missing) {
			background.color = Color.white;
		}
		// HowToPlay and STLPage have no case below, so they keep the prefab's label sprite.
		if (item == TabBarItem.Map) {
			labelIcon.spriteName = "viewmap-label";
			labelIcon.color = Color.white;
		}
		if (item == TabBarItem.Play) {
			labelIcon.spriteName = "play-label";
			labelIcon.color = AppProperties.LIGHT_BLUE_COLOR;
		}
		if (item == TabBarItem.Visit) {
			labelIcon.spriteName = "website-label";
			labelIcon.color = AppProperties.LIGHT_BLUE_COLOR;
		}
		if (item == TabBarItem.Support) {
			labelIcon.spriteName = "support-label";
			labelIcon.color = AppProperties.LIGHT_BLUE_COLOR;
		}
		if (item == TabBarItem.Missing) {
			labelIcon.spriteName = "missing-label";
			labelIcon.color = AppProperties.LIGHT_BLUE_COLOR;
		}
		if (item == TabBarItem.Vault) {
			labelIcon.spriteName = "vault-label";
			labelIcon.color = AppProperties.LIGHT_BLUE_COLOR;
		}
		if (item == TabBarItem.Leaderboard) {
			labelIcon.spriteName = "leaderboard-label";
			labelIcon.color = AppProperties.LIGHT_BLUE_COLOR;
		}
		if (item == TabBarItem.About) {
			labelIcon.spriteName = "about-label";
			labelIcon.color = AppProperties.LIGHT_BLUE_COLOR;
		}
		if (item == TabBarItem.Redeemed) {
			labelIcon.spriteName = "redeemed-label";
			labelIcon.color = AppProperties.LIGHT_BLUE_COLOR;
		}
		
        //Set size and position
        UIWidget widget = button.GetComponent<UIWidget>();
        // Screen.width / count is already integer division, so 640 wide with 3 items gives 213
        // each.
        int width = Mathf.RoundToInt(Screen.width / count);
        widget.pivot = UIWidget.Pivot.Left;
        widget.width = width;
        widget.height = AppProperties.TABBAR_HEIGHT;
        // With the left pivot, the buttons' left edges step by width from -Screen.width / 2. For
        // 640 and 3 items this gives -320, -107 and 106.
        button.transform.localPosition = new Vector2(width * number - Screen.width / 2, 0);

        return button;
    }

    /// <summary>
    /// Enum.Parse throws if the sender's name is not a TabBarItem name. The event is raised only
    /// when it has subscribers.
    /// </summary>
    public void OnButtonItemClick(GameObject sender)
    {
        TabBarItem item = (TabBarItem)System.Enum.Parse(typeof(TabBarItem), sender.name);
        if (OnTabBarItemClick != null) OnTabBarItemClick(item);
    }
	
	/// <summary>
	/// Only buttons built by later SetItems calls use the new prefab. The two background sprites
	/// recolour at once.
	/// </summary>
	public void SetUnifiedColor()
	{
		tabBarButtonPrefab = unifiedButtonPrefab;
		SetColorScheme(unifiedBgColor, unifiedBgColor);
	}
	
	public void SetSplitColor()
	{
		tabBarButtonPrefab = splitButtonPrefab;
		SetColorScheme(leftBgColor, rightBgColor);
	}
	
	private void SetColorScheme(Color leftColor, Color rightColor)
	{
		bgLeft.color = leftColor;
		bgRight.color = rightColor;
	}
}
