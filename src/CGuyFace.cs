/*
 * Animates the lifter's face: eye winks, eye pops with raised eyebrows, mustache mumbles and
 * pumps, and a red head shown while falling. Each effect is a coroutine that advances a 0-to-1
 * phase over its own duration and maps curve values into a range each frame. Update starts effects
 * from number keys 1 to 5 and, once SetIdle(true) arms them, from three independent countdowns
 * that each draw a new random delay when they fire. Pops place eyebrows relative to rest positions
 * captured in Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CGuyFace : CInteractionBase
{

    public FUISpriteBase _HeadRed;

    public FUISpriteBase _EyeLeft;
    public FUISpriteBase _EyeRight;
    public Transform _EyebrowLeft;
    public Transform _EyebrowRight;

    public Transform _MustacheLeft;
    public Transform _MustacheRight;

    /// <summary>
    /// Each x/y pair is passed to CUtils.Random to pick that timer's next delay.
    /// </summary>
    public Vector2 _IdleWinkRandomTimer;
    public Vector2 _IdlePopRandomTimer;
    public Vector2 _IdleMumbleRandomTimer;

    /// <summary>
    /// False until SetIdle(true), so no idle effects run by default.
    /// </summary>
    bool _Idle;

    /// <summary>
    /// Rest local positions; pops set eyebrows from these each frame, so repeated pops don't
    /// accumulate.
    /// </summary>
    Vector3 _EyebrowLeftPosition;
    Vector3 _EyebrowRightPosition;

    float _IdleWinkTimer;
    float _IdlePopTimer;
    float _IdleMumbleTimer;

    public float _WinkTime;
    public AnimationCurve _WinkAnimation;
    public Vector2 _WinkRange;

    public float _PopTime;
    public AnimationCurve _PopAnimation;
    public Vector2 _PopRangeWidth;
    public Vector2 _PopRangeHeight;
    public Vector2 _PopEyebrowRange;

    public float _MumbleTime;
    public AnimationCurve _MumbleAnimation;
    public Vector2 _MumbleMustacheRange;

    public float _MustachePumpTime;
    public AnimationCurve _MustachePump;
    public Vector2 _MustachePumpRange;
    /// <summary>
    /// Drawn once per pump for each side, so the two mustache halves swing by different amounts.
    /// </summary>
    public Vector2 _MustachePumpRandom;

    public void Init()
    {
        _EyebrowLeftPosition = _EyebrowLeft.transform.localPosition;
        _EyebrowRightPosition = _EyebrowRight.transform.localPosition;
    }

    public void Reset()
    {
        // Only hides the red head; idle state and running effects are left as they are.
        _HeadRed.gameObject.SetActive(false);
    }

	private void Update()
	{
        // Keys 1 to 5 trigger each effect directly.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            StartCoroutine(AnimateWink());
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            StartCoroutine(AnimatePop(true, true));
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            StartCoroutine(AnimatePop(true, false));
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            StartCoroutine(AnimatePop(false, true));
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            StartCoroutine(AnimateMumble());
        }


        // Effects started here can overlap ones already running, in which case several coroutines
        // write the same sprites each frame.
        if (_Idle)
        {
            _IdleWinkTimer -= Time.deltaTime;
            if (_IdleWinkTimer <= 0)
            {
                _IdleWinkTimer = CUtils.Random(_IdleWinkRandomTimer);
                StartCoroutine(AnimateWink());
            }

            _IdlePopTimer -= Time.deltaTime;
            if (_IdlePopTimer <= 0)
            {
                _IdlePopTimer = CUtils.Random(_IdlePopRandomTimer);
                // Each eye pops with probability 0.7 on its own, so about 9% of idle pops move
                // neither eye yet still run for _PopTime.
                StartCoroutine(AnimatePop(UnityEngine.Random.value >= 0.3f, UnityEngine.Random.value >= 0.3f));
            }

            _IdleMumbleTimer -= Time.deltaTime;
            if (_IdleMumbleTimer <= 0)
            {
                _IdleMumbleTimer = CUtils.Random(_IdleMumbleRandomTimer);
                StartCoroutine(AnimateMumble());
            }
        }
	}

    public void SetFall(bool isFalling)
    {
        _HeadRed.gameObject.SetActive(isFalling);
    }

    private IEnumerator AnimateWink()
    {
        float phase = 0;

        while (phase < 1)
        {
            phase = CUtils.UpdateProgress(phase, _WinkTime);

            // Both eyes take the same height, so winks are always symmetric.
            float wink = Mathf.Lerp(_WinkRange.x, _WinkRange.y, _WinkAnimation.Evaluate(phase));

            _EyeLeft.SetHeight(wink);
            _EyeRight.SetHeight(wink);

            yield return 0;
        }
    }

    private IEnumerator AnimatePop(bool left, bool right)
    {
        float phase = 0;

        while (phase < 1)
        {
            phase = CUtils.UpdateProgress(phase, _PopTime);

            // Width, height and eyebrow all follow one curve value, so they peak together.
            float popWidth = Mathf.Lerp(_PopRangeWidth.x, _PopRangeWidth.y, _PopAnimation.Evaluate(phase));
            float popHeight = Mathf.Lerp(_PopRangeHeight.x, _PopRangeHeight.y, _PopAnimation.Evaluate(phase));
            float eyebrowHeight = Mathf.Lerp(_PopEyebrowRange.x, _PopEyebrowRange.y, _PopAnimation.Evaluate(phase));

            if (left)
            {
                _EyeLeft.SetSize(popWidth, popHeight);
                // The last frame leaves the eyebrow at the offset for the curve's end value.
                _EyebrowLeft.transform.localPosition = _EyebrowLeftPosition.AddToY(eyebrowHeight);
            }

            if (right)
            {
                _EyeRight.SetSize(popWidth, popHeight);
                _EyebrowRight.transform.localPosition = _EyebrowRightPosition.AddToY(eyebrowHeight);
            }

            yield return 0;
        }
    }

    private IEnumerator AnimateMumble()
    {
        float phase = 0;

        while (phase < 1)
        {
            phase = CUtils.UpdateProgress(phase, _MumbleTime);

            float angle = Mathf.Lerp(_MumbleMustacheRange.x, _MumbleMustacheRange.y, _MumbleAnimation.Evaluate(phase));
            _MustacheLeft.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            // Opposite axes make the two halves turn in mirror image.
            _MustacheRight.transform.localRotation = Quaternion.AngleAxis(angle, -Vector3.forward);

            yield return 0;
        }
    }

    public IEnumerator AnimateMustachePump()
    {
        float phase = 0;

        float leftRandom = CUtils.Random(_MustachePumpRandom);
        float rightRandom = CUtils.Random(_MustachePumpRandom);

        while (phase < 1)
        {
            phase = CUtils.UpdateProgress(phase, _MustachePumpTime);

            float angle = CUtils.Lerp(_MustachePumpRange, _MustachePump.Evaluate(phase));
            // With angle 10 and multipliers 0.8 and 1.2, the left half turns 8 degrees and the
            // right 12 degrees the mirrored way.
            _MustacheLeft.transform.localRotation = Quaternion.AngleAxis(angle * leftRandom, Vector3.forward);
            _MustacheRight.transform.localRotation = Quaternion.AngleAxis(angle * rightRandom, -Vector3.forward);

            yield return 0;
        }
    }

    public void SetIdle(bool idle)
    {
        _Idle = idle;

        // Arming draws fresh delays for all three timers; disarming freezes them until the next
        // arming redraws them.
        if (_Idle)
        {
            _IdleWinkTimer = CUtils.Random(_IdleWinkRandomTimer);
            _IdlePopTimer = CUtils.Random(_IdlePopRandomTimer);
            _IdleMumbleTimer = CUtils.Random(_IdleMumbleRandomTimer);
        }
    }

    public void DoPop(bool left, bool right)
    {
        // Both coroutines run at once, and the pump can overlap a mumble that is also writing the
        // mustache.
        StartCoroutine(AnimatePop(left, right));
        StartCoroutine(AnimateMustachePump());
    }
}
