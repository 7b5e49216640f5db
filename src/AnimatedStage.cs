/*
 * Keeps the stage Animator disabled until the owning player's stage starts, then enables it;
 * pausing and resuming switch the same Animator off and on.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AnimatedStage : StageMechanic
{
    private Animator _animator;
    void Awake()
    {
        _animator = GetComponent<Animator>();
    }
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        _animator.enabled = false;
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        // Suspends the coroutine until that player's run controller reports that the stage has
        // started.
        yield return new WaitForStageStart(playerIndex);
        _animator.enabled = true;
    }

    protected override void PauseImplementation()
    {
        _animator.enabled = false;
    }

    protected override void ResumeImplementation()
    {
        _animator.enabled = true;
    }
}
