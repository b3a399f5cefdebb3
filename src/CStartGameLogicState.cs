/*
 * Drives the title screen. Activate resets the game and starts the guy's idle loop, Update routes
 * taps and back presses, and the On handlers open and close the settings, shop and leaderboard
 * panels. A tap with no panel open starts AnimateStart, which fades the title elements, plays the
 * go text and the background blend, and then switches to the game state. _Starting and
 * _UIAnimation gate input while these coroutines run, and the stored back coroutines let the start
 * wait for the guy's return to idle.
 */
using UnityEngine;

public class CStartGameLogicState : CGameLogicState
{
    public CStartGameLogicState( CGameLogic gamelogic ) : base( gamelogic ) {}

    /// <summary>
    /// Read on the next Activate; false, as set after game over, adds the button blop animation.
    /// </summary>
    public void Init( bool firstStart )
    {
        _FirstStart = firstStart;
    }

    public override void Activate()
    {
        base.Activate();

        // Cleared on every activation, so a previous start does not keep blocking input.
        _Starting = false;

        _GameLogic._Guy.Reset();
        _GameLogic.ResetGame();
        _GameLogic._Brick.gameObject.SetActive( false );
        _GameLogic._LogoText.gameObject.SetActive( true );
          _GameLogic._TapToPlay.gameObject.SetActive( true );
        _GameLogic.StartCoroutine( _GameLogic._TapToPlay.Fade( true ) );

        // Idle
        _GameLogic._Guy._Face.SetIdle( true );
        _GameLogic._Guy.OverrideAnimation( true );
        _GameLogic._Guy._IdleAnimation.Init();
        _GameLogic._Guy._IdleAnimation.StartAnimation();

        _GameLogic._Adligator.Show();
        if ( !_FirstStart )
        {
            _GameLogic.StartCoroutine( Animate() );
        }
    }

    public override void Update()
    {
        // No input is handled while the button blop animation is running.
        if ( _UIAnimation )
        {
            return;
        }

        if ( !_Starting )
        {
            // With a panel open, a tap or back press closes it; otherwise back quits the
            // application and a tap starts the game.
            if ( _GameLogic._Settings.IsVisible() || _GameLogic._Shop.IsVisible() || _GameLogic._Leaderboards.IsVisible() )
            {
                if ( _GameLogic._InputManager.GetTapDown() || _GameLogic._InputManager.GetBackDown() )
                {
                    OnBack();
                }
            }
            else if ( _GameLogic._InputManager.GetBackDown() )
            {
                Application.Quit();
            }
            else if ( _GameLogic._InputManager.GetTapDown() )
            {
                // Set before the coroutine starts, so further taps and the settings, shop and
                // leaderboard handlers are ignored until the state changes.
                _Starting = true;
                _GameLogic.StartCoroutine( AnimateStart() );
            }
        }
    }

    System.Collections.IEnumerator Animate()
    {
        _UIAnimation = true;

        // The colliders are off during the blop, so the buttons cannot be tapped mid-animation.
        _GameLogic._SettingsButton.GetComponent< Collider2D >().enabled = false;
        _GameLogic._ShopButton.GetComponent< Collider2D >().enabled = false;
        _GameLogic._LeaderboardsButton.GetComponent< Collider2D >().enabled = false;

        _GameLogic._SettingsButton.FadeIn( true );
        _GameLogic._ShopButton.FadeIn( true );
        _GameLogic._LeaderboardsButton.FadeIn( true );

        _GameLogic._LogoBlopAnimation.WarmUp();
        _GameLogic._SettingsBlopAnimation.WarmUp();
        _GameLogic._ShopBlopAnimation.WarmUp();
        _GameLogic._LeaderboardsBlopAnimation.WarmUp();

        // The blops are staggered 0.1 s apart: logo at 0, settings at 0.1, shop at 0.2 and
        // leaderboards at 0.3 seconds.
        Coroutine logoBlop = _GameLogic.StartCoroutine( _GameLogic._LogoBlopAnimation.Animate() );
        yield return new WaitForSeconds( 0.1f );
        Coroutine settingsBlop = _GameLogic.StartCoroutine( _GameLogic._SettingsBlopAnimation.Animate() );
        yield return new WaitForSeconds( 0.1f );
        Coroutine shopBlop = _GameLogic.StartCoroutine( _GameLogic._ShopBlopAnimation.Animate() );
        yield return new WaitForSeconds( 0.1f );
        Coroutine leaderboardsBlop = _GameLogic.StartCoroutine( _GameLogic._LeaderboardsBlopAnimation.Animate() );

        // Yielding a Coroutine waits for it to finish, so the buttons are re-enabled only after
        // all four blops end.
        yield return logoBlop;
        yield return settingsBlop;
        yield return shopBlop;
        yield return leaderboardsBlop;

        _GameLogic._SettingsButton.GetComponent< Collider2D >().enabled = true;
        _GameLogic._ShopButton.GetComponent< Collider2D >().enabled = true;
        _GameLogic._LeaderboardsButton.GetComponent< Collider2D >().enabled = true;

        _UIAnimation = false;
    }

