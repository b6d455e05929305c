/*
 * Moves this object to a world position with a DOTween tween. When the tween completes, it waits
 * callActionDelay seconds, invokes the stored callback and destroys the GameObject. MoveTo must be
 * the entry point, because it stores both the delay and the callback that FinishedMovingSeq reads
 * later.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Template.Helpers
{
    /// <summary>
    ///     Moves toward the target position, fades out and destroys after selected time. 
    /// </summary>
    public class MoveAndDestroySelf : MonoBehaviour
    {
        float callActionDelay;
        Action actionCallBeforeDestroy;

        public void MoveTo(Vector3 targetPosition, Ease moveEase, float duration, Action actionBeforeDestroy, float callActionDelay)
        {
            // Added to the delegate, not assigned, so callbacks from repeated MoveTo calls all run
            // before destruction.
            actionCallBeforeDestroy += actionBeforeDestroy;
            // Overwritten on each call, so the latest delay applies.
            this.callActionDelay = callActionDelay;

            transform
                .DOMove(targetPosition, duration)
                .SetEase(moveEase)
                .OnComplete(FinishedMoving);
        }

        void FinishedMoving() => StartCoroutine(FinishedMovingSeq());

        IEnumerator FinishedMovingSeq()
        {
            // Starts counting only after the move tween has completed.
            yield return new WaitForSeconds(callActionDelay);

            if (actionCallBeforeDestroy != null)
                actionCallBeforeDestroy();

            Destroy(gameObject);
        }
    }
}
