/*
 * Makes one target rise while turning, then flatten, while it moves sideways the whole time,
 * yoyoing four times.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        // Create a sequence, append some animations and loop it 4 times.
        Sequence sequence = DOTween.Sequence();
        // Duration() is read after the first three tweens are added, so it returns 2, and the X
        // move inserted at time 0 spans the whole sequence.
        sequence.Append(target.DOMoveY(2, 1))
            .Join(target.DORotate(new Vector3(0, 135, 0), 1, RotateMode.Fast))
            .Append(target.DOScaleY(0.2f, 1))
            .Insert(0, target.DOMoveX(4, sequence.Duration()).SetRelative())
            .SetLoops(4, LoopType.Yoyo);
    }
}
