/*
 * Camera capture and share screen for one item. SetItem chooses the capture or share UI by whether
 * the item already has a photo path, and showing the capture UI starts AR and the camera feed. The
 * photo button hides the overlay, shows the watermark and has ScreenshotManager save a screenshot.
 * Its ScreenshotFinishedSaving event stores the path on the item and brings the UI back in share
 * mode after two seconds. Skip then leads to the points screen if shares earned points, otherwise
 * back to the game.
 */
using UnityEngine;
using System.Collections;

public class PhotoScreenController : STL250ScreenController  
{
    private bool screenshotMode;

    private WebCamTexture wct;

    public GameObject captureUI;
    public GameObject shareUI;

    public UILabel commentLabel;
    public UIInput commentInput;

    public GameObject watermark;
    public GameObject backButton;
    public GameObject photoButton;
    public GameObject topLogo;

    public UILabel skipButtonLabel;
    
    private STL250Item currentItem;

    #region Unity Monobehaviour functions

    /// <summary>
    /// The placeholder also marks an empty comment: OnInputSelected clears it, and sharing treats
    /// it as no comment.
    /// </summary>
    private static string commentPlaceholderText = "Write a Comment...";

    // Use this for initialization
    void Start()
    {
        // Both are static ScreenshotManager events, subscribed in Start and never removed by this
        // class.
        ScreenshotManager.ScreenshotFinishedSaving += ScreenshotSaved;
        ScreenshotManager.ImageFinishedSaving += ImageAssetSaved;
        captureUI.SetActive(true);
        shareUI.SetActive(false);
        commentInput.onSelected = OnInputSelected;
    }

    // Update is called once per frame
    void Update()
    {
        // Polls every frame while the share panel shows Skip; once the item is marked shared to
        // either network, the label becomes Next, and ShowShareUI sets it back to Skip.
        if (shareUI.activeSelf && skipButtonLabel.text == "Skip" && currentItem != null)
        {
            if (currentItem.CollectionSharedToTwitter || currentItem.CollectionSharedToFacebook)
            {
                skipButtonLabel.text = "Next";
            }
        }
    }

    // Show
    public override void OnShow()
    {
        // The camera preview starts only while the capture UI is active, that is, when SetItem
        // found no photo path.
        if (captureUI.activeSelf) {
            StartCoroutine(StartCameraPreview());
        }

        commentLabel.text = commentPlaceholderText;
    }

    // Hide
    public override void OnHide()
    {
        // Hiding always stops AR and re-enables the photo button that HideUI turned off.
        AR.StopAR();
        photoButton.SetActive(true);
    }

    public void OnPhotoButtonClicked()
    {
        DoScreenshot();
    }

    public void ShowShareUI(bool show)
    {
        Debug.Log("Show share UI: " + show);
        captureUI.SetActive(!show);
        shareUI.SetActive(show);
        skipButtonLabel.text = "Skip";
    }

    public void OnShareButtonClicked()
    {
        SceneController.ShowPopup(true);
    }

    public void OnSkipButtonClicked()
    {
        int totalPoints = 0;
        // Each network shared to adds Points4CollectedItemShare once, so both networks give double
        // that value, and none gives 0 and leads straight back to the game screen.
        if (currentItem.CollectionSharedToTwitter) {
            totalPoints += AppProperties.Points4CollectedItemShare;
        }
        if (currentItem.CollectionSharedToFacebook) {
            totalPoints += AppProperties.Points4CollectedItemShare;
        }
        if (totalPoints != 0) 
        {
            SceneController.PointsScreen.SetItem(currentItem, totalPoints);
            SceneController.ShowScreen(SceneController.PointsScreen);
        }
        else 
        {
            SceneController.ShowScreen(SceneController.GameScreen);
        }
    }

    public override void OnSharePopupButtonClick(ShareButton button)
    {
        // The placeholder prompt is not a comment, so nothing typed shares an empty one.
        AppController.ShareItem(currentItem, button, commentLabel.text == commentPlaceholderText ? string.Empty : commentLabel.text, false);
    }

    #endregion Unity Monobehaviour functions

    #region Event handlers

    private void OnInputSelected()
    {
        Debug.Log("InputSelected");
        if (commentLabel.text == commentPlaceholderText)
        {
            commentInput.defaultText = string.Empty;
            commentLabel.text = string.Empty;
        }
    }

    #endregion Event handlers

    #region Public methods

    public void SetItem(STL250Item item)
    {
        currentItem = item;
        ShowShareUI(!string.IsNullOrEmpty(item.CapturedPhotoPath));
    }

    #endregion

    #region Photo Capture

    IEnumerator StartCameraPreview()
    {
        captureUI.SetActive(true);
        shareUI.SetActive(false);
        AR.StartAR();
        SceneController.NavBar.SetBGColor(NavBarBGColor.Clear);
        wct = AR.arCamera.wct;
        screenshotMode = true;
        yield break;
    }

    private void OnItemCaptured()
    {

        SceneController.GameScreen.OnCaptureItemWithID(currentItem.ID);
    }

    private void DoScreenshot()
    {
        StartCoroutine(HideUI());
        // HideUI is started first and runs up to its yield at once, so the overlay is already
        // hidden and the watermark shown when Save begins.
        StartCoroutine(ScreenshotManager.Save("Screenshot", "L.I.B", true));
        Debug.Log("Saved to gallery");
        screenshotMode = false;
    }


    void ScreenshotSaved(string path)
    {
        Debug.Log("screenshot finished saving to " + path);
        // SetItem later checks this path, so opening this item again goes straight to share mode.
        currentItem.CapturedPhotoPath = path;
        StartCoroutine(ShowUI());
    }

    IEnumerator ShowUI()
    {
        // The captured view stays on screen for two seconds before the normal controls return.
        yield return new WaitForSeconds(2);

        watermark.SetActive(false);
        backButton.SetActive(true);
        topLogo.SetActive(true);

        ShowShareUI(true);
    }

    IEnumerator HideUI()
    {
        captureUI.SetActive(false);
        topLogo.SetActive(false);
        watermark.SetActive(true);
        backButton.SetActive(false);
        photoButton.SetActive(false);

        yield return new WaitForEndOfFrame();
    }

    void ImageAssetSaved(string path)
    {
        Debug.Log(" finished saving to " + path);
    }

    #endregion
}
