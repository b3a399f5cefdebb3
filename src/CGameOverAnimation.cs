/*
 * Plays the game-over results sequence as one coroutine. It first gets the best score and whether
 * this game set a new one from the game logic, and submits the score to the backend. Then, in
 * order, it fades the backdrop, pops the score or new-best image, flies the circle in, pops the
 * score number, and finally fades the trophy and share buttons back in. Each stage is a loop that
 * yields one frame at a time until its phase reaches 1, so the stages run one after another and
 * never overlap. Hide stops the celebration and the applause when the screen is dismissed.
 */
using UnityEngine;
using System.Collections;

public class CGameOverAnimation : CInteractionBase
{
    public CCelebrationAnimation _Celebration;

    public FUISpriteBase    _Fade;
    public FUIPlane         _ScoreImage;
    public FUIPlane         _NewBestImage;
    public TextMesh         _Score;
    public TextMesh         _BestScoreLabel;
    public TextMesh         _BestScore;
    public TextMesh         _SlicesScoreLabel;
    public TextMesh         _SlicesScore;
    public Transform        _Circle;
    public FUIFadeableButton _TrophyButton;
    public FUIFadeableButton _ShareButton;

    public float            _DelayTime;
    public float            _FadeTime;
    public float            _GameOverTime;
    public float            _CircleFlightTime;
    public float            _ScorePopTime;
    /// <summary>
    /// The circle is first placed at minus this offset, then flies from plus or minus this offset
    /// to x = 0.
    /// </summary>
    float                   _CircleFlightDistance = 1150;
    public float            _CircleFlightDelay;

    public AnimationCurve   _GameOverPopAnimation;
    public AnimationCurve   _GameOverFadeAnimation;
    public AnimationCurve   _CircleFlightAnimation;
    public AnimationCurve   _ScorePopAnimation;

    /// <summary>
    /// Captures the unscaled image sizes once, on the first Animate, so every later run scales its
    /// pop from the same base values.
    /// </summary>
    void Init()
    {
        if ( _Initialized ) {
            return;
        }
        _ScoreBaseSize      = new Vector2( _ScoreImage._Width, _ScoreImage._Height );
        _NewBestBaseSize    = new Vector2( _NewBestImage._Width, _NewBestImage._Height );
        _Initialized        = true;
    }

