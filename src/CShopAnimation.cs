/*
 * Runs the shop screen: the same phase-driven slide and fade as the settings panel, plus a
 * carousel of CShopItem entries in which one item has focus, a statistics label, and in-app
 * purchase handling. Init subscribes to the purchase and product-info events of
 * _GameLogic._InApps. Show requests products, and prices and unlock states then flow back through
 * those handlers into items 0 (remove ads) and 1 (unlock all). Prev, next and swipes move focus
 * around the list with wrap-around, and hiding fully returns focus to the first item.
 */
using UnityEngine;
using System.Collections.Generic;

public class CShopAnimation : CInteractionBase
{
	public FUIPlane _Text;
	public TextMesh _InfoLabel;
	public GameObject _ScrollArea;
	public float _PeriodVisible;
	public float _PeriodInvisible;
	public AnimationCurve _FlightAnimation;
	public Vector2 _Flight;
	public GameObject _ItemsHandle;
	public float _ItemDistance;
	public int _CurrentItem;
	public float _Damping;
	public List<CShopItem> _Items;
	public FUIFadeableButton _PrevButton;
	public FUIFadeableButton _NextButton;
	
	private bool _IsVisible = false;
	private float _Phase = 0.0f;

	public void Init()
	{
		gameObject.SetActive(true);
		
		_Text.transform.position = CUtils.WithY(_Text.transform.position, _Flight.x);

		_PrevButton.FadeOut(true);
		_NextButton.FadeOut(true);

		foreach (var item in _Items)
		{
			item.Init();
			item.gameObject.SetActive(true);
			item.FadeOut(true);
		}

		_InfoLabel.gameObject.SetActive(false);
		_ScrollArea.SetActive(false);

		// Items 0 and 1 are the purchasable entries, so the list needs at least two items. Each
		// stays locked until its flag in persistent data is set.
		_Items[0].SetLock(_GameLogic._PersistentData._AdsRemoved == false);
		_Items[1].SetLock(_GameLogic._PersistentData._AllUnlocked == false);

		_GameLogic._InApps._OnProductBought += InAppsOnProductBought;
		_GameLogic._InApps._OnProductInfoReceived += OnProductInfoReceived;

		// A _VersionUpdateFrom of -1 means no version key existed, so items that are already
		// available get announced.
		if (_GameLogic._PersistentData._VersionUpdate && _GameLogic._PersistentData._VersionUpdateFrom == -1)
		{
			NotifyNewItemsAfterUpdate();	
		}
	}

	private void InAppsOnProductBought(CInApps.EProduct product)
	{
		switch (product) 
		{
            case CInApps.EProduct.RemoveAds:
                {
			        _GameLogic._PersistentData._AdsRemoved = true;
			        _GameLogic._PersistentData.Save();
			        _Items[0].SetLock(_GameLogic._PersistentData._AdsRemoved == false);
                    break;
			    }
            case CInApps.EProduct.UnlockAll:
                {
                    _GameLogic._PersistentData._AllUnlocked = true;
                    _GameLogic._PersistentData.Save();
                    _Items[1].SetLock(_GameLogic._PersistentData._AllUnlocked == false);
                    // Unlocking everything makes IsAvailable true for every item, so availability
                    // is refreshed, which can notify newly available items.
                    UpdateAvailability();
                    break;
			    }
		}
	}

	private void OnProductInfoReceived()
	{
		var removeAds = _GameLogic._InApps.GetProductInfo(CInApps.EProduct.RemoveAds);
		// Product info can be missing for a product, and its item then keeps its current label.
		if (removeAds != null)
		{
			_Items[0].SetPrice(removeAds.price);
		}
		var unlockAll = _GameLogic._InApps.GetProductInfo(CInApps.EProduct.UnlockAll);
		if (unlockAll != null)
		{
            _Items[1].SetPrice(unlockAll.price);
		}
	}
	
	void FixedUpdate() 
	{
		bool update = false;
		
		if (_IsVisible)
		{
			update = _Phase < 1.0f;
			_Phase = CUtils.UpdateProgress(_Phase, _PeriodVisible);
		}
		else
		{
			update = _Phase > 0.0f;
			_Phase = CUtils.UpdateProgress(_Phase, -_PeriodInvisible);
		}
		
		if (update)
		{
			_Text.transform.position = CUtils.WithY(_Text.transform.position, Mathf.Lerp(_Flight.x, _Flight.y, _FlightAnimation.Evaluate(_Phase)));
			_GameLogic._LogoText.SetAlpha(1.0f - _Phase);
			_GameLogic._TapToPlay.SetAlpha(1.0f - _Phase);
			// The stats fade in only over the last 40% of the phase: a phase of 0.8 gives (0.8 -
			// 0.6) / 0.4 = 0.5.
			SetInfoAlpha(Mathf.Clamp01((_Phase - 0.6f) / 0.4f));
			_ScrollArea.SetActive(_Phase > 0.0f);
			_InfoLabel.gameObject.SetActive(_Phase > 0.0f);

			// Resetting on a full hide makes the next Show start at the first item.
			if (_Phase <= 0.0f)
			{
				_CurrentItem = 0;
			}
		}
	}
	
