/*
 * Runs the playing phase: Activate shows the counter and line, starts the game music and hides
 * _Adligator, and each Update starts a brick cut per tap and switches to the game-over state once
 * the guy reports being over.
 */
using UnityEngine;

public class CGameGameLogicState : CGameLogicState
{
    public CGameGameLogicState( CGameLogic gamelogic ) : base( gamelogic ) {}

    public override void Activate()
    {
        _GameLogic._CountText.gameObject.SetActive( true );
        _GameLogic._Line.SetActive( true );
        AudioController.PlayMusic( "music-game" );
        _GameLogic._Adligator.Hide();
    }

    public override void Update()
    {
        if ( _GameLogic._InputManager.GetTapDown() )
        {
            _GameLogic.StartCoroutine( _GameLogic._Brick.Cut() );
        }

        if ( _GameLogic._Guy.IsOver() )
        {
            _GameLogic.ChangeState( _GameLogic._GameOverState );
        }
    }
}