    System.Collections.IEnumerator AnimateStart()
    {
        // Wait for back animation to finish
        if ( _BackFromSettingsAnimation != null )
        {
            yield return _BackFromSettingsAnimation;
            _BackFromSettingsAnimation = null;
        }
        if ( _BackFromShopAnimation != null )
        {
            yield return _BackFromShopAnimation;
            _BackFromShopAnimation = null;
        }

        _GameLogic.StartCoroutine( _GameLogic._LogoText.FadeOut() );
        Coroutine idleStop = _GameLogic.StartCoroutine( _GameLogic._Guy._IdleAnimation.StopAnimation() );
        // The logo fade-out runs alongside; only the tap-to-play fade, and later the idle stop,
        // are awaited.
        yield return _GameLogic.StartCoroutine( _GameLogic._TapToPlay.Fade( false ) );
        _GameLogic._LogoText.gameObject.SetActive( false );
        _GameLogic._Guy._Face.SetIdle( false );

        _GameLogic._SettingsButton.FadeOut( false );
        _GameLogic._ShopButton.FadeOut( false );
        _GameLogic._LeaderboardsButton.FadeOut( false );

        Coroutine goAnimation = _GameLogic.StartCoroutine( _GameLogic._GoText.Animate() );
        Coroutine backgroundBlendAnimation = _GameLogic.StartCoroutine( _GameLogic._Background.BlendBackground() );

        // The game state begins only after the idle stop, the go text and the background blend
        // have all completed.
        yield return idleStop;
        yield return goAnimation;
        yield return backgroundBlendAnimation;

        _GameLogic._TapToPlay.gameObject.SetActive( false );
        _GameLogic._TapToPlay.DisableAnimation();
        _GameLogic._Guy.OverrideAnimation( false );
        _GameLogic._Brick.gameObject.SetActive( true );
        _GameLogic.ChangeState( _GameLogic._GameState );
    }

    public override void OnSettings()
    {
        // Logs the music pause state and volume on every settings press, even while starting.
        Debug.Log( string.Format( "MUSIC Paused: {0} Volume: {1}", AudioController.IsMusicPaused(), AudioController.GetCategoryVolume( "MUSIC" ) ) );

        if ( !_Starting )
        {
            _GameLogic._Settings.Show();
            _GameLogic._SettingsButton.FadeOut( false );
            _GameLogic._ShopButton.FadeOut( false );
            _GameLogic._LeaderboardsButton.FadeOut( false );
            _GameLogic._BackButton.FadeIn( false );

            // Idle is killed and stopped at once, so the fly-right pose can take over the guy
            // while the panel is open.
            _GameLogic._Guy._IdleAnimation.KillAnimation();
            _GameLogic._Guy._IdleAnimation.StopAnimationNow();
            _GameLogic._Guy._FlyRightPose.Animate();
        }
    }

