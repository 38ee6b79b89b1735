/*
 * Shows the leaderboard as a table. OnShow puts the stored nickname in place and requests the list
 * from Vault. The callback fills the rows and shows the player's score from Vault.myRank. Rows and
 * the grid are as wide as the screen minus SCREEN_BORDER on both sides, with a fixed row height.
 */
using UnityEngine;

public class LeaderboardScreenController : TableViewController
{
	public UILabel myNameLabel;
	public UILabel myPointsLabel;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnChangeNicknameButtonClick()
	{
		SceneController.ShowScreen(SceneController.ChangeNicknameScreen, Transition.FromRight);
	}

	protected override void SetupItemCell(GameObject itemCellObj, STL250Entity entity)
	{
		// The as cast gives null for an entity that is not a STL250User.
		STL250User user = entity as STL250User;
		
		UIWidget widgetCell = itemCellObj.GetComponent<UIWidget>();
		
		widgetCell.width = Screen.width - AppProperties.SCREEN_BORDER * 2;
		widgetCell.height = AppProperties.LEADERBOARD_ITEM_HEIGHT;
		
		TableItemController item = itemCellObj.GetComponent<TableItemController>();
		item.textLabel.text = user.Name;
		item.pointsLabel.text = user.Points.ToString();
				
		// Cell events are routed back to this screen's GameObject.
		item.eventReceiver = this.gameObject;
	}

	protected override void SetupGrid()
	{
		grid.cellWidth = Screen.width - AppProperties.SCREEN_BORDER * 2;
		grid.cellHeight = AppProperties.LEADERBOARD_ITEM_HEIGHT;
		
		grid.Reposition();
	}

	public override void OnShow()
	{
		myNameLabel.text = PlayerPrefs.GetString("ProvidedName", string.Empty);
		Vault.LoadLeaderboard(OnLeaderboardLoaded, false);
	}

	void OnLeaderboardLoaded(string error)
	{
		if (error == null)
		{
            // Vault.leaderboard is converted to the base entity type that SetItems expects.
            SetItems(Vault.leaderboard.ConvertAll<STL250Entity>(i => i));

            int myScore = Vault.myRank["score"];
            string name = PlayerPrefs.GetString("ProvidedName", string.Empty);

			myPointsLabel.text = string.Empty + myScore;
			// The label is overwritten only when a nickname is stored.
			if (!string.IsNullOrEmpty(name))
			{
				myNameLabel.text = name;
			}
            Debug.Log("my rank: "+Vault.myRank["rank"] + "\nscore: "+Vault.myRank["score"]);
		}
		else
		{
			Debug.Log(error);
		}
	}
}
