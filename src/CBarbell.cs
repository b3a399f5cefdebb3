/*
 * Grows two weight sprites with the brick count and pushes them apart. Each weight moves outward
 * by half its growth, so its inner edge stays where it was. Init must run first to record the rest
 * positions that SetSize offsets from.
 */
using UnityEngine;

public class CBarbell : MonoBehaviour
{
    public FUISpriteBase _LeftWeight;
    public FUISpriteBase _RightWeight;    

    Vector3 _LeftWeightPosition;
    Vector3 _RightWeightPosition;

    public float _MinSize;
    public float _MaxSize;
    public int _BricksForMaxSize;

    public void Init()
    {
        _LeftWeightPosition = _LeftWeight.transform.localPosition;
        _RightWeightPosition = _RightWeight.transform.localPosition;
    }

    public void Reset()
    {
        SetSize(0);
    }

    public void SetSize(int brickCount)
    {
        // For example, with _MinSize 1, _MaxSize 3, _BricksForMaxSize 10 and a count of 5: phase
        // 0.5, size 2, shift 0.5. Counts above the maximum are clamped to full size.
        var phase = Mathf.Clamp01((float)brickCount / _BricksForMaxSize);
        var size = Mathf.Lerp(_MinSize, _MaxSize, phase);
        var shift = phase * 0.5f * (_MaxSize - _MinSize);

        _LeftWeight.SetSize(size, size);
        _LeftWeight.transform.localPosition = _LeftWeightPosition.WithX(_LeftWeightPosition.x - shift);

        _RightWeight.SetSize(size, size);
        _RightWeight.transform.localPosition = _RightWeightPosition.WithX(_RightWeightPosition.x + shift);
    }
}
