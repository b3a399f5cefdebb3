/*
 * Wraps the Prime31 Etcetera Android plugin for native alerts, the support email composer and
 * rate-the-app prompts. OnEnable loads the rated flag and rate time from PlayerPrefs and hooks the
 * plugin's alert and market events, and OnDisable unhooks them. Each alert click restores the time
 * scale and is re-raised as AlertButtonClickedEvent. AskForReviewNow listens to that event once to
 * store the player's answer. AskForReview prompts only after enough qualifying calls with a high
 * enough best score.
 */
using UnityEngine;
using System;
using Prime31;

public class CEtcetera : CInteractionBase 
{
    #region Editor properties

    public TextAsset _ShareImageIOS;
    public string _IOSStoreID;
    public int _RemindLaterHours;

    #endregion Editor properties

    #region Public types

    public enum EmailType
    {
        Support,
        Suggest,
        Share
    }

    #endregion Public types

    #region Public events 

    public event Action<string> AlertButtonClickedEvent;
    public event Action<string> ImagePickerChoseImageEvent;

    public event Action RatedApp;

    #endregion Public events

	#region Unity lifecycle

    void OnEnable()
    {
        // Any stored value above 0 counts as rated.
        _Rated = PlayerPrefs.GetInt("EtceteraRated", 0) > 0;
        // A missing or unparsable rate time is reset to now and saved, so later reads find a valid
        // value.
        if (!PlayerPrefs.HasKey("EtceteraRateTime") ||
            !DateTime.TryParse(PlayerPrefs.GetString("EtceteraRateTime", DateTime.UtcNow.ToString()), out _RateTime))
        {
            _RateTime = DateTime.UtcNow;
            PlayerPrefs.SetString("EtceteraRateTime", _RateTime.ToString());
        }

        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;
        EtceteraAndroidManager.askForReviewWillOpenMarketEvent += openingMarket;
    }

    void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;
        EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= openingMarket;
    }

    #endregion Unity lifecycle

    #region Implement CInteractionBase.cs

    public void OpenSupportEmailComposer()
    {
        EtceteraAndroid.showEmailComposer("support@gamestudio.example", "Help me with Mr. Muscle", string.Empty, true);
    }

    #endregion Implement CInteractionBase.cs

    #region AskForReview

    bool _Rated;
    DateTime _RateTime;

    // Store # of played games
    int _AskForReviewCounter;


    public void AskForReview()
    {
        if ( IsTimeForReview() )
        {
            // Shown only when IsTimeForReview agrees; the remind-later delay comes from
            // _RemindLaterHours.
            EtceteraAndroid.askForReview(1, 0, _RemindLaterHours, "Rate Mr. Muscle", "Thanks for playing our game. If you're having fun, please rate Mr. Muscle in the Google Play Store and earn 40 coins in return. Your folks at Bluepeak.", false);
        }
    }

    public void AskForReviewNow()
    {
        EtceteraAndroid.resetAskForReview();
        // The handler is subscribed before the alert opens so the answer is caught, and it removes
        // itself on the first click of any button.
        AlertButtonClickedEvent += ReviewNowAlertButtonClickedEvent;
        EtceteraAndroid.askForReviewNow("Rate Mr. Muscle", "Thanks for playing our game. If you're having fun, please rate Mr. Muscle in the Google Play Store. Your folks at Bluepeak.", false);
    }    

    void ReviewNowAlertButtonClickedEvent(string answer)
    {
        AlertButtonClickedEvent -= ReviewNowAlertButtonClickedEvent;

        // Answers are matched by exact button text, so these strings must equal the dialog's
        // labels; any other text leaves the rated state unchanged.
        if ( answer == "Yes, rate it!" )
        {
            _Rated = true;
            PlayerPrefs.SetInt("EtceteraRated", 1);

            Application.OpenURL(string.Format("http://itunes.apple.com/app/id{0}", _IOSStoreID));
        }
        else if ( answer == "Remind me later" )
        {
            _Rated = false;
            PlayerPrefs.SetInt("EtceteraRated", 0);

            // E.g. with _RemindLaterHours set to 24, the saved rate time is one day from now.
            _RateTime = DateTime.UtcNow + TimeSpan.FromHours(_RemindLaterHours);
            PlayerPrefs.SetString("EtceteraRateTime", _RateTime.ToString());
        }
        else if ( answer == "Don't ask again" )
        {
            _Rated = true;
            PlayerPrefs.SetInt("EtceteraRated", 1);
        }
    }

    #endregion AskForReview

    #region Dialogs

    // Reset Progress

    public void AskForProgressReset()
    {
        EtceteraAndroid.showAlert("Reset Progress", "Do you really want to reset your game progress? This action cannot be undone!", "Reset now!", "Cancel");
    }

    // 1 Button Dialog

    public void ShowPopUp ( string title, string message, string okButton, bool pause = false )
    {
        // The game stays at time scale 0 until alertButtonClicked sets it back to 1 on any button
        // click.
        if ( pause )
            Time.timeScale = 0f;

        EtceteraAndroid.showAlert(title, message, okButton);
    }

    // 2 Buttons Dialog

    public void ShowDialog ( string title, string message, string okButton, string cancelButton )
    {
        EtceteraAndroid.showAlert(title, message, okButton, cancelButton);
	}

    // Multi Button Dialog

    public void ShowDialog( string title, string message, string[] buttons )
    {
        // A single button falls back to the one-button pop-up. With two or more, the first two are
        // used and the rest are dropped with a warning. An empty array fails on the first index.
        if ( buttons.Length == 1 )
        {
            ShowPopUp(title, message, buttons[0]);
        }
        else
        {
            EtceteraAndroid.showAlert(title, message, buttons[0], buttons[1]);

            if ( buttons.Length > 2 )
                Debug.LogWarning("Dialog with 3 buttons not supported!");
        }
    }

    #endregion Dialogs

    #region Private functions

    void alertButtonClicked(string text)
    {
        // Resumes time on every alert click, which undoes a pause that ShowPopUp may have set.
        Time.timeScale = 1f;
        Debug.Log("Etcetera: Alert button clicked: " + text);

        if ( AlertButtonClickedEvent != null )
            AlertButtonClickedEvent(text);
    }

	void openingMarket()
	{
		if ( RatedApp != null )
			RatedApp();
	}   

    bool IsTimeForReview()
    {
        // A best score of 30 or more is needed. The counter grows only on calls that pass that
        // check, so the third such call returns true, and so does every later one until the
        // counter resets.
        if ( _GameLogic._PersistentData._BestScore >= 30 )
            if ( ++_AskForReviewCounter >= 3 )
                return true;

        return false;
    }

    void OnApplicationPause( bool paused )
    {
        // Returning from the background restarts the count, so three more qualifying calls are
        // needed before the next prompt.
        if ( paused == false )
            _AskForReviewCounter = 0;
    }
    
#endregion Private functions
}
