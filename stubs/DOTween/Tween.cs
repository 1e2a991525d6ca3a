// Stand-in for DOTween's tween classes (no Unity here): tweens, sequences and the manager that advances them on the
// Engine loop's game time (Engine.OnFrame, Time.deltaTime), firing OnStart, OnUpdate and OnComplete as DOTween does.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset = 0, Linear = 1, OutQuad = 6, OutCubic = 9 }
    public enum LoopType { Restart = 0, Yoyo = 1 }
    public enum RotateMode { Fast = 0, FastBeyond360 = 1 }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay;
        internal float position;             // time since the tween was created, delay included
        internal int loops = 1;              // -1 = until killed
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool started, completed, killed;
        internal Sequence parent;            // set when nested: the sequence drives it
        internal TweenCallback onStart, onUpdate, onComplete;

        internal Tween() { DOTween.Register(this); }

        internal virtual void Startup() { }
        internal abstract void Evaluate(float timeInLoop);

        // Length when nested in a sequence (an endless loop counts once there).
        internal float Span { get { return delay + duration * Math.Max(1, loops); } }

        // Moves the tween to `p` seconds after its creation and fires the callbacks that this reaches.
        internal void Goto(float p)
        {
            position = p;
            if (killed) return;
            if (p < delay) { completed = false; return; }
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null) onStart();
                if (killed) return;
            }
            float t = p - delay;
            bool done;
            int loop;
            float inLoop;
            if (duration <= 0f) { done = true; loop = Math.Max(loops, 1) - 1; inLoop = 0f; }
            else if (loops >= 0 && t >= duration * loops) { done = true; loop = loops - 1; inLoop = duration; }
            else { done = false; loop = (int)(t / duration); inLoop = t - loop * duration; }
            if (done && completed) return;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) inLoop = duration - inLoop;
            Evaluate(inLoop);
            if (onUpdate != null) onUpdate();
            if (killed) return;
            if (!done) { completed = false; return; }
            completed = true;
            if (onComplete != null) onComplete();
        }

        internal void DoKill(bool complete)
        {
            if (killed || parent != null) return;
            if (complete && !completed)
            {
                if (loops < 0) loops = 1;
                Goto(Math.Max(position, Span));
            }
            killed = true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal bool fromSet;
        internal abstract void MakeFrom();
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { lastStart = duration; return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(lastStart, t); }
        public Sequence AppendInterval(float interval) { duration += Math.Max(0f, interval); return this; }

        internal Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.killed || t.parent != null) return this;
            t.parent = this;
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.Span);
            return this;
        }

        internal override void Evaluate(float timeInLoop)
        {
            foreach (var item in items)
                if (!DOTween.TargetGone(item.Value)) item.Value.Goto(timeInLoop - item.Key);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // One value moved from startValue to endValue (T1 and T2 are the same type here).
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        internal readonly Func<T2> read;
        internal readonly Action<T2> write;
        readonly Func<T2, T2, float, T2> lerp;

        internal TweenerCore(object target, Func<T2> read, Action<T2> write, T2 endValue, float duration, Func<T2, T2, float, T2> lerp)
        {
            this.target = target;
            this.read = read;
            this.write = write;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
            this.lerp = lerp;
        }

        internal override void Startup() { if (!fromSet) startValue = read(); }

        internal override void Evaluate(float timeInLoop)
        {
            float f = duration > 0f ? timeInLoop / duration : 1f;
            write(lerp(startValue, endValue, DOTween.EaseValue(ease, f)));
        }

        // FROM tween: goes from the end value to the value the target has now, starting at once.
        internal override void MakeFrom()
        {
            T2 now = read();
            startValue = endValue;
            endValue = now;
            fromSet = true;
            write(startValue);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}
