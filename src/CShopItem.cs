/*
 * Represents one shop entry. It fades its sprites, labels and buttons in and out, decides
 * availability from the player's stats, and keeps an equipped flag in PlayerPrefs under _ID that
 * switches its _Objects on and off. Entries with a _Requirements label use the availability and
 * equip logic, while entries with an _Unlock label show a lock state and a price. _WasAvailable
 * remembers the last checked availability, and the component disables itself once a fade
 * completes, so Update runs only while fading.
 */
using UnityEngine;
using System.Collections.Generic;

public class CShopItem : CInteractionBase
{
	public List<FUISpriteBase> _Sprites;
	public List<TextMesh> _Labels;
	public List<FUIFadeableButton> _Buttons;
	public float _FadeTime;
	public FUIFadeableButton _EquipButton;
	public TextMesh _Name;
	public TextMesh _Requirements;
	public Color _UnavailableColor;
	public Color _AvailableColor;
	public string _ID;
	public List<GameObject> _Objects;
	public float _BestScoreNeeded;
	public float _SlicesNeeded;
	public float _PerfectsComboNeeded;

	private float _Alpha;
	private float _FadeProgress;
	private bool _FadeOut;
	private bool _WasAvailable;
	private bool _Equipped;

	public TextMesh _Unlock;
	public FUIFadeableButton _UnlockButton;
	public Color _LockedColor;
	public Color _UnlockedColor;
    public bool _UnlockAll;
	private bool _Locked;

	public void Init()
	{
		if (_Requirements != null)
		{
			// Requirement text is built only for the score-or-slices and score-or-combo pairs;
			// other combinations keep the label's existing text.
			if (_BestScoreNeeded != 0 && _SlicesNeeded != 0 && _PerfectsComboNeeded == 0)
			{
				_Requirements.text = string.Format("score  {0} or slice  {1}", _BestScoreNeeded, _SlicesNeeded);
			}
			if (_BestScoreNeeded != 0 && _SlicesNeeded == 0 && _PerfectsComboNeeded != 0)
			{
				_Requirements.text = string.Format("score  {0} or make  {1} pe rfe ct slice s in a row", _BestScoreNeeded, _PerfectsComboNeeded);
			}
			var available = IsAvailable();
			_Requirements.color = available ? _AvailableColor : _UnavailableColor;
			_EquipButton.SetEnabled(available);
			_EquipButton.SetExtraAlpha(available ? 1.0f : 0.5f);
			_Equipped = PlayerPrefs.GetInt(_ID, 0) > 0;
			// A stored equip flag takes effect only while the item is available.
			SetEquip(available && _Equipped);
            _WasAvailable = available;
		}
	}

	private bool IsAvailable()
	{
        if (_GameLogic._PersistentData._AllUnlocked)
        {
            return true;
        }
		// A zero threshold means that criterion is unused. Example: with 50 score or 200 slices
		// needed, a best score of 60 makes the item available.
		if (_BestScoreNeeded != 0 && _GameLogic._PersistentData._BestScore >= _BestScoreNeeded)
		{
			return true;
		}
		if (_SlicesNeeded != 0 && _GameLogic._PersistentData._Slices >= _SlicesNeeded)
		{
			return true;
		}
		if (_PerfectsComboNeeded != 0 && _GameLogic._PersistentData._BestPerfectCombo >= _PerfectsComboNeeded)
		{
			return true;
		}
		return false;
	}

	private void SetEquip(bool equip, bool tease = false)
	{
		// With tease set, the objects are shown while the button keeps its equip text, previewing
		// an item the player cannot use yet.
		_EquipButton._Label.text = equip && !tease ? "une\u200Aquip" : "e\u200Aquip";
		foreach (var obj in _Objects)
		{
			obj.SetActive(equip);
		}
	}

	private void UpdateState()
	{
		bool visible = _Alpha != 0;
		foreach (var sprite in _Sprites)
		{
			sprite.ChangeColor(CUtils.WithAlpha(sprite._Color, _Alpha));
			// Active state changes only when visibility flips, so fully faded parts are
			// deactivated rather than drawn at zero alpha.
			if (visible != sprite.gameObject.activeSelf)
			{
				sprite.gameObject.SetActive(visible);	
			}
		}
		foreach (var label in _Labels)
		{
			label.color = CUtils.WithAlpha(label.color, _Alpha);
			if (visible != label.gameObject.activeSelf)
			{
				label.gameObject.SetActive(visible);	
			}
		}
	}

