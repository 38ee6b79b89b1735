/*
 * Lets the player submit a nickname or skip, then goes on to nextScreen, which callers set before
 * showing this screen. Create sends a non-empty name through RequestHelper.RequestAddName. On
 * success the name is stored under "ProvidedName" and the screen becomes a confirmation, with the
 * skip button relabelled Next. Both paths end in GoToNextScreen.
 */
using UnityEngine;

public class NicknameScreenController : STL250ScreenController {

    public UILabel  descriptionLabel;
    public UILabel  blurbLabel;
    public UILabel  inputLabel;
    public UIWidget createButton;
    public UIWidget skipButton;
    public STL250ScreenController nextScreen;

    void Start () 
    {
        inputLabel.GetComponent<UIInput>().isSelected = false;
    }
	
    void Update () 
    {
	}

    private void OnCreateNicknameButtonClick()
    {
        // The check is against the label text only, so a name made of spaces is still sent.
        if (inputLabel.text != string.Empty)
        {
            CommitNickname();
        }
    }

    private void OnSkipButtonClick()
    {
        GoToNextScreen();
    }

    private void CommitNickname()
    {
        RequestHelper.RequestAddName(OnCommitedNickname, inputLabel.text);

    }

    private void OnCommitedNickname(string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            // The name is stored only after the request reports no error; the leaderboard route
            // checks this key.
            PlayerPrefs.SetString("ProvidedName", inputLabel.text);
            ShowNicknameConfirmation();
        }
        else
        {
            descriptionLabel.text = error;
        }
    }

    private void ShowNicknameConfirmation()
    {
        descriptionLabel.text = "Thank you!";
        skipButton.transform.FindChild("Label").GetComponent<UILabel>().text = "Next";
        skipButton.transform.FindChild("Bg").gameObject.SetActive(true);

        createButton.gameObject.SetActive(false);

        // The disabled input takes the hidden create button's place.
        inputLabel.transform.localPosition = createButton.transform.localPosition;
        inputLabel.GetComponent<UIInput>().isSelected = false;
        inputLabel.GetComponent<UIInput>().enabled = false;
    }

    private void GoToNextScreen()
    {
        // Marks the first launch as done whenever the player leaves, whether by skipping or after
        // confirming.
        PlayerPrefs.SetInt("FirstLaunch", 1);

        SceneController.ShowScreen(nextScreen);
    }

}
