/*
 * A brick that swings left and right until it is cut. Cut splits it at local x = 0 into up to two
 * pieces and scores perfect cuts. It then waits for the pieces to animate, passes the imbalance to
 * the guy and respawns the brick. Shared prefabs, targets and counters come from the inherited
 * _GameLogic. CBrickShape measures how a shape's area divides at a vertical line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CBrick : CInteractionBase
{
    [Serializable]
    public class CBrickShape
    {
        public Vector3[] _Vertices;

        /// <summary>
        /// Reads the vertices as pairs that share an x and differ in y. The strip between
        /// consecutive pairs is treated as a trapezoid, and the strip the line crosses is split at
        /// the line. The result is the share of area left of x. For a 2×1 rectangle with pairs at
        /// x=0 and x=2 and x=0.5: left area 0.5, right area 1.5, result 0.25.
        /// </summary>
        public float GetBalance(float x)
        {
            var leftArea = 0f;
            var rightArea = 0f;
            var crossed = false;
           
            var prevLeft = _Vertices[0];
            var prevRight = _Vertices[1];
            // The first pass compares pair 0 with itself, so lengthX is 0 and it adds no area.
            for (var v = 0; v < _Vertices.Length; v += 2)
            {
                var left = _Vertices[v];
                var right = _Vertices[v + 1];

                var lengthX = left.x - prevLeft.x;
                var lengthTop = prevLeft.y - prevRight.y;
                var lengthBot = left.y - right.y; 

                if (!crossed && left.x >= x)
                {
                    var phase = (x - prevLeft.x) / lengthX;
                    var middle = Mathf.Lerp(lengthTop, lengthBot, phase);
                    leftArea += 0.5f * lengthX * phase * (lengthTop + middle);
                    rightArea += 0.5f * lengthX * (1f - phase) * (middle + lengthBot);
                    crossed = true;
                }
                else
                {
                    var area = 0.5f * lengthX * (lengthTop + lengthBot);
                    if (crossed)
                    {
                        rightArea += area;
                    }
                    else
                    {
                        leftArea += area;
                    }
                }
                prevLeft = left;
                prevRight = right;
            }
            return leftArea / (leftArea + rightArea);
        }
    }

    public FUISpriteBase _Body;
    public List<CBrickShape> _Shapes;

    /// <summary>
    /// _Period is the seconds taken by one sweep across; _Range is the farthest offset on either
    /// side.
    /// </summary>
    public float _Period;
    public float _Range;
    public float _Width;
    public float _Height;

    /// <summary>
    /// _Phase is the fraction of the current sweep; _Left marks a sweep running from +_Range to
    /// -_Range.
    /// </summary>
    float _Phase;
    bool _Left;

    void Start()
    {
        _Left = false;
        _Phase = 0.5f;
        _Body.SetSize(_Width, _Height);
    } 

    void Update()
    {
        if (_Body.gameObject.activeSelf)
        {
            _Phase += Time.deltaTime / _Period;
            // A loop rather than a single check, so a long frame covering several sweeps flips
            // direction and reports a bounce once for each sweep.
            while (_Phase >= 1f)
            {
                _Phase -= 1f;
                _Left = !_Left;
                _GameLogic.OnBrickBounce();
            }
            // For example, with _Phase 0.25 and _Left false, lerp gives -0.5, so x = -0.5·_Range.
            // The Start values (0.5, false) put the brick at x = 0.
            var phase = Mathf.Lerp(-1f, 1f, _Left ? 1f - _Phase : _Phase);
            transform.localPosition = transform.localPosition.WithX(_Range * phase);
        }
    }

    public IEnumerator Cut()
    {
        // A hidden body means a cut is already in progress, so repeat calls exit at once.
        if (!_Body.gameObject.activeSelf)
        {
            yield break;
        }

        var balance = 0f;
        CBrickPiece leftPiece = null;
        CBrickPiece rightPiece = null;
        var leftWidth = 0f;
        var rightWidth = 0f;

        // The brick spans the cut line when its centre is within half a width of 0. For example,
        // with _Width 2 and x 0.5: rightWidth 1.5, leftWidth 0.5, balance 0.25. A brick wholly to
        // one side gives a balance of ±0.5.
        if (transform.localPosition.x < _Width / 2f && transform.localPosition.x > -_Width / 2)
        {
            _GameLogic._Cut.Cut();

            rightWidth = transform.localPosition.x + _Width / 2;
            leftWidth = _Width - rightWidth;
            balance = 0.5f - leftWidth / _Width; 
        }
        else if (transform.localPosition.x > 0f)
        {
            rightWidth = _Width;
            balance = 0.5f;
        }
        else
        {
            leftWidth = _Width;
            balance = -0.5f;
        }

        if (leftWidth > 0f)
        { 
            leftPiece = Instantiate(_GameLogic._BrickPiecePrefab).GetComponent<CBrickPiece>();
            // The final argument is true only when the other side also produced a piece.
            leftPiece.Init(leftWidth, _Height, _GameLogic._LeftTarget, false, rightWidth > 0f);
            leftPiece.transform.parent = transform.parent;
            // Moves each piece's centre inward by half the missing width, so its outer edge lines
            // up with the brick's edge.
            leftPiece.transform.position = transform.position + Vector3.left * (_Width - leftWidth) / 2f;
        }

        if (rightWidth > 0f)
        {
            rightPiece = Instantiate(_GameLogic._BrickPiecePrefab).GetComponent<CBrickPiece>();
            rightPiece.Init(rightWidth, _Height, _GameLogic._RightTarget, true, leftWidth > 0f);
            rightPiece.transform.parent = transform.parent;
            rightPiece.transform.position = transform.position + Vector3.right * (_Width - rightWidth) / 2f;
        }

        // A cut counts as perfect when the absolute balance is within _PerfectCutDifference, and
        // only then does it add a perfect score.
        if (Mathf.Abs(balance) <= _GameLogic._PerfectCutDifference)
        {
            AudioController.Play("perfect");

            _GameLogic._PerfectText.Animate();
            _GameLogic.AddScore(true);
            _GameLogic.OnCut(true);
        }
        else
        {
            _GameLogic.OnCut(false);
        }

        // Hiding the body also stops the swing in Update until the respawn below.
        _Body.gameObject.SetActive(false);

        // A missing piece is replaced by a one-frame NoAnimation, so both yields always have a
        // coroutine to wait on.
        var leftCoroutine = leftPiece != null ? _GameLogic.StartCoroutine(leftPiece.Animate()) : StartCoroutine(NoAnimation());
        var rightCoroutine = rightPiece != null ? _GameLogic.StartCoroutine(rightPiece.Animate()) : StartCoroutine(NoAnimation());

        yield return leftCoroutine;
        yield return rightCoroutine;

        // The balance is applied only after both pieces have finished animating.
        _GameLogic._Guy.AddBalance(balance);
        _GameLogic.AddBrick();

        yield return new WaitForSeconds(_GameLogic._BrickAnimationDelay);

        // Respawns at one end of a sweep in a random direction. Calling Update at once places it
        // before the next frame: x = -_Range when _Left is false, +_Range when true.
        _Left = UnityEngine.Random.Range(0, 2) == 0;
        _Phase = 0f;
        _Body.gameObject.SetActive(true); 
        Update();
    }

    IEnumerator NoAnimation()
    {
        yield return 0;
    }
}
