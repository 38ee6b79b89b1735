/*
 * Drives one table cell. It holds the labels, icon and buttons a table screen fills in, and
 * forwards clicks to eventReceiver with sourceItem by SendMessage. It also switches the cell
 * between a compact layout and an expanded one. Expand(true) first calls SetupAnchors, which
 * records the present anchors as the default layout and builds the expanded ones. Expand(false)
 * puts the saved anchors back. Expanding grows the cell's height, but collapsing leaves the height
 * for the caller to restore.
 */
using UnityEngine;

public class TableItemController : MonoBehaviour
{
    public UILabel textLabel;
    public UILabel numberLabel;
    public UILabel pointsLabel;
    public UILabel titleLabel;
    public UILabel dateLabel;
    public UISprite icon;
    public UITexture texture;
    public UIWidget redeemButton;
	public UIWidget shareButton;
	public UIWidget headerBox;
	
	
    public STL250Entity sourceItem;
    public GameObject eventReceiver { get; set; }


    private bool _isExpanded;
    public bool isExpanded { get { return _isExpanded; } internal set { _isExpanded = value; } }

    /// <summary>
    /// Line limits captured by SetupAnchors and put back on collapse.
    /// </summary>
    int textLinesNumber;
    int titleLinesNumber;

    UIRect.AnchorPoint iconTopExpanded = new UIRect.AnchorPoint();
    UIRect.AnchorPoint iconRightExpanded = new UIRect.AnchorPoint();
    UIRect.AnchorPoint iconBottomExpanded = new UIRect.AnchorPoint();

    UIRect.AnchorPoint titleTopExpanded = new UIRect.AnchorPoint();
    UIRect.AnchorPoint titleLeftExpanded = new UIRect.AnchorPoint();
    UIRect.AnchorPoint titleBottomExpanded = new UIRect.AnchorPoint();

    UIRect.AnchorPoint textTopExpanded = new UIRect.AnchorPoint();
    UIRect.AnchorPoint textLeftExpanded = new UIRect.AnchorPoint();
    UIRect.AnchorPoint textBottomExpanded = new UIRect.AnchorPoint();


    UIRect.AnchorPoint iconTopAnchor = new UIRect.AnchorPoint();
    UIRect.AnchorPoint iconRightAnchor = new UIRect.AnchorPoint();
    UIRect.AnchorPoint iconBottomAnchor = new UIRect.AnchorPoint();

    UIRect.AnchorPoint titleTopAnchor = new UIRect.AnchorPoint();
    UIRect.AnchorPoint titleLeftAnchor = new UIRect.AnchorPoint();
    UIRect.AnchorPoint titleBottomAnchor = new UIRect.AnchorPoint();

    UIRect.AnchorPoint textTopAnchor = new UIRect.AnchorPoint();
    UIRect.AnchorPoint textLeftAnchor = new UIRect.AnchorPoint();
    UIRect.AnchorPoint textBottomAnchor = new UIRect.AnchorPoint();

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Must run while the cell is still compact, because it saves the present anchors as the ones
    /// to restore. The icon widget is the sprite when its object is active, otherwise the texture.
    /// </summary>
    void SetupAnchors()
    {
        UIWidget iconWidget = icon.gameObject.activeSelf ? icon : (UIWidget)texture;
        int iconHeight = iconWidget.height;
        int cellHeight = GetComponent<UIWidget>().height;
        int border = 10;

        iconTopAnchor = iconWidget.topAnchor;
        iconRightAnchor = iconWidget.rightAnchor;
        iconBottomAnchor = iconWidget.bottomAnchor;

        titleTopAnchor = titleLabel.topAnchor;
        titleLeftAnchor = titleLabel.leftAnchor;
        titleBottomAnchor = titleLabel.bottomAnchor;

        textTopAnchor = textLabel.topAnchor;
        textLeftAnchor = textLabel.leftAnchor;
        textBottomAnchor = textLabel.bottomAnchor;

        //ICON
        iconRightExpanded = iconWidget.rightAnchor;
		
		// Without a header, the icon is centred on the current cell height, measured down from the
		// cell's top. For example, a cell of 200 and an icon of 100 give top -50 and bottom -150.
		// With a header, these two anchors keep what they already held.
		if (headerBox == null) 
		{
			iconBottomExpanded.target = transform;
			iconBottomExpanded.absolute = -iconHeight - (cellHeight - iconHeight) / 2;
			iconBottomExpanded.relative = 1f;
			
			iconTopExpanded.target = iconWidget.topAnchor.target;
			iconTopExpanded.absolute = -(cellHeight - iconHeight) / 2;
			iconTopExpanded.relative = 1f;
		}


        //TITLE
        titleLeftExpanded.target = iconWidget.transform;
        // The title sits border units right of the icon and spans the icon's height.
        titleLeftExpanded.absolute = border;
        titleLeftExpanded.relative = 1;

        titleBottomExpanded.target = iconWidget.transform;
        titleBottomExpanded.relative = 0;

        titleTopExpanded.target = iconWidget.transform;
        titleTopExpanded.relative = 1;

        //TEXT
        textTopExpanded.target = headerBox != null ? headerBox.transform : iconWidget.transform; 
        textTopExpanded.relative = 0;
        textTopExpanded.absolute = -border * 2;

        textLeftExpanded.target = transform;
        textLeftExpanded.absolute = border;

        textLinesNumber = textLabel.maxLineCount;
        titleLinesNumber = titleLabel.maxLineCount;

        if (headerBox != null) 
		{
			headerBox.bottomAnchor.target = null;
		}
    }

