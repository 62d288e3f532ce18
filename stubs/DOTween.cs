// Stand-in for DOTween (Tween, DOTween.To, DOTweenAnimation): a tween runs over its duration on the frame tick.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        readonly float _duration;
        readonly Action<float> _apply;
        readonly List<TaskCompletionSource> _onComplete = new List<TaskCompletionSource>(), _onRewind = new List<TaskCompletionSource>();
        float _position;
        bool _playing, _backwards;

        internal Tween(float duration, Action<float> apply)
        {
            _duration = duration;
            _apply = apply;
            running.Add(this);
        }

        public Tween Play()
        {
            _playing = true;
            return this;
        }

        public void PlayBackwards()
        {
            _backwards = true;
            _playing = true;
        }

        public void Restart()
        {
            _backwards = false;
            Goto(0f, true);
        }

        public void Complete()
        {
            Goto(_duration);
            Fire(_onComplete);
        }

        public void Rewind()
        {
            Goto(0f);
            Fire(_onRewind);
        }

        public void Goto(float to, bool andPlay = false)
        {
            _position = Math.Clamp(to, 0f, _duration);
            _apply?.Invoke(_duration > 0f ? _position / _duration : 1f);
            _playing = andPlay;
        }

        public float Duration() => _duration;

        internal void Kill() => running.Remove(this);

        internal Task Await(bool rewind)
        {
            var done = new TaskCompletionSource();
            (rewind ? _onRewind : _onComplete).Add(done);
            return done.Task;
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (var tween in running.ToArray())
            {
                if (!tween._playing) continue;
                tween.Goto(tween._position + (tween._backwards ? -deltaTime : deltaTime), true);
                if (tween._backwards ? tween._position > 0f : tween._position < tween._duration) continue;
                // A finished tween stays in the running list, unlike DOTween, which by default
                // kills a tween when it completes.
                tween._playing = false;
                Fire(tween._backwards ? tween._onRewind : tween._onComplete);
            }
        }

        static void Fire(List<TaskCompletionSource> awaiting)
        {
            var done = awaiting.ToArray();
            awaiting.Clear();
            foreach (var source in done) source.SetResult();
        }
    }

    public static class DOTween
    {
        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = getter();
            // Interpolates linearly from the start value, unlike DOTween, whose default ease is
            // OutQuad.
            return new Tween(duration, t => setter(start + (endValue - start) * t)).Play();
        }
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        [NonSerialized] public Tween tween;

        public void CreateTween(bool regenerateIfExists = false, bool andPlay = true)
        {
            if (tween != null && !regenerateIfExists) return;
            tween?.Kill();
            // This tween only keeps time and animates nothing, unlike DOTweenAnimation, which
            // tweens the target set on the component.
            tween = new Tween(duration, null);
            if (andPlay) tween.Play();
        }

        public List<Tween> GetTweens()
        {
            var tweens = new List<Tween>();
            foreach (var animation in gameObject.GetComponents<DOTweenAnimation>())
            {
                animation.CreateTween(false, false);
                tweens.Add(animation.tween);
            }

            return tweens;
        }
    }
}