    public IEnumerator    Animate()
    {
        Init();

        _Celebration.Show();

        // A positive lean starts the circle at -1150 on the left; zero or a negative lean starts
        // it at +1150.
        bool flyFromLeft = _GameLogic._Guy._Lean > 0;

        bool newBestScore;
        // Fetched before anything is drawn, because bestScore and the new-best flag choose the
        // sound, the image and whether the best and slices rows are shown.
        int bestScore = _GameLogic.OnGameOverUpdateBestScore( out newBestScore );
        UpdateWeeklyBestScore( _GameLogic.GetScore() );

        _ApplauseSound = AudioController.Play( newBestScore ? "newbest" : "aplause" );

        FUIPlane textImage = newBestScore ? _NewBestImage : _ScoreImage;
        Vector2 textImageBaseSize = newBestScore ? _NewBestBaseSize : _ScoreBaseSize;

        _NewBestImage.gameObject.SetActive( newBestScore );
        _ScoreImage.gameObject.SetActive( !newBestScore );

        // The buttons stay hidden for the whole animation and are faded back in only after the
        // score pop.
        _TrophyButton.FadeOut( true );
        _ShareButton.FadeOut( true );

        // Initial state
        _Fade.ChangeColor(      CUtils.WithAlpha( Color.black, 0 ) );
        textImage.ChangeColor(  CUtils.WithAlpha( Color.white, 0 ) );
        _Circle.transform.localPosition = CUtils.WithX( _Circle.transform.localPosition, -_CircleFlightDistance );

        yield return new WaitForSeconds( _DelayTime );

        _Score.text                 = string.Format( "{0}", _GameLogic.GetScore() );
        _BestScore.text             = string.Format( "{0}", bestScore );
        _BestScore.gameObject.       SetActive( !newBestScore );
        _BestScoreLabel.gameObject.  SetActive( !newBestScore );
        _SlicesScore.text           = string.Format( "{0}", _GameLogic._PersistentData._Slices );
        _SlicesScore.gameObject.     SetActive( !newBestScore );
        _SlicesScoreLabel.gameObject.SetActive( !newBestScore );

        float phase = 0.0f;

        // Fade
        while ( phase < 1.0f )
        {
            phase = CUtils.UpdateProgress( phase, _FadeTime );
            // The backdrop darkens to at most 0.375 alpha; at phase 0.5 the alpha is 0.1875.
            _Fade.ChangeColor( CUtils.WithAlpha( Color.black, phase * 0.375f ) );
            yield return 0;
        }

        phase = 0.0f;

        // Text
        while ( phase < 1.0f )
        {
            phase = CUtils.UpdateProgress( phase, _GameOverTime );
            textImage.ChangeColor(
                CUtils.WithAlpha(
                    Color.white,
                    _GameOverFadeAnimation.Evaluate( phase ) ) );
            // The curve gives a multiplier of the cached base size; for example, 1.2 on a 200-wide
            // image sets the width to 240.
            float scale = _GameOverPopAnimation.Evaluate( phase );
            textImage.SetSize( textImageBaseSize.x * scale, textImageBaseSize.y * scale );
            yield return 0;
        }

        phase = 0.0f;

        // Circle
        while ( phase < 1.0f )
        {
            phase = CUtils.UpdateProgress( phase, _CircleFlightTime );
            // Lerps from the start offset to 0 by the curve value; a value of 0.5 when flying from
            // the left puts the circle at x = -575.
            _Circle.transform.localPosition = CUtils.WithX(
                _Circle.transform.localPosition,
                Mathf.Lerp( flyFromLeft ? -_CircleFlightDistance : _CircleFlightDistance, 0, _CircleFlightAnimation.Evaluate( phase ) ) );
            yield return 0;
        }

        yield return new WaitForSeconds( _CircleFlightDelay );

        AudioController.Play( "pop" );
        phase = 0.0f;

        // Score
        while ( phase < 1.0f )
        {
            phase = CUtils.UpdateProgress( phase, _ScorePopTime );
            float scale = _ScorePopAnimation.Evaluate( phase );
            _Score.transform.localScale = new Vector3( scale, scale, 1 );
            yield return 0;
        }
        _TrophyButton.FadeIn( false );
        _ShareButton.FadeIn( false );

        // The review request comes only after the whole sequence has finished.
        _GameLogic._Etcetera.AskForReview();
    }

    /// <summary>
    /// Submits the score under the signed-in user's name, or "Player" when not authenticated, along
    /// with the uuid, the current time, the platform and a hash; persistent data is saved only when
    /// the callback reports status 200.
    /// </summary>
    void        UpdateWeeklyBestScore( int score )
    {
        string username = "Player";
       
        if ( Social.localUser.authenticated ) {
            username = Social.localUser.userName;
        }
        _GameLogic._BackendHelper.SubmitResult(
            _GameLogic._UUID,
            username,
            score,
            System.DateTime.Now,
            _GameLogic._SecurityHash.GetPlatform(),
            _GameLogic._SecurityHash.CreateTodayHash(),
             (System.Collections.Hashtable ht, int status) => {
                Debug.Log( string.Format( "SubmitResult ({0})", status ) );
                if ( status == 200 ) { _GameLogic._PersistentData.Save(); }
             }
        );
    }

    public void     Hide()
    {
        _Celebration.FadeOut();
        if ( _ApplauseSound != null && _ApplauseSound.IsPlaying() )
        {
            _ApplauseSound.FadeOut( 0.2f );
        }
    }

    AudioObject _ApplauseSound;
    bool        _Initialized;
    Vector2     _ScoreBaseSize;
    Vector2     _NewBestBaseSize;
}
