/*
 * Handles the game-over phase. Activate swaps the play UI for the game-over text, reports the
 * score, and starts the text animation alongside FallAnimation. FallAnimation plays the fall,
 * waits for a tap or back press, then resets the guy and leads back into the start state.
 * Deactivate releases the animation override that the fall took.
 */
using UnityEngine;
using System.Collections;

public class CGameOverGameLogicState : CGameLogicState
{
    public CGameOverGameLogicState( CGameLogic gamelogic ) : base( gamelogic ) {}

    public override void Activate()
    {
        base.Activate();

        _GameLogic._GameOverText.gameObject.SetActive( true );
        _GameLogic._CountText.gameObject.SetActive( false );
        _GameLogic._Line.SetActive( false );
        _GameLogic._Brick.gameObject.SetActive( false );
        _GameLogic._GameServices.ReportScore( _GameLogic.GetScore() );
        _GameLogic.StartCoroutine( _GameLogic._GameOverText.Animate() );
        _GameLogic.StartCoroutine( FallAnimation() );

        AudioController.Stop( "music-game", 0.5f );
        GA.API.Design.NewEvent( "Player:GameOver", _GameLogic.GetScore() );
    }

    public override void Deactivate()
    {
        base.Deactivate();

        _GameLogic._Guy.OverrideAnimation( false );
    }

    IEnumerator FallAnimation()
	{
        _GameLogic._Guy.OverrideAnimation( true );
        AudioController.Play( "game-over", 1.0f, 0, 0 );
        AudioController.Play( "jump", 1.0f, 0.2f, 0 );
        yield return _GameLogic.StartCoroutine( _GameLogic._Guy.AnimateFall() );

        // Polls once per frame; either input ends the results screen.
        while ( !_GameLogic._InputManager.GetTapDown() && !_GameLogic._InputManager.GetBackDown() )
        {
            yield return 0;
        }

        _GameLogic._Shop.UpdateAvailability();
        _GameLogic._GameOverText.Hide();
        _GameLogic._GameOverText.gameObject.SetActive( false );

        // The counter increments after this check, so unless ads are removed, an ad shows on one
        // game over in four: whenever the counter is a multiple of 4.
        if ( !_GameLogic._PersistentData._AdsRemoved && _GameLogic.countPresage % 4 == 0)
        {
            _GameLogic._Advertising.ShowOguryAd();
        }
        _GameLogic.countPresage++;
        Debug.Log("ad count " + _GameLogic.countPresage);

        _GameLogic._Guy._Face.Reset();
        _GameLogic._Guy._Barbell.Reset();

        AudioController.Play( "jump" );
        if ( !AudioController.IsPlaying( "music-menu" ) )
        {
            AudioController.PlayMusic( "music-menu" );
        }
        yield return _GameLogic.StartCoroutine( _GameLogic._Guy._JumpUpPose.DoAnimation() );
        yield return _GameLogic.StartCoroutine( _GameLogic._Guy._JumpDrop.DoAnimation() );
        _GameLogic._Guy.OverrideAnimation( false );
        _GameLogic.StartCoroutine( _GameLogic._LogoText.FadeIn() );
        // Init(false) makes the start state play its menu button animation when it activates,
        // which the first start does not.
        _GameLogic._StartState.Init( false );
        _GameLogic.ChangeState( _GameLogic._StartState );
    }
    public override void OnShare()
    {
        GA.API.Design.NewEvent( "Player:Share:GameOver" );
        // The share text embeds the score of the game that just ended.
        _GameLogic._Screenshot.TakeScreenshotAndShare( "Mr. Muscle", string.Format( "I just scored {0} in Mr. Muscle. I guess I overdid it with the weights. #mrmuscle http://www.game.example", _GameLogic.GetScore() ), "Sharing a screenshot and text..." );
    }
}
