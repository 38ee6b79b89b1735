/*
 * Lets the user choose a nickname, sends it to the server and, on success, stores it locally and
 * switches the screen to a confirmation state. The skip or next button leaves for nextScreen and
 * sets FirstLaunch, so AppController.Play shows this screen only before the first game. Leaving
 * also restores the editing state for the next visit.
 */
using UnityEngine;

public class ChangeNicknameScreenController : STL250ScreenController {
	
	public UILabel descriptionLabel, blurbLabel, inputLabel;
	public UIWidget createButton, skipButton;
	public STL250ScreenController nextScreen;
    private Vector3 lblPosit;

	// Use this for initialization
	void Start () {
		
        inputLabel.GetComponent<UIInput>().isSelected = false;
        // Saved so GoToNextScreen can put the input back after the confirmation state moved it to
        // the create button's position.
        lblPosit = inputLabel.transform.localPosition;

	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnChangeNicknameButtonClick() {
		// An empty input sends nothing.
		if(inputLabel.text == string.Empty) return;
		CommitNickname();
	}
	
	private void OnSkipButtonClick() {
		GoToNextScreen();
	}
	
	private void CommitNickname() {

		RequestHelper.RequestAddName(OnCommitedNickname, inputLabel.text);        

	}

	private void OnCommitedNickname(string error) {
		if( string.IsNullOrEmpty(error) ) {
			// The name is stored only after the server accepts it. An error text replaces the
			// description instead.
			PlayerPrefs.SetString("ProvidedName", inputLabel.text);
			ShowNicknameConfirmation();
		} else {
			descriptionLabel.text = error;
		}
	}
	
	private void ShowNicknameConfirmation() {
		descriptionLabel.text = "Your Nickname was changed!";
		skipButton.transform.FindChild("Label").GetComponent<UILabel>().text = "Next";
		skipButton.transform.FindChild("Bg").gameObject.SetActive(true);
		createButton.gameObject.SetActive(false);
        inputLabel.transform.localPosition = createButton.transform.localPosition;
        inputLabel.GetComponent<UIInput>().isSelected = false;        
        inputLabel.GetComponent<UIInput>().enabled = false;
	}
	
	private void GoToNextScreen() {
		PlayerPrefs.SetInt("FirstLaunch", 1);
		SceneController.ShowScreen(nextScreen);
		descriptionLabel.text = "Change your nickname if you are not happy with the one you have right now";
		skipButton.transform.FindChild("Label").GetComponent<UILabel>().text = "Cancel";
		skipButton.transform.FindChild("Bg").gameObject.SetActive(true);
		createButton.gameObject.SetActive(true);
        inputLabel.transform.localPosition = lblPosit;
        inputLabel.GetComponent<UIInput>().isSelected = false;
        inputLabel.GetComponent<UIInput>().enabled = true;
	}
}