    /// <summary>
    /// Calling Expand(true) on an expanded cell would save the expanded anchors as defaults, so
    /// callers toggle using isExpanded.
    /// </summary>
    public void Expand(bool expand = true)
    {
        if (expand)
        {
            //Save default layout
            SetupAnchors();

            UIWidget iconWidget = icon.gameObject.activeSelf ? icon : (UIWidget)texture;
            int iconHeight = iconWidget.height;

            //Expand icon
            if (texture != null)
            {
                // Both the texture and the sprite receive the expanded anchors, whichever is
                // showing.
                texture.bottomAnchor = iconBottomExpanded;
                texture.rightAnchor = iconRightExpanded;
                texture.topAnchor = iconTopExpanded;
            }
            icon.bottomAnchor = iconBottomExpanded;
            icon.rightAnchor = iconRightExpanded;
            icon.topAnchor = iconTopExpanded;
            // Switching the widget off and on makes it apply the replaced anchors.
            iconWidget.enabled = false;
            iconWidget.enabled = true;

            //Title
            titleLabel.leftAnchor = titleLeftExpanded;
			titleLabel.bottomAnchor = titleBottomExpanded;
			titleLabel.topAnchor = titleTopExpanded;
			
			//Text
            textLabel.topAnchor = textTopExpanded;
            textLabel.leftAnchor = textLeftExpanded;
            textLabel.bottomAnchor = textBottomExpanded;


            titleLabel.maxLineCount = 3;
            titleLabel.enabled = false;
            titleLabel.enabled = true;


            // A limit of zero lines with ResizeHeight lets the text grow to full length, so
            // printedSize reports the whole text height.
            textLabel.maxLineCount = 0;
            textLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            textLabel.enabled = false;
            textLabel.enabled = true;

            int textHeight = (int)textLabel.printedSize.y;
            // For example, text 120 high and an icon bottom anchor of -150 with no header give 120
            // + 150 + 50 = 320.
            GetComponent<UIWidget>().height = textHeight + Mathf.Abs(iconWidget.bottomAnchor.absolute) + 50 + (headerBox != null ? headerBox.height : 0);
        }
        else
        {
            //Restore default layout
            if (texture != null)
            {
                texture.bottomAnchor = iconBottomAnchor;
                texture.rightAnchor = iconRightAnchor;
                texture.topAnchor = iconTopAnchor;
            }
            icon.bottomAnchor = iconBottomAnchor;
            icon.rightAnchor = iconRightAnchor;
            icon.topAnchor = iconTopAnchor;

            titleLabel.leftAnchor = titleLeftAnchor;
            titleLabel.bottomAnchor = titleBottomAnchor;
            titleLabel.topAnchor = titleTopAnchor;

            textLabel.topAnchor = textTopAnchor;
            textLabel.leftAnchor = textLeftAnchor;
            textLabel.bottomAnchor = textBottomAnchor;
            textLabel.maxLineCount = textLinesNumber;
            titleLabel.maxLineCount = titleLinesNumber;
            // ClampContent with the saved line limit cuts the text back to its compact size.
            textLabel.overflowMethod = UILabel.Overflow.ClampContent;
            textLabel.enabled = false;
            textLabel.enabled = true;
        }
        isExpanded = expand;
    }

    //ON PRESS
    public void OnItemClick()
    {
        // A destroyed or unset receiver skips the message. DontRequireReceiver avoids an error
        // when the receiver lacks the handler.
        if (eventReceiver)
        {
            eventReceiver.SendMessage("OnItemClick", sourceItem, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnRedeemButtonClick()
    {
        if (eventReceiver)
        {
            eventReceiver.SendMessage("OnItemRedeemClick", sourceItem, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnShareButtonClick()
    {
        if (eventReceiver)
        {
            eventReceiver.SendMessage("OnItemShareClick", sourceItem, SendMessageOptions.DontRequireReceiver);
        }
    }
}
