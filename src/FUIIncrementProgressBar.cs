/*
 * Drives two overlapping bars, a main value and an increment value, that both grow along the same
 * direction over the same range. Each value is clamped to 0..1 and mapped to a sprite width or
 * height that never drops below _Border, and a bar is hidden when its value is zero or less. The
 * context menu reapplies the inspector values, and SetValues(float) puts both bars at one value.
 */
using UnityEngine;

public class FUIIncrementProgressBar : MonoBehaviour
{
    public FUISpriteBase _Sprite;
    public FUISpriteBase _IncrementSprite;

    public EProgressBarDirection _Direction;
    public float _Range;
    public float _Border;
    public float _Value;
    public float _IncrementValue;

    [ContextMenu("Set Values")]
    public void SetValues()
    {
        SetValue(_Value);
        SetIncrementValue(_IncrementValue);
    }

    public void SetValue(float value)
    {
        _Value = value;
        switch (_Direction)
        {
            case EProgressBarDirection.HORIZONTAL:
                // Length runs from _Border up to _Range: with range 200 and border 20, a value of
                // 0.5 gives 110 and any value above 1 gives 200.
                float width = _Border + (_Range - _Border) * Mathf.Clamp01(_Value);
                _Sprite.SetWidth(width);
                // Hidden rather than shrunk below the border when the value is zero or negative.
                _Sprite.gameObject.SetActive(_Value > 0f);
                break;
            case EProgressBarDirection.VERTICAL:
                float height = _Border + (_Range - _Border) * Mathf.Clamp01(_Value);
                _Sprite.SetHeight(height);
                _Sprite.gameObject.SetActive(_Value > 0f);
                break;
        }
    }

    public void SetIncrementValue(float incrementValue)
    {
        _IncrementValue = incrementValue;
        switch (_Direction)
        {
            case EProgressBarDirection.HORIZONTAL:
                float width = _Border + (_Range - _Border) * Mathf.Clamp01(_IncrementValue);
                _IncrementSprite.SetWidth(width);
                _IncrementSprite.gameObject.SetActive(_IncrementValue > 0f);
                break;
            case EProgressBarDirection.VERTICAL:
                float height = _Border + (_Range - _Border) * Mathf.Clamp01(_IncrementValue);
                _IncrementSprite.SetHeight(height);
                _IncrementSprite.gameObject.SetActive(_IncrementValue > 0f);
                break;
        }
    }

    /// <summary>
    /// Sets both bars to the same value, leaving no visible increment beyond the main bar.
    /// </summary>
    public void SetValues(float value)
    {
        SetValue(value);
        SetIncrementValue(value);
    }
}