	private void Update()
	{
		if (_FadeOut)
		{
			// Each frame moves progress by deltaTime / _FadeTime: a 0.5 s fade at 60 fps steps
			// about 0.033, taking about 30 frames.
			_FadeProgress = Mathf.Clamp01(_FadeProgress - Time.deltaTime / _FadeTime);
			if (_FadeProgress <= 0)
			{
				enabled = false;
			}
		}
		else
		{
			_FadeProgress = Mathf.Clamp01(_FadeProgress + Time.deltaTime / _FadeTime);
			if (_FadeProgress >= 1)
			{
				enabled = false;
			}
		}
		_Alpha = _FadeProgress;
		UpdateState();
	}

	public void FadeOut(bool force = false)
	{
		if (force)
		{
			_FadeProgress = 0.0f;
		}
		enabled = true;
		_FadeOut = true;
		// Calling Update directly applies a forced jump in the same frame, and the clamp then ends
		// the fade on that same call.
		Update();

		foreach (var button in _Buttons)
		{
			button.FadeOut(force);
		}
	}
	
	public void FadeIn(bool force = false)
	{
		if (force)
		{
			_FadeProgress = 1.0f;
		}
		enabled = true;
		_FadeOut = false;
		Update();

		foreach (var button in _Buttons)
		{
			button.FadeIn(force);
		}
	}

#region callbacks

	public void OnEquip()
	{
		if (IsAvailable())
		{
			AudioController.Play("tap");
            _Equipped = !_Equipped;
            SetEquip(_Equipped);
            PlayerPrefs.SetInt(_ID, _Equipped ? 1 : 0);
		}
	}

#endregion

	public void OnFocusChanged(bool focus)
	{
		if (focus)
		{
			// An unavailable item previews its objects while focused and hides them again when it
			// loses focus.
			if (_Requirements != null && !_WasAvailable)
			{
				SetEquip(true, true);
			}

            if (_UnlockAll)
            {
                // The unlock-all entry previews every item's objects while focused. On losing
                // focus, each item's objects are set back to whether that item is available and
                // equipped.
                foreach (var item in _GameLogic._Shop._Items)
                {
                    foreach (var obj in item._Objects)
                    {
                        obj.SetActive(true);
                    }
                }
            }
		}
		else
		{
			if (_Requirements != null && !_WasAvailable)
			{
				SetEquip(false);
			}

            if (_UnlockAll)
            {
                foreach (var item in _GameLogic._Shop._Items)
                {
                    foreach (var obj in item._Objects)
                    {
                        obj.SetActive(item.IsAvailable() && item._Equipped);
                    }
                }
            }
		}
	}

	public void SetLock(bool locked)
	{
		_Locked = locked;
		if (_Unlock != null)
		{
			_Unlock.color = locked ? _LockedColor : _UnlockedColor;

			// Only unlocking changes the text and disables the buy button; while the item is
			// locked, SetPrice fills the label.
			if (!locked)
			{
				_Unlock.text = "unlocke d";
				_UnlockButton.SetEnabled(false);
				_UnlockButton.SetExtraAlpha(0.5f);
			}
		}
	}

	public void SetPrice(string price)
	{
		if (_Unlock != null && _Locked)
		{
			_Unlock.text = price;
		}
	}

	public void UpdateAvailability()
	{
		if (_Requirements != null)
		{
			var available = IsAvailable();

			_Requirements.color = available ? _AvailableColor : _UnavailableColor;
			_EquipButton.SetEnabled(available);
			_EquipButton.SetExtraAlpha(available ? 1.0f : 0.5f);

			// Notifies only on the change from unavailable to available, so repeated calls do not
			// repeat the notice.
			if (!_WasAvailable && available)
			{
				_GameLogic._Notification.OnItemAvailable(this);
			}

			_WasAvailable = available;
		}
	}

	public void NotifyNewItemsAfterUpdate()
	{
		if (_Requirements != null)
		{
			var available = IsAvailable();
			
			_Requirements.color = available ? _AvailableColor : _UnavailableColor;
			_EquipButton.SetEnabled(available);
			_EquipButton.SetExtraAlpha(available ? 1.0f : 0.5f);
			
			// Unlike UpdateAvailability, this announces every available item, whatever
			// _WasAvailable held.
			if (available)
			{
				_GameLogic._Notification.OnItemAvailable(this);
			}
			
			_WasAvailable = available;
		}
	}

	public void EquipItem()
	{
		if (IsAvailable())
		{
			_Equipped = true;
			SetEquip(_Equipped);
			PlayerPrefs.SetInt(_ID, _Equipped ? 1 : 0);
		}
	}
}
