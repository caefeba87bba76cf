// Stand-in for the uTools tween library: a tween moves its value from `from` to `to` over
// `duration` seconds of game time while it is enabled, then (played once) turns itself off and
// runs onFinished. A tween in the scene waits, disabled, for Play or enabled = true.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace uTools
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInBack, easeOutBack, easeInOutBack, punch, spring }
    public enum LoopStyle { Once, Loop, PingPong }
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }

    public abstract class uTweener : MonoBehaviour
    {
        public EaseType method = EaseType.linear;
        public LoopStyle loopStyle = LoopStyle.Once;
        public AnimationCurve animationCurve = new AnimationCurve();
        public float delay;
        public float duration = 1f;
        public bool ignoreTimeScale = true;
        public UnityEvent onFinished = new UnityEvent();

        float m_Factor;
        float m_Delayed;
        bool m_Forward = true;

        protected uTweener() { m_Enabled = false; }

        public float factor => m_Factor;
        public LoopStyle style { get => loopStyle; set => loopStyle = value; }

        public void ResetToBeginning()
        {
            m_Factor = m_Forward ? 0f : 1f;
            m_Delayed = 0f;
            Sample(m_Factor, false);
        }
        public void Play() => Play(true);
        public void Play(bool forward) { m_Forward = forward; enabled = true; }
        public void PlayForward() => Play(true);
        public void PlayReverse() => Play(false);
        public void Toggle() => Play(!m_Forward);
        public void Sample(float f, bool isFinished) { m_Factor = Mathf.Clamp01(f); OnUpdate(m_Factor, isFinished); }

        protected virtual void Update()
        {
            float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (m_Delayed < delay) { m_Delayed += dt; return; }
            float step = duration > 0f ? dt / duration : 1f;
            m_Factor += m_Forward ? step : -step;
            bool ended = false;
            if (loopStyle == LoopStyle.Loop) m_Factor = m_Factor > 1f ? m_Factor - 1f : m_Factor < 0f ? m_Factor + 1f : m_Factor;
            else if (loopStyle == LoopStyle.PingPong)
            {
                if (m_Factor > 1f) { m_Factor = 2f - m_Factor; m_Forward = false; }
                else if (m_Factor < 0f) { m_Factor = -m_Factor; m_Forward = true; }
            }
            else if (m_Factor >= 1f || m_Factor <= 0f) { m_Factor = Mathf.Clamp01(m_Factor); ended = true; }
            OnUpdate(m_Factor, ended);
            if (ended)
            {
                enabled = false;
                onFinished.Invoke();
            }
        }

        protected abstract void OnUpdate(float value, bool isFinished);
    }

    public abstract class uTweenValue<T> : uTweener
    {
        public T from;
        public T to;
        protected abstract T Lerp(float f);
    }

    public class uTweenAlpha : uTweenValue<float>
    {
        public Transform target;
        public bool includeChildren;
        public float alpha
        {
            get { var g = GetComponent<Graphic>(); return g != null ? g.color.a : 1f; }
            set
            {
                if (TryGetComponent<CanvasGroup>(out var grp)) { grp.alpha = value; return; }
                var g = GetComponent<Graphic>();
                if (g != null) { var c = g.color; c.a = value; g.color = c; }
            }
        }
        protected override float Lerp(float f) => Mathf.LerpUnclamped(from, to, f);
        protected override void OnUpdate(float value, bool isFinished) => alpha = Lerp(value);
    }

    public class uTweenColor : uTweenValue<Color>
    {
        public Transform target;
        public bool includeChildren;
        public Color color
        {
            get { var g = GetComponent<Graphic>(); return g != null ? g.color : Color.white; }
            set { var g = GetComponent<Graphic>(); if (g != null) g.color = value; }
        }
        protected override Color Lerp(float f) => Color.Lerp(from, to, f);
        protected override void OnUpdate(float value, bool isFinished) => color = Lerp(value);
    }

    public class uTweenPosition : uTweenValue<Vector3>
    {
        public RectTransform target;
        protected override Vector3 Lerp(float f) => Vector3.LerpUnclamped(from, to, f);
        protected override void OnUpdate(float value, bool isFinished) => (target != null ? target : transform).localPosition = Lerp(value);
    }

    public class uTweenScale : uTweenValue<Vector3>
    {
        public Transform target;
        protected override Vector3 Lerp(float f) => Vector3.LerpUnclamped(from, to, f);
        protected override void OnUpdate(float value, bool isFinished) => (target != null ? target : transform).localScale = Lerp(value);
    }

    public class uTweenRotation : uTweenValue<Vector3>
    {
        public Transform target;
        protected override Vector3 Lerp(float f) => Vector3.LerpUnclamped(from, to, f);
        protected override void OnUpdate(float value, bool isFinished) => (target != null ? target : transform).localEulerAngles = Lerp(value);
    }

    /// <summary>Tweens the RectTransform's sizeDelta.</summary>
    public class uTweenRect : uTweenValue<Vector2>
    {
        public RectTransform target;
        protected override Vector2 Lerp(float f) => Vector2.LerpUnclamped(from, to, f);
        protected override void OnUpdate(float value, bool isFinished) => ((RectTransform)(target != null ? target : transform)).sizeDelta = Lerp(value);
    }

    /// <summary>Tweens the Image's fillAmount.</summary>
    public class uTweenImage : uTweenValue<float>
    {
        protected override float Lerp(float f) => Mathf.LerpUnclamped(from, to, f);
        protected override void OnUpdate(float value, bool isFinished) { var i = GetComponent<Image>(); if (i != null) i.fillAmount = Lerp(value); }
    }

    /// <summary>Counts a number shown in the Text from `from` to `to`.</summary>
    public class uTweenNumber : uTweenValue<float>
    {
        protected override float Lerp(float f) => Mathf.LerpUnclamped(from, to, f);
        protected override void OnUpdate(float value, bool isFinished) { var t = GetComponent<Text>(); if (t != null) t.text = Mathf.RoundToInt(Lerp(value)).ToString(); }
    }

    /// <summary>Shakes the position within limitSize, then puts it back.</summary>
    public class uTweenShake : uTweener
    {
        public Vector3 limitSize = Vector3.one;
        Vector3 m_Origin;
        bool m_HasOrigin;
        protected override void OnUpdate(float value, bool isFinished)
        {
            if (!m_HasOrigin) { m_Origin = transform.localPosition; m_HasOrigin = true; }
            if (isFinished) { transform.localPosition = m_Origin; m_HasOrigin = false; return; }
            var s = 1f - value;
            transform.localPosition = m_Origin + new Vector3(UnityEngine.Random.Range(-limitSize.x, limitSize.x) * s, UnityEngine.Random.Range(-limitSize.y, limitSize.y) * s, 0f);
        }
    }

    public class uDragObject : MonoBehaviour, IDragHandler
    {
        public RectTransform target;
        public void OnDrag(PointerEventData eventData) { if (target != null) target.anchoredPosition += eventData.delta; }
    }
}