    public override void OnLeaderboards()
    {
        if ( !_Starting )
        {
            _GameLogic._Leaderboards.Show();
            _GameLogic._SettingsButton.FadeOut( false );
            _GameLogic._ShopButton.FadeOut( false );
            _GameLogic._LeaderboardsButton.FadeOut( false );
            _GameLogic._BackButton.FadeIn( false );

            _GameLogic._Guy._IdleAnimation.KillAnimation();
            _GameLogic._Guy._IdleAnimation.StopAnimationNow();
            _GameLogic._Guy._FlyRightPose.Animate();
        }
    }

    public override void OnShop()
    {
        if ( !_Starting )
        {
            // The shop opens without touching the guy's idle animation, unlike settings and
            // leaderboards.
            _GameLogic._Shop.Show();
            _GameLogic._SettingsButton.FadeOut( false );
            _GameLogic._ShopButton.FadeOut( false );
            _GameLogic._LeaderboardsButton.FadeOut( false );
            _GameLogic._BackButton.FadeIn( false );
        }
    }

    /// <summary>
    /// Checks each panel in turn and closes whichever is visible, fading the menu buttons back in
    /// and the back button out.
    /// </summary>
    public override void OnBack()
    {
        if ( _GameLogic._Settings.IsVisible() )
        {
            _GameLogic._Settings.Hide();
            _GameLogic._SettingsButton.FadeIn( false );
            _GameLogic._ShopButton.FadeIn( false );
            _GameLogic._LeaderboardsButton.FadeIn( false );
            _GameLogic._BackButton.FadeOut( false );

            _GameLogic._Guy._FlyRightPose.KillAnimation();
            // Runs on the idle animation's own component; the stored coroutine lets AnimateStart
            // wait for it.
            _BackFromSettingsAnimation = _GameLogic._Guy._IdleAnimation.StartCoroutine( BackFromSettings() );
        }
        if ( _GameLogic._Shop.IsVisible() )
        {
            _GameLogic._Shop.Hide();
            _GameLogic._SettingsButton.FadeIn( false );
            _GameLogic._ShopButton.FadeIn( false );
            _GameLogic._LeaderboardsButton.FadeIn( false );
            _GameLogic._BackButton.FadeOut( false );
        }
        if ( _GameLogic._Leaderboards.IsVisible() )
        {
            _GameLogic._Leaderboards.Hide();
            _GameLogic._SettingsButton.FadeIn( false );
            _GameLogic._ShopButton.FadeIn( false );
            _GameLogic._LeaderboardsButton.FadeIn( false );
            _GameLogic._BackButton.FadeOut( false );

            _GameLogic._Guy._FlyRightPose.KillAnimation();
            // Closing the leaderboards stores its coroutine in _BackFromShopAnimation, which
            // AnimateStart also awaits.
            _BackFromShopAnimation = _GameLogic._Guy._IdleAnimation.StartCoroutine( BackFromShop() );
        }
    }

    /// <summary>
    /// Plays one idle pass to bring the guy back from the pose, then restarts the looping idle.
    /// </summary>
    System.Collections.IEnumerator BackFromSettings()
    {
        yield return _GameLogic._Guy._IdleAnimation.StartCoroutine( _GameLogic._Guy._IdleAnimation.DoAnimation() );
        _GameLogic._Guy._IdleAnimation.StartAnimation();
    }

    System.Collections.IEnumerator BackFromShop()
    {
        yield return _GameLogic._Guy._IdleAnimation.StartCoroutine( _GameLogic._Guy._IdleAnimation.DoAnimation() );
        _GameLogic._Guy._IdleAnimation.StartAnimation();
    }

    public override void OnShare()
    {
        GA.API.Design.NewEvent( "Player:Share:Menu" );
        // The share text uses the stored best score rather than the last game's score.
        _GameLogic._Screenshot.TakeScreenshotAndShare( "Mr. Muscle", string.Format( "I just played Mr. Muscle. You’ll never beat my high score of {0}. #mrmuscle http://www.game.example", _GameLogic._PersistentData._BestScore ), "Sharing a screenshot and text..." );
    }

    bool _Starting;
    bool _UIAnimation;
    bool _FirstStart;
    Coroutine _BackFromSettingsAnimation;
    Coroutine _BackFromShopAnimation;
}
