/*
 * Defines the state objects that CGameLogic switches between: a base class whose lifecycle and
 * button hooks do nothing by default, and a first-start state that plays the opening sequence.
 * Each state keeps the CGameLogic that created it and drives the game through its public fields.
 * On Activate, the first-start state prepares the scene. A coroutine running on CGameLogic then
 * waits for the start hold to lift, plays the drop and button animations, and hands over to the
 * start state.
 */
using UnityEngine;
using System.Collections;

public class CGameLogicState
{
    protected CGameLogic _GameLogic;


    public CGameLogicState(CGameLogic gameLogic)
    {
        _GameLogic = gameLogic;
    }

    /// <summary>
    /// ChangeState calls this after the previous state's Deactivate; subclasses override only the
    /// hooks they need.
    /// </summary>
    public virtual void Activate()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Deactivate()
    {
    }

    public virtual void OnSettings()
    {
    }

    public virtual void OnShop()
    {
    }

    public virtual void OnLeaderboards()
    {
    }

    public virtual void OnShare()
    {
    }

    public virtual void OnBack()
    {
    }

}

public class CFirstStartGameLogicState : CGameLogicState
{
    public CFirstStartGameLogicState(CGameLogic gamelogic) : base(gamelogic)
    {
    }

    public override void Activate()
    {
        base.Activate();

        _GameLogic._Guy.Reset();
        _GameLogic.ResetGame();
        _GameLogic._Brick.gameObject.SetActive(false);
        _GameLogic._LogoText.gameObject.SetActive(false);
        _GameLogic._TapToPlay.gameObject.SetActive(false);
        _GameLogic._SettingsButton.gameObject.SetActive(true);
        _GameLogic._SettingsButton.FadeIn(true);
        _GameLogic._ShopButton.gameObject.SetActive(true);
        _GameLogic._ShopButton.FadeIn(true);
        _GameLogic._LeaderboardsButton.gameObject.SetActive(true);
        _GameLogic._LeaderboardsButton.FadeIn(true);
        _GameLogic._BackButton.gameObject.SetActive(true);
        _GameLogic._BackButton.FadeOut(true);
        _GameLogic._LogoText.gameObject.SetActive(true);
        _GameLogic._LogoBlopAnimation.Init();
        _GameLogic._LogoBlopAnimation.WarmUp();
        _GameLogic._SettingsBlopAnimation.Init();
        _GameLogic._SettingsBlopAnimation.WarmUp();
        _GameLogic._LeaderboardsBlopAnimation.Init();
        _GameLogic._LeaderboardsBlopAnimation.WarmUp();
        _GameLogic._ShopBlopAnimation.Init();
        _GameLogic._ShopBlopAnimation.WarmUp();

        // The coroutine runs on CGameLogic because this state is a plain object, not a
        // MonoBehaviour.
        _GameLogic.StartCoroutine(Animate());
    }


    private IEnumerator Animate()
    {
        _GameLogic._Guy.OverrideAnimation(true);
        _GameLogic._Guy._StartUpPose.Set();

        // Checks once per frame until authentication clears _StartPostpone.
        while (_GameLogic._StartPostpone)
        {
            yield return null;
        }
        _GameLogic.StartCoroutine(_GameLogic._ZoomAnimation.Animate());

        var dropAnimation = _GameLogic.StartCoroutine(_GameLogic._Guy._StartDropPose.DoAnimation());

        yield return new WaitForSeconds(0.1f);
        AudioController.Play("fall");

        yield return new WaitForSeconds(0.4f);
        AudioController.Play("impact");

        yield return new WaitForSeconds(0.0f);

        yield return new WaitForSeconds(0.2f);
        var logoBlop = _GameLogic.StartCoroutine(_GameLogic._LogoBlopAnimation.Animate());
        
        yield return new WaitForSeconds(0.1f);
        var settingsBlop = _GameLogic.StartCoroutine(_GameLogic._SettingsBlopAnimation.Animate());

        yield return new WaitForSeconds(0.1f);
        var shopBlop = _GameLogic.StartCoroutine(_GameLogic._ShopBlopAnimation.Animate());

        yield return new WaitForSeconds(0.1f);
        var leaderboardsBlop = _GameLogic.StartCoroutine(_GameLogic._LeaderboardsBlopAnimation.Animate());

        // Waits for all four blop animations and the drop pose to finish before releasing the
        // animation override and switching to the start state.
        yield return logoBlop;
        yield return settingsBlop;
        yield return shopBlop;
        yield return leaderboardsBlop;

        yield return dropAnimation;

        _GameLogic._Guy.OverrideAnimation(false);

        _GameLogic._StartState.Init(true);
        _GameLogic.ChangeState(_GameLogic._StartState);
    }

}