	public void Show()
	{
		_IsVisible = true;

		_GameLogic._InApps.RequestProducts();

		UpdateButtons();
		// Written at full alpha here. While the panel animates, SetInfoAlpha rewrites the text
		// with the current alpha.
		_InfoLabel.text = string.Format("be st <color=#FCF2A6FF>{0}</color>   slice s <color=#FCF2A6FF>{1}</color>   " +
										"pe rfe ct <color=#FCF2A6FF>{2}</color>", 
			_GameLogic._PersistentData._BestScore, 
			_GameLogic._PersistentData._Slices, 
			_GameLogic._PersistentData._BestPerfectCombo);

		_PrevButton.FadeIn();
		_NextButton.FadeIn();
		_Items[_CurrentItem].OnFocusChanged(true);
		_Items[_CurrentItem].FadeIn();
	}
	
	public void Hide()
	{
		_IsVisible = false;

		_PrevButton.FadeOut();
		_NextButton.FadeOut();
		_Items[_CurrentItem].OnFocusChanged(false);
		foreach (var item in _Items)
		{
			item.FadeOut();
		}
	}
	
	public bool IsVisible()
	{
		return _IsVisible;
	}

	public void OnPrev()
	{
		AudioController.Play("tap");
		_Items[_CurrentItem].FadeOut();
		_Items[_CurrentItem].OnFocusChanged(false);
		// Adding Count keeps the operand non-negative, since C# % keeps the sign of its left side:
		// with 3 items, index 0 moves to (0 + 3 - 1) % 3 = 2.
		_CurrentItem = (_CurrentItem + _Items.Count - 1) % _Items.Count;
		_Items[_CurrentItem].FadeIn();
		_Items[_CurrentItem].OnFocusChanged(true);
		UpdateButtons();
	}

	public void OnNext()
	{
		AudioController.Play("tap");
		_Items[_CurrentItem].FadeOut();
		_Items[_CurrentItem].OnFocusChanged(false);
		_CurrentItem = (_CurrentItem + 1) % _Items.Count;
		_Items[_CurrentItem].FadeIn();
		_Items[_CurrentItem].OnFocusChanged(true);
		UpdateButtons();
	}

	private void UpdateButtons()
	{
	}

	private void SetInfoAlpha(float alpha)
	{
		// The colour tags in the text override the label colour, so the alpha is also written into
		// them as two hex digits: 0.5 gives (int)127.5 = 127, which is 7F.
		string alphaHex = ((int)(alpha * 255)).ToString("X2");
		_InfoLabel.text = string.Format("be st <color=#FCF2A6{3}>{0}</color>   slice s <color=#FCF2A6{3}>{1}</color>   " +
										"pe rfe ct <color=#FCF2A6{3}>{2}</color>", 
			_GameLogic._PersistentData._BestScore, 
			_GameLogic._PersistentData._Slices, 
			_GameLogic._PersistentData._BestPerfectCombo,
			alphaHex);
		_InfoLabel.color = CUtils.WithAlpha(_InfoLabel.color, alpha);
	}

	public void HandleInput()
	{
		if (_IsVisible)
		{
			Vector2 swipe = _GameLogic._InputManager.GetSwipe();
			// A rightward swipe goes to the previous item and a leftward one to the next.
			if (swipe.x > 0.0f)
			{
				OnPrev();
			}
			if (swipe.x < 0.0f)
			{
				OnNext();
			}
		}
	}

	public void OnRemoveAds()
	{
		AudioController.Play("tap");
		_GameLogic._InApps.PurchaseConsumable(CInApps.EProduct.RemoveAds);
	}

    public void OnUnlockAll()
    {
        AudioController.Play("tap");
        _GameLogic._InApps.PurchaseConsumable(CInApps.EProduct.UnlockAll);
    }

	public void OnRestorePurchases()
	{
		AudioController.Play("tap");
		_GameLogic._InApps.RestorePurchases();
	}

	public void UpdateAvailability()
	{
		foreach (var item in _Items)
		{
			item.UpdateAvailability();
		}
	}

	public void NotifyNewItemsAfterUpdate()
	{
		foreach (var item in _Items)
		{
			item.NotifyNewItemsAfterUpdate();
		}
	}
}
