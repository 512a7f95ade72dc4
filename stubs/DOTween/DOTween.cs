// Stand-in for DOTween (DG.Tweening, Demigiant's tween engine; the library isn't available here):
// tweens and sequences are advanced every frame by Time.deltaTime from a hidden "[DOTween]" object,
// with DOTween's ease curves, delays, loops (Restart/Yoyo), From, callbacks, Kill and DOKill.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The ease curves the game names, in DOTween's order.</summary>
    public enum Ease
    {
        /// <summary>
        /// Only these eases exist here. DOTween's Ease also has InCubic, InQuart, the Quint, Expo
        /// and Bounce families, InElastic, InBack, Flash and more.
        /// </summary>
        Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutCubic, InOutCubic,
        OutQuart, InOutQuart, InCirc, OutCirc, InOutCirc, OutElastic, OutBack, InOutBack
    }

    public enum LoopType
    {
        /// <summary>
        /// DOTween also has LoopType.Incremental, which this stub lacks.
        /// </summary>
        Restart, Yoyo
    }

    public enum PathType
    {
        Linear, CatmullRom
    }

    public enum PathMode
    {
        /// <summary>
        /// DOTween's PathMode also has Ignore, TopDown2D and Sidescroller2D. Here Full3D is the
        /// only value, and DOLocalPath never reads it.
        /// </summary>
        Full3D
    }

    /// <summary>Fast: each axis turns the short way (at most 180 degrees).</summary>
    public enum RotateMode
    {
        /// <summary>
        /// DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and LocalAxisAdd; only Fast
        /// exists here.
        /// </summary>
        Fast
    }

    /// <summary>
    /// A tween or sequence. Its position runs from 0 to duration × loops after the delay; the first
    /// update after the delay reads the start value (Startup) and calls OnStart.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>
        /// Unlike DOTween's Tween, this one has no public Pause, Play, Restart, Complete or
        /// timeScale; a tween runs from creation until it ends or is killed.
        /// </summary>
        internal object id;
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsedDelay;
        internal bool delayComplete;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true;
        internal bool autoKill = true;
        internal Sequence parent;
        internal bool startupDone;
        internal bool started;
        internal float fullPosition;
        internal int completedLoops;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        /// <summary>Delay and loops can't change once the tween started or was nested.</summary>
        internal bool CreationLocked { get { return startupDone || parent != null; } }

        internal abstract void Startup();

        /// <summary>Shows the state at a position inside one loop (0..duration).</summary>
        internal abstract void Render(float position);

        /// <summary>Called when a Restart loop begins again from its start.</summary>
        internal virtual void BeginLoop()
        {
        }

        internal void Advance(float deltaTime)
        {
            if (!delayComplete)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay) return;
                deltaTime = elapsedDelay - delay;
                delayComplete = true;
            }
            Goto(fullPosition + deltaTime);
        }

        /// <summary>
        /// Moves forward to a position over all loops, rendering every loop end it passes, and calls
        /// OnStart, OnStepComplete, OnUpdate and OnComplete in DOTween's order.
        /// </summary>
        internal void Goto(float to)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (!started)
            {
                started = true;
                if (!Call(onStart)) return;
            }
            float full = loops < 0 ? float.PositiveInfinity : duration * loops;
            bool completes = to >= full;
            if (completes) to = full;
            int newLoops = completes ? loops : (duration > 0 ? Math.Min((int)(to / duration), int.MaxValue - 1) : 0);
            while (completedLoops < (completes ? loops - 1 : newLoops))
            {
                RenderLoop(completedLoops, duration);
                completedLoops++;
                if (!Call(onStepComplete)) return;
                if (loopType == LoopType.Restart || this is Sequence) BeginLoop();
                if (!active) return;
            }
            if (completes)
            {
                RenderLoop(loops - 1, duration);
                completedLoops = loops;
            }
            else
            {
                RenderLoop(completedLoops, to - completedLoops * duration);
            }
            fullPosition = to;
            if (!active || !Call(onUpdate)) return;
            if (completes)
            {
                if (!Call(onStepComplete) || !Call(onComplete)) return;
                if (autoKill && parent == null) DoKill(false);
            }
        }

        void RenderLoop(int loop, float position)
        {
            // A Sequence never plays backwards here, so SetLoops with LoopType.Yoyo on a Sequence
            // repeats like Restart. DOTween plays every other loop of a Yoyo sequence in reverse.
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1 && !(this is Sequence);
            Render(backwards ? duration - position : position);
        }

        /// <summary>Back to the start of the first loop (a nested tween when its sequence restarts).</summary>
        internal void Rewind()
        {
            fullPosition = 0;
            completedLoops = 0;
            BeginLoop();
            Render(0);
        }

        internal bool Call(TweenCallback callback)
        {
            if (callback != null)
            {
                // DOTween's safe mode: an error inside a callback is logged and the tween goes on.
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e);
                }
            }
            return active;
        }

        /// <summary>Kills the tween (and what it holds); with complete, it first jumps to its end.</summary>
        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete && loops >= 0)
            {
                delayComplete = true;
                Goto(duration * loops);
            }
            Deactivate();
        }

        internal virtual void Deactivate()
        {
            active = false;
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Turns a TO tween into a FROM tween: the target jumps to the end value now.</summary>
        internal abstract void SetFrom();
    }

    /// <summary>A timeline of tweens, intervals and callbacks. Nested tweens are driven by it.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public Tween tween;
            public TweenCallback callback;
            public float start;
            public float end;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsertTime;
        float position;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal Sequence DoInsert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.parent != null || startupDone) return this;
            DOTween.Detach(t);
            t.parent = this;
            // The nested tween's delay becomes an interval before it.
            atPosition += t.delay;
            lastInsertTime = atPosition;
            t.delay = 0;
            t.delayComplete = true;
            if (t.loops < 0) t.loops = 1;
            float end = atPosition + t.duration * t.loops;
            items.Add(new Item { tween = t, start = atPosition, end = end });
            if (end > duration) duration = end;
            return this;
        }

        internal Sequence DoAppend(Tween t)
        {
            return DoInsert(duration, t);
        }

        internal Sequence DoJoin(Tween t)
        {
            return DoInsert(lastInsertTime, t);
        }

        internal Sequence DoAppendCallback(TweenCallback callback)
        {
            if (!startupDone) items.Add(new Item { callback = callback, start = duration, end = duration });
            return this;
        }

        internal Sequence DoAppendInterval(float interval)
        {
            if (!startupDone) duration += interval;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float to)
        {
            // The sequence's own ease maps its time; its nested parts only move forward.
            if (ease != Ease.Linear && duration > 0 && to < duration)
            {
                to = Mathf.Clamp(duration * EaseCalc.Evaluate(ease, to / duration), 0, duration);
            }
            if (to < position) to = position;
            position = to;
            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];
                if (item.done || item.start > to) continue;
                item.done = to >= item.end;
                if (item.tween != null)
                {
                    item.tween.Goto(Math.Min(to, item.end) - item.start);
                }
                else
                {
                    Call(item.callback);
                }
                if (!active) return;
            }
        }

        /// <summary>Rewinds the nested tweens, last first, so each property gets its first start value.</summary>
        internal override void BeginLoop()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Item item = items[i];
                if (item.tween != null && item.tween.startupDone) item.tween.Rewind();
                item.done = false;
            }
            position = 0;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].tween != null) items[i].tween.Deactivate();
            }
        }
    }

    /// <summary>The tween engine: creates tweens and sequences, and kills them by id or target.</summary>
    public static class DOTween
    {
        /// <summary>
        /// DOTween's static Init, KillAll, PauseAll, PlayAll and similar controls are absent here;
        /// tweens can only be created, updated and killed.
        /// </summary>
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        /// <summary>
        /// Only float, Vector2 and Vector4 getter/setter overloads exist here. DOTween also has To
        /// overloads for Vector3, Color, Quaternion, int, string and others.
        /// </summary>
        public static TweenerCore<float, float, Plugins.Options.FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make<float, float, Plugins.Options.FloatOptions>(null, getter, setter, endValue, duration, v => v, EaseCalc.Lerp);
        }

        public static TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make<Vector2, Vector2, Plugins.Options.VectorOptions>(null, getter, setter, endValue, duration, v => v, EaseCalc.Lerp);
        }

        public static TweenerCore<Vector4, Vector4, Plugins.Options.VectorOptions> To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
        {
            return Make<Vector4, Vector4, Plugins.Options.VectorOptions>(null, getter, setter, endValue, duration, v => v, EaseCalc.Lerp);
        }

        /// <summary>A virtual tween: calls setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        /// <summary>Kills every running tween whose id or target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)))
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static TweenerCore<T1, T2, TPlugOptions> Make<T1, T2, TPlugOptions>(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2> read, Func<T2, T2, float, T1> evaluate) where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> t = new TweenerCore<T1, T2, TPlugOptions>(getter, setter, endValue, read, evaluate);
            t.target = target;
            t.duration = duration;
            Add(t);
            return t;
        }

        static void Add(Tween t)
        {
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        /// <summary>A tween put into a sequence is no longer updated on its own.</summary>
        internal static void Detach(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                // A tween whose target was destroyed is killed without callbacks.
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.Deactivate();
                    continue;
                }
                t.Advance(deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Only Append, Join, AppendCallback and AppendInterval are offered. DOTween's Sequence
        /// also has Insert, Prepend, PrependInterval, InsertCallback and PrependCallback.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.DoAppend(t);
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            return s.DoJoin(t);
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return s.DoAppendCallback(callback);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            return s.DoAppendInterval(interval);
        }

        public static T From<T>(this T t) where T : Tweener
        {
            if (t.active && !t.CreationLocked) t.SetFrom();
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.CreationLocked) t.delay = delay;
            return t;
        }

        /// <summary>
        /// DOTween also offers SetEase with an overshoot or amplitude and period, and SetEase with
        /// an AnimationCurve. Here only the plain ease is set, with EaseCalc's fixed overshoot and
        /// period.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        /// <summary>-1 (or int.MaxValue) loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t.CreationLocked) return t;
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>
        /// snapping is ignored here and in every shortcut below. In DOTween it rounds the tweened
        /// values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<Vector3, Vector3, Plugins.Options.VectorOptions>(target, () => target.position, x => target.position = x, endValue, duration, v => v, EaseCalc.Lerp);
        }

        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<Vector3, Vector3, Plugins.Options.VectorOptions>(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, v => v, EaseCalc.Lerp);
        }

        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<Vector3, Vector3, Plugins.Options.VectorOptions>(target, () => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0, 0), duration, v => v,
                (s, e, k) => { Vector3 p = target.localPosition; p.x = EaseCalc.Lerp(s.x, e.x, k); return p; });
        }

        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<Vector3, Vector3, Plugins.Options.VectorOptions>(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0, endValue, 0), duration, v => v,
                (s, e, k) => { Vector3 p = target.localPosition; p.y = EaseCalc.Lerp(s.y, e.y, k); return p; });
        }

        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, Plugins.Options.VectorOptions>(target, () => target.localScale, x => target.localScale = x, endValue, duration, v => v, EaseCalc.Lerp);
        }

        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, Plugins.Options.VectorOptions>(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, 0, 0), duration, v => v,
                (s, e, k) => { Vector3 p = target.localScale; p.x = EaseCalc.Lerp(s.x, e.x, k); return p; });
        }

        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, Plugins.Options.VectorOptions>(target, () => target.localScale, x => target.localScale = x, new Vector3(0, endValue, 0), duration, v => v,
                (s, e, k) => { Vector3 p = target.localScale; p.y = EaseCalc.Lerp(s.y, e.y, k); return p; });
        }

        public static TweenerCore<Quaternion, Vector3, Plugins.Options.QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Make<Quaternion, Vector3, Plugins.Options.QuaternionOptions>(target, () => target.rotation, x => target.rotation = x, endValue, duration, q => q.eulerAngles, EaseCalc.Rotate);
        }

        public static TweenerCore<Quaternion, Vector3, Plugins.Options.QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Make<Quaternion, Vector3, Plugins.Options.QuaternionOptions>(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, q => q.eulerAngles, EaseCalc.Rotate);
        }

        /// <summary>
        /// Moves through the waypoints starting from the current local position, along a Catmull-Rom
        /// curve (or straight lines), at an even speed over the whole path.
        /// </summary>
        public static TweenerCore<Vector3, Plugins.Core.PathCore.Path, Plugins.Options.PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // resolution, pathMode and gizmoColor are not read here, and each segment is always
            // measured in 10 steps. DOTween uses resolution to subdivide curved paths and
            // gizmoColor to draw the path in the Scene view.
            Plugins.Core.PathCore.Path p = new Plugins.Core.PathCore.Path(pathType, path);
            return DOTween.Make<Vector3, Plugins.Core.PathCore.Path, Plugins.Options.PathOptions>(target, () => target.localPosition, x => target.localPosition = x, p, duration,
                start => p.Begin(start), (s, e, k) => e.GetPoint(k));
        }

        /// <summary>
        /// Jumps to endValue with numJumps hops of jumpPower height; a sequence eased OutQuad as
        /// DOTween's own.
        /// </summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            numJumps = Math.Max(1, numJumps);
            Vector3 start = Vector3.zero;
            bool begun = false;
            Tweener hop = DOTween.To(k =>
            {
                if (!begun)
                {
                    begun = true;
                    start = target.localPosition;
                }
                float jump = k * numJumps;
                float u = jump - Math.Min((int)jump, numJumps - 1);
                Vector3 p = EaseCalc.Lerp(start, endValue, k);
                p.y += jumpPower * EaseCalc.Evaluate(Ease.OutQuad, u < 0.5f ? u * 2 : (1 - u) * 2);
                target.localPosition = p;
            }, 0f, 1f, duration).SetEase(Ease.Linear);
            Sequence s = DOTween.Sequence().DoAppend(hop).SetEase(Ease.OutQuad);
            s.target = target;
            return s;
        }
    }

    public static class ShortcutExtensions46
    {
        public static TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<Vector2, Vector2, Plugins.Options.VectorOptions>(target, () => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(endValue, 0), duration, v => v,
                (s, e, k) => { Vector2 p = target.anchoredPosition; p.x = EaseCalc.Lerp(s.x, e.x, k); return p; });
        }

        public static TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<Vector2, Vector2, Plugins.Options.VectorOptions>(target, () => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0, endValue), duration, v => v,
                (s, e, k) => { Vector2 p = target.anchoredPosition; p.y = EaseCalc.Lerp(s.y, e.y, k); return p; });
        }

        public static TweenerCore<float, float, Plugins.Options.FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make<float, float, Plugins.Options.FloatOptions>(target, () => target.alpha, x => target.alpha = x, endValue, duration, v => v, EaseCalc.Lerp);
        }

        /// <summary>Fades the alpha of an Image, Text or any other Graphic; the other channels stay.</summary>
        public static TweenerCore<Color, Color, Plugins.Options.ColorOptions> DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration)
        {
            return DOTween.Make<Color, Color, Plugins.Options.ColorOptions>(target, () => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration, v => v,
                (s, e, k) => { Color c = target.color; c.a = EaseCalc.Lerp(s.a, e.a, k); return c; });
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// A tweener of a T1 value through its getter and setter, toward a T2 end value. The start value
    /// is read when the tween starts (after its delay); at the end the setter gets the exact end value.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        /// <summary>
        /// DOTween's TweenerCore also exposes changeValue, plugOptions and ChangeEndValue,
        /// ChangeStartValue and ChangeValues, none of which exist here.
        /// </summary>
        public T2 startValue;
        public T2 endValue;
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, T2> read;
        readonly Func<T2, T2, float, T1> evaluate;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, Func<T1, T2> read, Func<T2, T2, float, T1> evaluate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.read = read;
            this.evaluate = evaluate;
        }

        internal override void Startup()
        {
            startValue = read(getter());
        }

        internal override void SetFrom()
        {
            startupDone = true;
            T2 current = read(getter());
            startValue = endValue;
            endValue = current;
            Render(0);
        }

        internal override void Render(float position)
        {
            float k = position >= duration ? 1f : EaseCalc.Evaluate(ease, position / duration);
            // DOTween's safe mode: a setter that fails (its target is gone) kills the tween.
            try
            {
                setter(evaluate(startValue, endValue, k));
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween's target failed and the tween was killed > " + e.Message);
                Deactivate();
                if (parent != null) parent.Deactivate();
            }
        }
    }

    /// <summary>The hidden object whose Update runs every tween.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Every tween is driven from this Update with scaled Time.deltaTime. DOTween's SetUpdate
        /// also allows late, fixed, manual and time-scale-independent updates.
        /// </summary>
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    /// <summary>DOTween's ease equations (overshoot 1.70158, elastic period 0.3) and exact-end lerps.</summary>
    internal static class EaseCalc
    {
        const float Overshoot = 1.70158f;
        const float HalfPi = (float)(Math.PI / 2);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -0.5f * ((2 * t - 1) * (2 * t - 3) - 1);
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.InOutCubic: t *= 2; if (t < 1) return 0.5f * t * t * t; t -= 2; return 0.5f * (t * t * t + 2);
                case Ease.OutQuart: t -= 1; return -(t * t * t * t - 1);
                case Ease.InOutQuart: t *= 2; if (t < 1) return 0.5f * t * t * t * t; t -= 2; return -0.5f * (t * t * t * t - 2);
                case Ease.InCirc: return -((float)Math.Sqrt(1 - t * t) - 1);
                case Ease.OutCirc: t -= 1; return (float)Math.Sqrt(1 - t * t);
                case Ease.InOutCirc:
                    t *= 2;
                    if (t < 1) return -0.5f * ((float)Math.Sqrt(1 - t * t) - 1);
                    t -= 2;
                    return 0.5f * ((float)Math.Sqrt(1 - t * t) + 1);
                case Ease.OutElastic:
                    if (t <= 0) return 0;
                    if (t >= 1) return 1;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * (2 * Math.PI) / 0.3f) + 1);
                case Ease.OutBack: t -= 1; return t * t * ((Overshoot + 1) * t + Overshoot) + 1;
                case Ease.InOutBack:
                    float s = Overshoot * 1.525f;
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
                    t -= 2;
                    return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                default: return -t * (t - 2); // OutQuad, DOTween's default ease
            }
        }

        internal static float Lerp(float a, float b, float k)
        {
            return k == 1f ? b : a + (b - a) * k;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float k)
        {
            return new Vector2(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));
        }

        internal static Vector4 Lerp(Vector4 a, Vector4 b, float k)
        {
            return new Vector4(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k), Lerp(a.w, b.w, k));
        }

        /// <summary>RotateMode.Fast: each Euler axis takes the short way round.</summary>
        internal static Quaternion Rotate(Vector3 start, Vector3 end, float k)
        {
            if (k == 1f) return Quaternion.Euler(end);
            return Quaternion.Euler(new Vector3(start.x + Short(end.x - start.x) * k, start.y + Short(end.y - start.y) * k, start.z + Short(end.z - start.z) * k));
        }

        static float Short(float angle)
        {
            angle %= 360;
            if (angle > 180) return angle - 360;
            if (angle < -180) return angle + 360;
            return angle;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// The option structs are empty here. In DOTween they carry settings such as snapping and axis
    /// constraints.
    /// </summary>
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct PathOptions
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>A path through waypoints, from the position the tween starts at.</summary>
    public class Path
    {
        readonly PathType type;
        readonly Vector3[] waypoints;
        Vector3[] points;
        float[] lengths;
        float totalLength;

        internal Path(PathType type, Vector3[] waypoints)
        {
            this.type = type;
            this.waypoints = waypoints;
        }

        /// <summary>Puts the start position in front of the waypoints and measures each segment.</summary>
        internal Path Begin(Vector3 start)
        {
            // A waypoint equal to the point before it (e.g. the start itself) is left out.
            List<Vector3> list = new List<Vector3> { start };
            foreach (Vector3 wp in waypoints)
            {
                if (wp != list[list.Count - 1]) list.Add(wp);
            }
            points = list.ToArray();
            lengths = new float[points.Length - 1];
            totalLength = 0;
            for (int i = 0; i < lengths.Length; i++)
            {
                // Each segment is measured in 10 steps along its curve.
                Vector3 prev = points[i];
                for (int step = 1; step <= 10; step++)
                {
                    Vector3 p = Segment(i, step / 10f);
                    lengths[i] += (p - prev).magnitude;
                    prev = p;
                }
                totalLength += lengths[i];
            }
            return this;
        }

        internal Vector3 GetPoint(float k)
        {
            if (k >= 1f || totalLength <= 0) return points[points.Length - 1];
            float distance = Mathf.Max(0, k) * totalLength;
            for (int i = 0; i < lengths.Length; i++)
            {
                if (distance <= lengths[i] && lengths[i] > 0) return Segment(i, distance / lengths[i]);
                distance -= lengths[i];
            }
            return points[points.Length - 1];
        }

        Vector3 Segment(int i, float t)
        {
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            if (type == PathType.Linear) return p1 + (p2 - p1) * t;
            Vector3 p0 = i > 0 ? points[i - 1] : p1 + (p1 - p2);
            Vector3 p3 = i + 2 < points.Length ? points[i + 2] : p2 + (p2 - p1);
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
        }
    }
}
