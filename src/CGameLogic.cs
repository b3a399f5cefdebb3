/*
 * Central singleton that starts the game's services on Awake and sends each frame's update and
 * each button press to the current state object. It also keeps the round's brick count, score,
 * difficulty and perfect-cut combo. Awake sets up the subsystems, creates the four states and
 * activates the first-start state, then holds the start back with _StartPostpone and a fade
 * overlay until game services report authentication. Score, combo and the bounce speed-up change
 * only while the gameplay state is active, and difficulty feeds _BrickPeriodCurve to set the
 * brick's period. Once an hour, Update requests the remote ad configuration and applies it.
 */
using UnityEngine;
using System.Collections;

public class CGameLogic : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. If GetInstance is called before that, it logs an error and still returns
    /// null.
    /// </summary>
    private static CGameLogic _Instance;

    /// <summary>
    /// Every brick period calculation is clamped to at least this value.
    /// </summary>
    public float _MinimalBrickPeriod = 0.1f;
    public AnimationCurve _BrickPeriodCurve;
    public Vector2 _BrickPeriodRandom;
    public float _BrickBounceSpeedUp = 0.9f;
    public float _BrickAnimationDelay = 0.2f;
    public float _StartGameDelay = 0.2f;
    public float _PerfectCutDifference;
    /// <summary>
    /// A perfect cut subtracts this from difficulty instead of adding the usual 1.
    /// </summary>
    public float _PerfectCutDifficultyReduction;

    public FUIRoot _FUIRoot;
    public CObjectPool _Pooling;
    public CInputManager _InputManager;
    public CPersistentData _PersistentData;
    public CGameServices _GameServices;
    public CEtcetera _Etcetera;
    public CScreenshot _Screenshot;
    public CAdvertising _Advertising;
    public CBackendHelper _BackendHelper;
    public CSecurityHash _SecurityHash;
    public CInApps _InApps;
    public CNotification _Notification;
    public CAdligator _Adligator;

    public CGuy _Guy;
    public CBrick _Brick;
    public CCut _Cut;
    public GameObject _LeftTarget;
    public GameObject _RightTarget;
    public GameObject _BrickPiecePrefab;
    public CLogoTextAnimation _LogoText;
    public CTapToPlayAnimation _TapToPlay;
    public CHandAnimation _Hand;
    public CGoTextAnimation _GoText;
    public CGameOverAnimation _GameOverText;
    public TextMesh _CountText;
    public GameObject _Line;
    public CTextAnimation _PerfectText;
    public CBackgroundAnimation _Background;
    public CSettingsAnimation _Settings;
    public CShopAnimation _Shop;
    public CLeaderboardsAnimation _Leaderboards;
    public CBlopAnimation _LogoBlopAnimation;
    public CBlopAnimation _SettingsBlopAnimation;
    public CBlopAnimation _LeaderboardsBlopAnimation;
    public CBlopAnimation _ShopBlopAnimation;
    public CZoomAnimation _ZoomAnimation;
    public GameObject _Fade;

    public FUIFadeableButton _SettingsButton;
    public FUIFadeableButton _LeaderboardsButton;
    public FUIFadeableButton _ShopButton;
    public FUIFadeableButton _BackButton;
    public FUICheckbox _SFXCheckBox;
    public FUICheckbox _MusicCheckBox;

    private CGameLogicState _State;
    public CFirstStartGameLogicState _FirstStartState;
    public CStartGameLogicState _StartState;
    public CGameGameLogicState _GameState;
    public CGameOverGameLogicState _GameOverState;
    private int _BrickCount;
    /// <summary>
    /// This is the x input of _BrickPeriodCurve. It returns to 0 on ResetGame.
    /// </summary>
    private float _Difficulty;
    private int _Score;
    private int _PerfectsCombo;

    /// <summary>
    /// Stays true from Awake until game services authenticate. The first-start animation waits on
    /// it, and OnMusic does not start menu music while it is set.
    /// </summary>
    [HideInInspector]
    public bool _StartPostpone;
    [HideInInspector]
    public string _UUID;

    /// <summary>
    /// Starts at MinValue, so the first Update already requests configuration; after that the
    /// deadline moves one hour ahead each time.
    /// </summary>
    private System.DateTime _TimeForConfigUpdate = System.DateTime.MinValue;

    public int countPresage;


    public static CGameLogic GetInstance()
    {
        if (_Instance == null)
        {
            Debug.LogError("CGameLogic instance is null!");
        }
        return _Instance;
    }

    private void Awake()
    {
        _Instance = this;

        _UUID = SystemInfo.deviceUniqueIdentifier;
        Debug.Log(string.Format("Root {0}", _FUIRoot != null));
        _FUIRoot.Init();
        _InputManager.Init();
        _Pooling.Init();
        _PersistentData.Init();
        _SecurityHash = new CSecurityHash();
        _InApps.Init();
        _Notification.Init();
        _Adligator.Init();
	    WPresage.Initialize();

        _StartPostpone = true;
        _Fade.SetActive(true);
        // Subscribing before Init means the handler is in place even if Init reports
        // authentication at once.
        _GameServices._OnAuthenticate += GameServicesOnAuthenticate;
        _GameServices.Init();

        // SetupAdvertising reads persisted ad settings, so it has to follow _PersistentData.Init.
        SetupAdvertising();

        _FirstStartState = new CFirstStartGameLogicState(this);
        _StartState = new CStartGameLogicState(this);
        _GameState = new CGameGameLogicState(this);
        _GameOverState = new CGameOverGameLogicState(this);
        _Guy.Init();
        _Background.Initialize();
        _Settings.Init();
        _Shop.Init();
        _Leaderboards.Init();

        // The states are created before the first activation because the first-start state uses
        // _StartState and the objects initialized above.
        _State = _FirstStartState;
        _State.Activate();

        // The checkboxes are restored while the first-start state is active, and OnSFX and OnMusic
        // play no tap in that state.
        _SFXCheckBox.SetChecked(_PersistentData._SFX);
        _MusicCheckBox.SetChecked(_PersistentData._Music);
    }

    private void OnSubmitResultCompleted(System.Collections.Hashtable ht, int status)
    {
        Debug.Log(string.Format("OnSubmitResultCompleted ({0})", status));
        if (status == 200)
        {
            
        }
    }

    private void Update()
    {
        // Input is refreshed first, so the state and the shop and leaderboard handlers all read
        // this frame's input.
        _InputManager.UpdateState();
        _State.Update();
        _Shop.HandleInput();
        _Leaderboards.HandleInput();
        
        if (System.DateTime.Now > _TimeForConfigUpdate)
        {
            // The next deadline is set before the request, so a failed response waits a full hour
            // instead of retrying every frame.
            _TimeForConfigUpdate = System.DateTime.Now + System.TimeSpan.FromMinutes(60.0);
            _BackendHelper.Configuration(_SecurityHash.GetPlatform(), OnConfigurationCompleted);
        }
    }

    public void BlockInput(bool block)
    {
        _InputManager.BlockInput(block);
    }

    public void ChangeState(CGameLogicState newState)
    {
        // The old state is deactivated before the new one activates. Passing the current state
        // runs Deactivate and then Activate on the same object.
        _State.Deactivate();
        _State = newState;
        _State.Activate();
    }

    public void ResetGame()
    {
        _BrickCount = 0;
        _Difficulty = 0.0f;
        _Score = 0;
        _PerfectsCombo = 0;
        // The brick period returns to the curve value at difficulty 0.
        _Brick._Period = _BrickPeriodCurve.Evaluate(_Difficulty);

        _CountText.text = _BrickCount.ToString();
    }

    public void AddBrick()
    {
        _BrickCount++;
        // The barbell grows with every brick, in any state.
        _Guy._Barbell.SetSize(_BrickCount);

        // AddScore runs before the period is computed, so the new period already uses the updated
        // difficulty. For example, curve value 1.2 times a random factor of 0.8 gives 0.96, which
        // is then clamped below by _MinimalBrickPeriod.
        AddScore(false);

        _Brick._Period = Mathf.Max(_BrickPeriodCurve.Evaluate(_Difficulty) * Random.Range(_BrickPeriodRandom.x, _BrickPeriodRandom.y), _MinimalBrickPeriod);
    }

    public void OnCut(bool wasPerfect)
    {
        if (_State == _GameState)
        {
            if (wasPerfect)
            {
                // The best combo is raised only in memory here; it reaches storage with the next
                // Save, such as the one at game over.
                _PerfectsCombo++;
                if (_PersistentData._BestPerfectCombo < _PerfectsCombo)
                {
                    _PersistentData._BestPerfectCombo = _PerfectsCombo;
                }
            }
            else
            {
                // Any non-perfect cut ends the combo.
                _PerfectsCombo = 0;
            }
        }
    }

    public void AddScore(bool wasPerfect)
    {
        if (_State == _GameState)
        {
            AudioController.Play("score");

            // With a reduction of 0.5, two plain scores followed by one perfect cut leave
            // difficulty at 1.5.
            _Difficulty += wasPerfect ? -_PerfectCutDifficultyReduction : 1.0f;

            _Score++;

            _CountText.text = _Score.ToString();
        }
    }

    public int GetScore()
    {
        return _Score;
    }

    public int OnGameOverUpdateBestScore(out bool isNewBestScore)
    {
        // The comparison is strict, so tying the best score does not count as a new best.
        if (_Score > _PersistentData._BestScore)
        {
            _PersistentData._BestScore = _Score;
            isNewBestScore = true;
        }
        else
        {
            isNewBestScore = false;
        }

        // Every finished round's score is added to the _Slices total. For example, score 12
        // against a best of 10 makes the best 12 and adds 12 to _Slices, then everything is saved
        // once.
        _PersistentData._Slices += _Score;
        _PersistentData.Save();

        return _PersistentData._BestScore;
    }

    public void OnBrickBounce()
    {
        if (_State == _GameState)
        {
            // Each bounce during play multiplies the period: 1.0 with 0.9 gives 0.9, then 0.81,
            // never below _MinimalBrickPeriod.
            _Brick._Period = Mathf.Max(_Brick._Period * _BrickBounceSpeedUp, _MinimalBrickPeriod);
        }

        // Outside play the bounce sound is still played, with 0.5 instead of 1.0.
        AudioController.Play("bounce", _State == _GameState ? 1.0f : 0.5f);
    }

    // Buttons

    public void OnSettings()
    {
        // Button handlers play the tap and forward the press to the current state, so each screen
        // decides what the button does.
        AudioController.Play("tap");
        _State.OnSettings();
    }

    public void OnShop()
    {
        AudioController.Play("tap");
        _State.OnShop();
    }

    public void OnLeaderboards()
    {
        AudioController.Play("tap");
        _State.OnLeaderboards();
    }

    public void OnShare()
    {
        AudioController.Play("tap");
        _State.OnShare();
    }

    public void OnRate()
    {
        AudioController.Play("tap");
        _Etcetera.AskForReviewNow();
    }

    public void OnSupport()
    {
        AudioController.Play("tap");

        _Etcetera.OpenSupportEmailComposer();
    }

    public void OnShowLeaderboard()
    {
        AudioController.Play("tap");
        _GameServices.ShowLeaderboard(_PersistentData._BestScore);
    }

    public void OnBack()
    {
        AudioController.Play("tap");
        _State.OnBack();
    }

    public void OnSFX(bool check)
    {
        // The choice is saved at once. Because the tap plays after the volume change, it is heard
        // only when effects are turned on.
        _PersistentData._SFX = check;
        _PersistentData.Save();

        AudioController.SetCategoryVolume("SFX", check ? 1.0f : 0.0f);

        if (_State != _FirstStartState)
        {
            AudioController.Play("tap");
        }
    }

    public void OnMusic(bool check)
    {
        // Play tap effect before sound state change
        if (_State != _FirstStartState)
        {
            AudioController.Play("tap");
        }

        _PersistentData._Music = check;
        _PersistentData.Save();

        AudioController.SetCategoryVolume("MUSIC", check ? 0.8f : 0.0f);

        // Menu music starts only after the start hold has lifted and when the game track is not
        // already playing; turning music off only mutes the category.
        if (!_StartPostpone && _PersistentData._Music && !AudioController.IsPlaying("music-game"))
        {
            AudioController.PlayMusic("music-menu");
        }
    }

    public void OnShopLeft()
    {
    }

    public void OnShopRight()
    {
    }

    

    private void OnFinishedPostToService(string message)
    {
        _Screenshot.DestroyTexture();
        BlockInput(false);
    }

    private void GameServicesOnAuthenticate()
    {
        // Clearing the flag lets the waiting first-start coroutine continue, and the fade overlay
        // is hidden.
        _StartPostpone = false;
        _Fade.SetActive(false);
        if (_PersistentData._Music && !AudioController.IsPlaying("music-game"))
        {
            AudioController.PlayMusic("music-menu");
        }
    }

    private void SetupAdvertising()
    {
        // The A/B group is drawn once, stored as a nullable flag and reported as an analytics
        // event; later launches reuse the stored group.
        if (_PersistentData._AB_000_Advertising == null)
        {
            // The seed comes from the clock ticks modulo int.MaxValue, and reseeding affects every
            // later UnityEngine.Random call.
            UnityEngine.Random.seed = (int)(System.DateTime.Now.Ticks % int.MaxValue);
            _PersistentData._AB_000_Advertising = UnityEngine.Random.value > 0.5f;
            GA.API.Design.NewEvent("ABTest:000_Advertising:" + (_PersistentData._AB_000_Advertising.Value ? "Interstitial" : "Video"));
        }

        // The group decides only the last Init argument: false for the group reported as Video,
        // true for Interstitial.
        if (!_PersistentData._AB_000_Advertising.Value)
        {
            _Advertising.Init(_PersistentData._ConfigFirstAd, _PersistentData._ConfigNextAd, _PersistentData._ConfigSecondsBetweenAds, false);
        }
        else
        {
            _Advertising.Init(_PersistentData._ConfigFirstAd, _PersistentData._ConfigNextAd, _PersistentData._ConfigSecondsBetweenAds, true);
        }
    }

    private void OnConfigurationCompleted(System.Collections.Hashtable ht, int status)
    {
        Debug.Log(string.Format("OnConfigurationCompleted ({0})", status));
        // On status 200, the values under "data" replace the stored ad settings, are saved and are
        // pushed to the running advertising component. Any other status leaves the old settings in
        // use.
        if (status == 200)
        {
            CConfigurationDataObject configurationDataObject = CBackendUtils.GetObject<CConfigurationDataObject>(ht, "data");

            _PersistentData._ConfigFirstAd = configurationDataObject.first;
            _PersistentData._ConfigNextAd = configurationDataObject.next;
            _PersistentData._ConfigSecondsBetweenAds = configurationDataObject.minSecondsBetweenAds;
            _PersistentData.Save();
            _Advertising.UpdateConfig(_PersistentData._ConfigFirstAd, _PersistentData._ConfigNextAd, _PersistentData._ConfigSecondsBetweenAds);
        }
    }

}
