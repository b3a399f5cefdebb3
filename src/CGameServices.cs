/*
 * Wraps the Unity Social API on the PlayGamesPlatform. Init activates that platform and signs in,
 * and ReportScore submits to the leaderboard only when signed in. ShowLeaderboard either opens the
 * leaderboard at once or chains sign-in, a score report and then the UI. Input is blocked while
 * each asynchronous step is pending and unblocked in its callback.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using Debug = UnityEngine.Debug;

public class CGameServices : CInteractionBase
{
    public event Action _OnAuthenticate;

    string _AndroidLeaderboardID = "YOUR_LEADERBOARD_ID";

    int? _ScoreToReport;

    public void Init()
    {
        // Makes PlayGamesPlatform the active Social platform, which the cast in
        // ShowLeaderboardInternal depends on, so Init must run before ShowLeaderboard.
        PlayGamesPlatform.Activate();
        Authenticate();
    }
    
    /// <summary>
    /// Fires _OnAuthenticate directly when already signed in; otherwise it fires after the sign-in
    /// callback, whether sign-in succeeded or not.
    /// </summary>
    public void Authenticate()
    {
        if ( !Social.localUser.authenticated )
        {
            _GameLogic.BlockInput( true );
            Social.localUser.Authenticate( OnAuthenticate );
        }
        else if ( _OnAuthenticate != null )
        {
            _OnAuthenticate();
        }
    }
    
    void OnAuthenticate( bool result )
    {
        _GameLogic.BlockInput( false );
        Debug.Log( string.Format( "OnAuthenticate Success:{0}", result ) );

        if ( _OnAuthenticate != null )
        {
            _OnAuthenticate();
        }
    }

    public void ReportScore( int score )
    {
        if ( Social.localUser.authenticated )
        {
            Social.ReportScore( score, _AndroidLeaderboardID, OnReportScore );
        }
    }
    
    void OnReportScore( bool result )
    {
        Debug.Log( string.Format( "OnReportScore Success:{0}", result ) );
    }

    public void ShowLeaderboard( int bestScore )
    {
        if ( Social.localUser.authenticated )
        {
            ShowLeaderboardInternal();
        }
        else
        {
            _GameLogic.BlockInput( true );
            // Kept so the best score can be reported once sign-in completes, before the
            // leaderboard is shown.
            _ScoreToReport = bestScore;
            Social.localUser.Authenticate( OnAuthenticateForLeaderboard );
        }
    }

    void ShowLeaderboardInternal()
    {
        PlayGamesPlatform platform = (PlayGamesPlatform) Social.Active;
        platform.ShowLeaderboardUI( _AndroidLeaderboardID );
    }

    void OnAuthenticateForLeaderboard( bool result )
    {
        _GameLogic.BlockInput( false );
        if ( result )
        {
            _GameLogic.BlockInput( true );
            Social.ReportScore( _ScoreToReport.Value, _AndroidLeaderboardID, OnReportScoreForLeaderboard );
        }
        else
        {
            Debug.LogWarning( "OnAuthenticateForLeaderboard failed!" );
        }
    }

    void OnReportScoreForLeaderboard( bool result )
    {
        _GameLogic.BlockInput( false );
        if ( result )
        {
            ShowLeaderboardInternal();
        }
        else
        {
            Debug.LogWarning( "OnReportScoreForLeaderboard failed!" );
        }
    }
}
