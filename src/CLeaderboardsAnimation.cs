/*
 * Slides the leaderboard panel in and out and pages it horizontally. Show and Hide flip a target.
 * FixedUpdate moves _Phase between 0 and 1 and uses it to drive the panel slide, the text flight
 * and the inverse fade of the logo and tap prompt. While the phase is above zero, it also eases
 * the two pages toward the selected one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CLeaderboardsAnimation : CInteractionBase
{
  public CHallOfFame _HallOfFame;
  public CLeaderboard _Leaderboard;
  public GameObject _ScrollArea;
  public AnimationCurve _Animation;
  public GameObject _AnimationHandle;
  public FUIPlane _Text0;
  public FUIPlane _Text1;
  public float _PeriodVisible;
  public float _PeriodInvisible;
  public AnimationCurve _FlightAnimation;
  public Vector2 _Flight;
  public List<GameObject> _ActiveDots;
  public List<GameObject> _InactiveDots;

  private bool _IsVisible;
  private float _Phase;

  public GameObject _ItemsHandle;
  public GameObject _TextsHandle;
  public float _ItemDistance;
  public float _CurrentItem;
  public float _Damping;

  public void Init()
  {
    gameObject.SetActive(true);

    _Leaderboard.Init();
    _HallOfFame.Init();
    // Reset starts the panel one camera width along x, hides the dots and scroll area, and returns
    // to page 0.
    Reset();
  }

  public void Reset()
  {
    _TextsHandle.transform.position = _TextsHandle.transform.position.WithY(_Flight.x);
    for (int i = 0; i < _ActiveDots.Count; i++)
    {
      _ActiveDots[i].SetActive(false);
      _InactiveDots[i].SetActive(false);
    }
    _AnimationHandle.transform.localPosition = new Vector3(_GameLogic._FUIRoot._Camera._Width, 0f, 0f);

    _CurrentItem = 0f;
    _TextsHandle.transform.localPosition = _TextsHandle.transform.localPosition.WithX(0f);
    _ItemsHandle.transform.localPosition = _ItemsHandle.transform.localPosition.WithX(0f);
    _ScrollArea.SetActive(false);
  }

  void FixedUpdate()
  {
    bool doAnimationStuff = false;
    if (_IsVisible)
    {
      // The check runs before the update, so the step that reaches 1 (or 0) is still applied to
      // the visuals.
      doAnimationStuff = _Phase < 1f;
      _Phase = CUtils.UpdateProgress(_Phase, _PeriodVisible);
    }
    else
    {
      doAnimationStuff = _Phase > 0f;
      // A negative period is passed here, so the phase runs back down toward 0 while hidden.
      _Phase = CUtils.UpdateProgress(_Phase, -_PeriodInvisible);
    }

    if (doAnimationStuff)
    {
      _TextsHandle.transform.position = _TextsHandle.transform.position.WithY(Mathf.Lerp(_Flight.x, _Flight.y, _FlightAnimation.Evaluate(_Phase)));
      _GameLogic._LogoText.SetAlpha(1f - _Phase);
      _GameLogic._TapToPlay.SetAlpha(1f - _Phase);
      _AnimationHandle.transform.localPosition = transform.localPosition.WithX(_Animation.Evaluate(_Phase) * _GameLogic._FUIRoot._Camera._Width);
      _ScrollArea.SetActive(_Phase > 0f);
    }


    if (_Phase > 0f)
    {
      // Exponential easing: each fixed step closes fixedDeltaTime/_Damping of the gap, so 0.02/0.1
      // closes 20%. The texts copy the items' x, so both pages move together.
      var posX = Mathf.Lerp(_ItemsHandle.transform.localPosition.x, -_ItemDistance * _CurrentItem, Time.fixedDeltaTime / _Damping);
      _TextsHandle.transform.localPosition = _TextsHandle.transform.localPosition.WithX(posX);
      _ItemsHandle.transform.localPosition = _ItemsHandle.transform.localPosition.WithX(posX);
    }
  }

  public void Show()
  {
    _IsVisible = true;
    UpdateButtons();

    _Leaderboard.UpdateData();
    _HallOfFame.UpdateData();
  }

  public void Hide()
  {
    _IsVisible = false;
    _CurrentItem = 0f;
  }

  public bool IsVisible()
  {
    return _IsVisible;
  }

  public void OnPrev()
  {
    // Pages are only 0 and 1; the value is a float but always whole, so UpdateButtons can compare
    // it with dot indices.
    _CurrentItem = Mathf.Max(_CurrentItem - 1f, 0f);
    UpdateButtons();
  }

  public void OnNext()
  {
    _CurrentItem = Mathf.Min(_CurrentItem + 1f, 1f);
    UpdateButtons();
  }

  private void UpdateButtons()
  {
    for (int i = 0; i < _ActiveDots.Count; i++)
    {
      _ActiveDots[i].SetActive(i == _CurrentItem);
      _InactiveDots[i].SetActive(i != _CurrentItem);
    }
  }

  public void HandleInput()
  {
    if (_IsVisible)
    {
      var swipe = _GameLogic._InputManager.GetSwipe();
      // A rightward swipe goes back a page and a leftward one goes forward.
      if (swipe.x > 0f)
        OnPrev();
      if (swipe.x < 0f)
        OnNext();
    }
  }
}
