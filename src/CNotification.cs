/*
 * Shows a pop-up when shop items become usable. OnItemAvailable collects the item and restarts the
 * slide-in and the timer. Update hides the pop-up after _ShowTime and deactivates it once it has
 * fully slid out. OnEquip equips every collected item; both it and OnHide clear the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CNotification : MonoBehaviour {

  public GameObject _Handle;
  public FUILabel _Text;
  public float _Range;
  public AnimationCurve _ShowAnimation;
  public float _AnimationTime;
  public float _ShowTime;

  private float _Phase;
  private float _Timer;
  private bool _Show;
  private List<CShopItem> _AvailableItems = new List<CShopItem>();   

  public void Init()
  {
    gameObject.SetActive(false);
    _Handle.transform.localPosition = _Handle.transform.localPosition.WithY(_Range);
  }


	public void OnEquip () {
    AudioController.Play("tap");
    foreach (var item in _AvailableItems)
    {
      item.EquipItem();
    }
    _AvailableItems.Clear();
    _Show = false;
	}

  public void OnHide()
  {
    _Show = false;
    _AvailableItems.Clear();
  }

	void Update () {
    
    _Timer -= Time.deltaTime; 
    if (_Show)
    {      
      if (_Timer <= 0f )
      {
        _Show = false;
        _AvailableItems.Clear();
      }
      _Phase = Mathf.Clamp01(_Phase + Time.deltaTime / _AnimationTime);
    }
    else
    {
      _Phase = Mathf.Clamp01(_Phase - Time.deltaTime / _AnimationTime);
      if (_Phase <= 0f)
      {
        gameObject.SetActive(false);
      }
    }

    // At phase 0 the handle sits at _Range; at phase 1 it sits at the curve's value at 0 times
    // _Range.
    _Handle.transform.localPosition = _Handle.transform.localPosition.WithY(_ShowAnimation.Evaluate(1f - _Phase) * _Range);

  }

  public void OnItemAvailable(CShopItem shopItem)
  {
    Debug.Log(string.Format("ONITEMAVAILABLE {0}", shopItem._Name.text));

    // Each new item restarts the animation and the timer, so a burst stays visible for _ShowTime
    // after the last item; the text names an item only when it is the sole one collected.
    _Phase = 0f;
    _Show = true;
    _Timer = _ShowTime;
    gameObject.SetActive(true);
    _AvailableItems.Add(shopItem);
    if (_AvailableItems.Count == 1)
    {
      _Text.SetText(string.Format("<color=white>You can use</color><br><color=#FFD703FF>{0}</color> <color=white>now!</color>", shopItem._Name.text));
    }
    else
    {
      _Text.SetText("<color=white>You can use</color> <color=#FFD703FF>new items</color> <color=white>now!</color>");
    }

    // Runs one step at once so the handle is placed in this same frame.
    Update();
  }
}
