/*
 * Wraps a DOTweenAnimation's playback in awaitable UniTasks, forward or backward. The single-tween
 * methods build the main tween on demand and can finish it at once, while the all-tweens methods
 * collect one wait per tween and resolve when the last one ends.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine.Pool;

public static class DOTweenExtensions
{
    public static async UniTask PlayAsync(this DOTweenAnimation animation, bool instant = false)
    {
        animation.CreateTween(false, true);
        animation.tween.Play();
        // The wait is taken before the optional Complete call, so it is already listening when an
        // instant call finishes the tween.
        var task = animation.tween.AwaitForComplete();
        if (instant) animation.tween.Complete();
        await task;
    }

    public static async UniTask PlayAllAsync(this DOTweenAnimation animation)
    {
        using var _ = CollectionPool<List<UniTask>, UniTask>.Get(out var tasks);
        foreach (var t in animation.GetTweens())
        {
            t.Restart();
            tasks.Add(t.AwaitForComplete());
        }

        await UniTask.WhenAll(tasks);
    }

    public static async UniTask PlayBackwardsAsync(this DOTweenAnimation animation, bool instant = false)
    {
        if (animation.tween == null)
        {
            animation.CreateTween(false, true);
            // A new tween sits at its start, so jumping to its full duration gives the backward
            // play a span to rewind through.
            animation.tween.Goto(animation.tween.Duration(), true);
        }

        animation.tween.PlayBackwards();
        var task = animation.tween.AwaitForRewind();
        if (instant) animation.tween.Rewind();
        await task;
    }

    public static async UniTask PlayBackwardsAll(this DOTweenAnimation animation)
    {
        using var _ = CollectionPool<List<UniTask>, UniTask>.Get(out var tasks);
        foreach (var t in animation.GetTweens())
        {
            t.PlayBackwards();
            tasks.Add(t.AwaitForRewind());
        }

        await UniTask.WhenAll(tasks);
    }
}
