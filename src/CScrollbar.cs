/*
 * Moves a slider along a vertical track to mirror the scroll view's y position inside its _Range.
 * Setup must run before the first Update; it stores the track length, the visible content size and
 * an optional start offset, sizes the slider and hides the scrollbar when the range is too small.
 * With a non-zero _From the slider stays at the top and its renderer is hidden until the content
 * has scrolled past _Range.x + _From.
 */
using UnityEngine;

public class CScrollbar : MonoBehaviour 
{
    public CScrollview _Scrollview;
    public FUISpriteBase _Slider;

    float _UIRange;
    float _ContentView;
    float _From;

    void Update()
    {
        if (_From == 0f)
        {
            float contentPos = Mathf.Clamp(_Scrollview.transform.localPosition.y, _Scrollview._Range.x, _Scrollview._Range.y);
            // Fraction of the total travel, where the denominator is the content view plus the
            // scroll span so that the slider's bottom edge meets the track's end.
            float lerp = (contentPos - _Scrollview._Range.x) / (_ContentView + _Scrollview._Range.y - _Scrollview._Range.x);
            _Slider.transform.localPosition = CUtils.WithY(_Slider.transform.localPosition, -lerp * _UIRange);
        }
        else
        {
            float contentPos = Mathf.Clamp(_Scrollview.transform.localPosition.y, _Scrollview._Range.x + _From, _Scrollview._Range.y);
            float lerp = (contentPos - _Scrollview._Range.x - _From) / (_ContentView + _Scrollview._Range.y - _Scrollview._Range.x - _From);
            _Slider.GetComponent<Renderer>().enabled = lerp > 0f;
            _Slider.transform.localPosition = CUtils.WithY(_Slider.transform.localPosition, -lerp * _UIRange);
        }
    }

    public void Setup(float uiRange, float contentView, float from = 0)
    {
        _UIRange = uiRange;
        _ContentView = contentView;
        _From = from;
        bool enabled = _Scrollview._Range.magnitude > from;
        this.enabled = enabled;
        _Slider.gameObject.SetActive(enabled);
        // Slider height is the visible share of the content: uiRange 100, contentView 50 and range
        // (0,150) give 25, and at position 150 lerp is 0.75, placing the slider at -75 so it ends
        // at -100.
        _Slider.SetHeight(_UIRange * (_ContentView / (_ContentView + _Scrollview._Range.y - _Scrollview._Range.x - _From)));
        Update();
    }
}
