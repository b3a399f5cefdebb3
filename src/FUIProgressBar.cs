/*
 * Fills a sprite along one axis in proportion to a value from 0 to 1.
 */
using UnityEngine;

public class FUIProgressBar : MonoBehaviour
{
    public FUISpriteBase _Sprite;
    public EProgressBarDirection _Direction;
    public float _Range;
    public float _Border;
    public float _Value;

    [ContextMenu("Set Value")]
    public void SetValue()
    {
        SetValue(_Value);
    }

    public void SetValue(float value)
    {
        _Value = value;
        switch (_Direction)
        {
            case EProgressBarDirection.HORIZONTAL:
                // Size is border plus a clamped share of the rest: border 10, range 110, value 0.5
                // gives 60. Values above 1 fill to _Range, and any value of 0 or less hides the
                // sprite instead of showing the border.
                float width = _Border + (_Range - _Border) * Mathf.Clamp01(_Value);
                _Sprite.SetWidth(width);
                _Sprite.gameObject.SetActive(_Value > 0f);
                break;
            case EProgressBarDirection.VERTICAL:
                float height = _Border + (_Range - _Border) * Mathf.Clamp01(_Value);
                _Sprite.SetHeight(height);
                _Sprite.gameObject.SetActive(_Value > 0f);
                break;
        }
    }
}
