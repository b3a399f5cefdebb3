/*
 * Checkbox that shows either the unchecked or the checked sprite, colours its label like the
 * visible one, and reports every change through _OnCheckedChanged. Clicks toggle the value, while
 * SetChecked forces it and also sends the message even if the value is unchanged.
 */
using UnityEngine;

public class FUICheckbox : FUIWidget
{
    public FUISpriteBase _CheckSprite;
    public FUISpriteBase _Sprite;
    public TextMesh _Label;
    public bool _Checked;
    public bool _DisableUncheck;
    public FUIEventHandler _OnCheckedChanged;

    public override void OnPress(bool pressed)
    {
        base.OnPress(pressed);
    }

    void SetState(bool isChecked)
    {
        _Sprite.gameObject.SetActive(!isChecked);
        _CheckSprite.gameObject.SetActive(isChecked);
        if (_Label != null)
            _Label.color = isChecked ? _CheckSprite._Color : _Sprite._Color;
    }

    public override void OnClick()
    {
        base.OnClick();
        // With _DisableUncheck a click can only check the box; SetChecked can still clear it.
        if (_DisableUncheck && _Checked)
            return;
        _Checked = !_Checked;
        SetState(_Checked);
        FUIRoot.SendMessage(_OnCheckedChanged, _Checked);
    }

    public void SetChecked(bool isChecked)
    {
        _Checked = isChecked;
        SetState(_Checked);
        FUIRoot.SendMessage(_OnCheckedChanged, _Checked);
    }
}
