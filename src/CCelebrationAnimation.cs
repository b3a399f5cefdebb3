/*
 * Throws celebration items, each on its own random interval, and runs a fireworks timer on fixed
 * timesteps while active; FadeOut then fades and removes the remaining items. Show resets the
 * timers and enables the component. New items spawn only until _LastItemTime has elapsed. Each
 * item removes itself through Kill when its flight ends, so _Items holds only live items. Once the
 * fade completes, FixedUpdate destroys what is left and disables the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCelebrationAnimation : MonoBehaviour
{
    public List<GameObject> _Prefabs;
    public float _Gravity;
    public Vector2 _PositionVariation;
    public Vector2 _SizeVariation;
    public Vector2 _PowerVariation;
    public Vector2 _RotationVariation;
    public Vector2 _ItemTime;
    public AnimationCurve _ThrowAnimation;
    public Vector2 _FireworksTime;
    public GameObject _FireworksPrefab;
    public Rect _FireworksArea;
    public float _FirstItemTime;
    public float _LastItemTime;
    public float _FirstFireworksTime;
    public float _FadeTime;

    private List<CCelebrationAnimationItem> _Items = new List<CCelebrationAnimationItem>();
    private float _Timer;
    private float _ItemTimer;
    private float _FireworksTimer;
    private bool _FadeOut;
    private float _FadeOutProgress;


    private void FixedUpdate()
    {
        if (_FadeOut)
        {
            _FadeOutProgress = CUtils.UpdateProgressFixed(_FadeOutProgress, _FadeTime);
            foreach (var item in _Items)
            {
                item.SetAlpha(1.0f - _FadeOutProgress);
            }

            if (_FadeOutProgress >= 1.0f)
            {
                foreach (var item in _Items)
                {
                    Destroy(item.gameObject);
                }
                _Items.Clear();

                enabled = false;
            }
        }
        else
        {
            _Timer += Time.fixedDeltaTime;
            // _ItemTimer counts down. When it drops below zero, one item spawns and the timer is
            // refilled from _ItemTime, so the first item appears after _FirstItemTime.
            _ItemTimer -= Time.fixedDeltaTime;
            if (_Timer <= _LastItemTime)
            {
                if (_ItemTimer < 0.0f)
                {
                    _ItemTimer = CUtils.Random(_ItemTime);

                    // _Prefabs must hold at least one prefab, and each prefab needs a
                    // CCelebrationAnimationItem component.
                    var randomPrefab = _Prefabs[Random.Range(0, _Prefabs.Count)];
                    var newItem = Instantiate(randomPrefab);
                    var newItemScript = newItem.GetComponent<CCelebrationAnimationItem>();

                    _Items.Add(newItemScript);
                    newItemScript.transform.parent = transform;
                    // Items start at a random x within _PositionVariation on the parent's
                    // baseline; the item aims its landing at the same range.
                    newItemScript.transform.localPosition = new Vector3(CUtils.Random(_PositionVariation), 0.0f, 0.0f);

                    newItemScript.Init(this, CUtils.Random(_SizeVariation), CUtils.Random(_PowerVariation), CUtils.Random(_RotationVariation));
                }
            }

            _FireworksTimer -= Time.fixedDeltaTime;
            if (_FireworksTimer < 0.0f)
            {
                _FireworksTimer = CUtils.Random(_FireworksTime);

                CreateFireworks();
            }
        }
    }

    /// <summary>
    /// Called by an item when its flight time is over. Removing it from _Items first keeps the fade
    /// loop from reaching a destroyed object.
    /// </summary>
    public void Kill(CCelebrationAnimationItem item)
    {
        _Items.Remove(item);
        Destroy(item.gameObject);
    }


    private void CreateFireworks()
    {
    }

    public void Show()
    {
        _Timer = 0.0f;
        _ItemTimer = _FirstItemTime;
        _FireworksTimer = _FirstFireworksTime;

        enabled = true;
        _FadeOut = false;
    }

    public void FadeOut()
    {
        _FadeOut = true;
        _FadeOutProgress = 0.0f;
    }

}
