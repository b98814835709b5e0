/*
 * Moves two cubes back and forth forever by the same relative offset. One cube uses the Transform
 * shortcut and the other uses the generic getter/setter tween, so the two approaches produce the
 * same motion.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    /// <summary>
    /// Both must be assigned in the Inspector, because Start tweens them without null checks.
    /// </summary>
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        // Initialize DOTween
        // Parameter 1: whether to recycle Tweeners
        // Parameter 2: whether to use safe mode
        // Parameter 3: log behaviour
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // This method will move the cubeA Transform relatively (and return a reference to the Tween)
        // and loop indefinitely
        cubeA.DOMove(new Vector3(-2f, 2f, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);

        // This method will move the cubeB Transform relatively (and return a reference to the Tween)
        // by animating its 'position' property and loop indefinitely
        DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2f, 2f, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);
    }
}
