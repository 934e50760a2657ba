/*
 * Runs a one-shot timer. StartCountdown adds the callback and starts a coroutine, which waits the
 * given seconds, invokes Finished and then removes this component.
 */
using UnityEngine;
using System.Collections;
using System;

public class CountDown : MonoBehaviour
{
    event Action Finished;

    public void StartCountdown(int seconds, Action OnFinished)
    {
        Finished += OnFinished;
        StartCoroutine(Count(seconds));
    }

    IEnumerator Count(int duration)
    {
        yield return new WaitForSeconds(duration);
        if (Finished != null)
        {
            Finished();
        }
        Destroy(this);
    }
}
