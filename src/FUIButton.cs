/*
 * Button widget that tints its optional sprite and label according to pressed and enabled state
 * and sends _OnClick through FUIRoot when clicked. Press events set the pressed flag and
 * SetEnabled sets the enabled flag; both then call UpdateState to recolour. _Unselectable turns
 * off selection.
 */
using UnityEngine;

public class FUIButton : FUIWidget
{
    public FUISpriteBase _Sprite;
    public TextMesh _Label;
    public bool _Unselectable;
    public FUIEventHandler _OnClick;

    public Color _NormalColor = Color.white;
    public Color _PressColor = Color.gray;
    public Color _DisabledColor = Color.gray;

    bool _IsPressed = false;
    bool _IsEnabled = true;

    public void UpdateState()
    {
        // Disabled colour overrides pressed, so a disabled button never shows _PressColor.
        if (_IsEnabled)
        {
            if (_Sprite != null)
            {
                _Sprite.ChangeColor(_IsPressed ? _PressColor : _NormalColor);
            }
            if (_Label != null)
            {
                _Label.color = _IsPressed ? _PressColor : _NormalColor;
            }
        }
        else
        {
            if (_Sprite != null)
                _Sprite.ChangeColor(_DisabledColor);
            if (_Label != null)
                _Label.color = _DisabledColor;
        }
    }

    public override void OnPress(bool pressed)
    {
        base.OnPress(pressed);

        _IsPressed = pressed;
        UpdateState();
    }

    public override void OnClick()
    {
        base.OnClick();

        FUIRoot.SendMessage(_OnClick);
    }

    public override bool IsSelectable()
    {
        return !_Unselectable;
    }

    public void SetEnabled(bool enabled)
    {
        _IsEnabled = enabled;
        // Switching the object's Collider2D off is what stops presses and clicks; a Collider2D
        // must be present.
        GetComponent<Collider2D>().enabled = _IsEnabled;
        UpdateState();
    }

    public bool IsEnabled()
    {
        return _IsEnabled;
    }

    [ContextMenu("Get Color")]
    public void GetEditorColor()
    {
        // Editor helper that copies the current tint into _NormalColor, taking the sprite's colour
        // before the label's.
        if (_Sprite != null)
            _NormalColor = _Sprite._Color;
        else if (_Label != null)
            _NormalColor = _Label.color;
    }

    public bool IsPressed()
    {
        return _IsPressed;
    }
}
