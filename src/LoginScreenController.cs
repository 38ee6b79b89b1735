/*
 * Drives the login screen as a small state machine: SetMode switches which of three UI panels is
 * active, rewrites the shared labels for the chosen ScreenMode and records that mode in
 * currentMode. The button handlers move between modes. OnSignInButtonClick reads currentMode to
 * choose between validating and signing up through LoginController or requesting a password reset
 * through RequestHelper. The callbacks OnSignedIn and OnPasswordReset report results and show a
 * confirmation panel. A timed Invoke then finishes the flow, either handing off to AppController
 * or returning to Login mode with the fields that ForgotPass hid restored.
 */
using System;
using UnityEngine;

public class LoginScreenController : STL250ScreenController {

    /// <summary>
    /// SignUp and ForgotPass share signupUI, and ThankYou and ResetSucceed share thanksUI; modes
    /// that share a panel differ only in label text and which fields are visible.
    /// </summary>
    private enum ScreenMode {
        Login,
        SignUp,
        ForgotPass,
        ThankYou,
        ResetSucceed
    }

    public UIWidget      loginUI;
    public UIWidget      signupUI;
    public UIWidget      thanksUI;

    public UILabel       emailField;
    public UIInput       passwordField;
    public UILabel       textLabel;
    public UILabel       thankYouLabel;
    public UILabel       signInButtonLabel;
    public UILabel       signInLabel;
    public UIWidget      forgotButton;
    public UILabel       passwordLabel;

    /// <summary>
    /// OnSignInButtonClick branches on this value, so it must stay in step with the panel SetMode
    /// last activated.
    /// </summary>
    private ScreenMode    currentMode;
    private NavBarBGColor defaultNavBarColor;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        defaultNavBarColor = bgColor;
        SetMode(ScreenMode.Login);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows one panel per mode and sets its texts; fields hidden for ForgotPass stay hidden here,
    /// and only OnPasswordResetFinish reactivates them.
    /// </summary>
    private void SetMode(ScreenMode newMode)
    {
        switch (newMode)
        {
            case ScreenMode.Login:
                loginUI.gameObject.SetActive(true);
                signupUI.gameObject.SetActive(false);
                thanksUI.gameObject.SetActive(false);
                break;
            case ScreenMode.SignUp:
                loginUI.gameObject.SetActive(false);
                signupUI.gameObject.SetActive(true);
                thanksUI.gameObject.SetActive(false);

                signInButtonLabel.text = "Sign Up";
                signInLabel.text = "Help stop the wrath of trash and leave it better than YOU found it. Collect and dispose of virtual trash to earn points and prizes.";
                break;
            case ScreenMode.ForgotPass:
                loginUI.gameObject.SetActive(false);
                signupUI.gameObject.SetActive(true);
                thanksUI.gameObject.SetActive(false);
                // ForgotPass reuses the sign-up panel, so the password field, its label and the
                // forgot button are hidden to leave only the email entry.
                passwordField.gameObject.SetActive(false);
                passwordLabel.gameObject.SetActive(false);
                forgotButton.gameObject.SetActive(false);

                signInButtonLabel.text = "Reset";
                signInLabel.text = "Enter your email address";
                break;
            case ScreenMode.ThankYou:
                signupUI.gameObject.SetActive(false);
                loginUI.gameObject.SetActive(false);
                thanksUI.gameObject.SetActive(true);
                thankYouLabel.text = "Thank you for signing up to Leave It Better Than You Found It! It's up to each of us to do our part to eradicate litter. Start collecting to earn points and prizes.";
                break;
            case ScreenMode.ResetSucceed:
                signupUI.gameObject.SetActive(false);
                loginUI.gameObject.SetActive(false);
                thanksUI.gameObject.SetActive(true);
                thankYouLabel.text = "Your request is accepted.\n\nPlease check your mailbox for further instructions";
                break;
        }
        currentMode = newMode;
    }

    // Touch handlers
    private void OnFBLoginButtonClick()
    {
        LoginController.LoginWithFB();
    }

    private void OnTwitterLoginButtonClick()
    {
        LoginController.LoginWithTwitter();
    }

    private void OnSignUpButtonClick()
    {
        SetMode(ScreenMode.SignUp);
    }

    public void OnForgotButtonClick()
    {
        SetMode(ScreenMode.ForgotPass);
    }

    private void OnSignInButtonClick()
    {
        // Only SignUp and ForgotPass have cases; a press in any other mode does nothing.
        switch (currentMode)
        {
            case ScreenMode.SignUp:
                // Sign-up needs an email accepted by IsValidEmail and a non-empty password;
                // otherwise textLabel shows the error and no request is made.
                if (IsValidEmail(emailField.text) && !String.IsNullOrEmpty(passwordField.value)) 
                {
                    LoginController.LoginWithCandy(emailField.text, passwordField.value);
                }
                else 
                {
                    textLabel.text = "Email or password format is incorrect";
                }
                break;
            case ScreenMode.ForgotPass:
                if (IsValidEmail(emailField.text))
                {
                    // OnPasswordReset is passed as the callback and receives an error string,
                    // where null or empty means success.
                    RequestHelper.RequestResetPwd(OnPasswordReset, emailField.text);
                }
                else
                {
                    textLabel.text = "Email format is incorrect";
                }
                break;
        }

    }

    private bool IsValidEmail(string email) 
    {
        const string patternStrict = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
            + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
            + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        var reStrict = new System.Text.RegularExpressions.Regex(patternStrict, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        return reStrict.IsMatch(email);
    }

    /// <summary>
    /// On success it shows ThankYou and, five seconds later, calls OnThankYouFinish by name through
    /// Invoke, so renaming that method breaks the handoff without a compile error; on failure only
    /// textLabel changes.
    /// </summary>
    public void OnSignedIn(bool success)
    {
        if (success)
        {
            SetMode(ScreenMode.ThankYou);
            Invoke("OnThankYouFinish", 5);
        }
        else
        {
            textLabel.text = "Authorization error";
        }
    }

    /// <summary>
    /// A null or empty error shows ResetSucceed for ten seconds before OnPasswordResetFinish runs;
    /// any other error text is shown unchanged in textLabel.
    /// </summary>
    public void OnPasswordReset(string error)
    {
        if (String.IsNullOrEmpty(error))
        {
            SetMode(ScreenMode.ResetSucceed);
            Invoke("OnPasswordResetFinish", 10);
        }
        else
        {
            textLabel.text = error;
        }
    }

    /// <summary>
    /// SetMode(Login) does not restore the three elements ForgotPass hid, so they are re-enabled
    /// here; without this, a later SignUp would lack the password field.
    /// </summary>
    private void OnPasswordResetFinish()
    {
        SetMode(ScreenMode.Login);
        passwordField.gameObject.SetActive(true);
        passwordLabel.gameObject.SetActive(true);
        forgotButton.gameObject.SetActive(true);
    }

    private void OnThankYouFinish() {
        // Runs when the five-second thank-you delay set in OnSignedIn ends.
        AppController.OnLoggedIn(false);
    }
}
