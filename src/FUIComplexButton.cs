/*
 * Button that recolours a list of elements together rather than one sprite and label. Press and
 * SetEnabled update the shared flags and then hand them to every element, and a click sends
 * _OnClick through FUIRoot. Each FUIButtonElement picks the pressed, normal or disabled colour
 * either from its own overrides or from the owning button.
 */
using UnityEngine;
using System.Collections.Generic;

public class FUIComplexButton : FUIWidget
{
    public List<FUIButtonElement> _Elements;
    public bool _Unselectable;
    public FUIEventHandler _OnClick;

    public Color _NormalColor = Color.white;
    public Color _PressColor = Color.gray;
    public Color _DisabledColor = Color.gray;

    bool _IsPressed = false;
    bool _IsEnabled = true;

    public void UpdateState()
    {
        // Elements are recoloured in list order; an empty list changes nothing.
        foreach (var element in _Elements)
            element.SetState(this, _IsEnabled, _IsPressed);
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
        // Presses and clicks stop only because the object's Collider2D is switched off, so one
        // must be present.
        GetComponent<Collider2D>().enabled = _IsEnabled;
        UpdateState();
    }

    [ContextMenu("Get Color")]
    public void GetEditorColor()
    {
        // Editor helper that takes the normal colour from the first element only, preferring its
        // sprite over its label.
        if (_Elements.Count > 0)
        {
            if (_Elements[0]._Sprite != null)
                _NormalColor = _Elements[0]._Sprite._Color;
            else if (_Elements[0]._Label != null)
                _NormalColor = _Elements[0]._Label.color;
        }
    }
}

[System.Serializable]
public class FUIButtonElement
{
    public FUISpriteBase _Sprite;
    public TextMesh _Label;

    public bool _OverrideColors;
    public Color _NormalColor = Color.white;
    public Color _PressColor = Color.gray;
    public Color _DisabledColor = Color.gray;

    public void SetState(FUIComplexButton button, bool enabled, bool pressed)
    {
        Color color;
        // Disabled wins over pressed, and _OverrideColors decides whether this element's own
        // colours or the button's are used.
        if (enabled)
        {
            if (pressed)
                color = _OverrideColors ? _PressColor : button._PressColor;
            else
                color = _OverrideColors ? _NormalColor : button._NormalColor;
        }
        else
            color = _OverrideColors ? _DisabledColor : button._DisabledColor;
        if (_Sprite != null) _Sprite.ChangeColor(color);
        if (_Label != null) _Label.color = color;
    }
}
