// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons draw nothing, but an animation
// keeps time. It lasts AnimationLength seconds (scaled by timeScale) on the frame loop while its
// component is enabled and not frozen, and Start and Complete fire as the runtime fires them. The
// named events an animation's data holds (given to a SkeletonGraphic or a SkeletonAnimation as a
// scene value, since the skeleton data is not there) fire in their order, spread evenly over the
// animation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class EventData { public string Name { get; } public EventData(string name) { Name = name; } public int Int { get; set; } public float Float { get; set; } public string String { get; set; } }
    public class Event
    {
        public Event(float time, EventData data) { Time = time; Data = data; }
        public EventData Data { get; }
        public float Time { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
    }

    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
    }

    public class TrackEntry
    {
        internal float m_Delay;
        internal bool m_Completed;
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        public float AnimationEnd => Animation.Duration;
        public float Delay { get => m_Delay; set => m_Delay = value; }
        public float MixDuration { get; set; }
        public float Alpha { get; set; } = 1f;
        public bool IsComplete => TrackTime >= Animation.Duration;
        /// <summary>
        /// Interrupt and Dispose are never raised in this stub; the Spine runtime raises Interrupt
        /// when an entry is replaced and Dispose when it is freed.
        /// </summary>
        public event AnimationState.TrackEntryDelegate Start, End, Complete, Interrupt, Dispose;
        public event AnimationState.TrackEntryEventDelegate Event;
        internal void RaiseStart() => Start?.Invoke(this);
        internal void RaiseEnd() => End?.Invoke(this);
        internal void RaiseComplete() => Complete?.Invoke(this);
        internal void RaiseEvent(Event e) => Event?.Invoke(this, e);
        public override string ToString() => Animation?.Name ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        /// <summary>How long an animation lasts, in game seconds: the stand-in has no skeleton data.</summary>
        public static float AnimationLength = 1f;

        readonly Dictionary<int, TrackEntry> m_Current = new Dictionary<int, TrackEntry>();
        readonly Dictionary<int, Queue<TrackEntry>> m_Queued = new Dictionary<int, Queue<TrackEntry>>();
        /// <summary>The named events of each animation, in order, as the skeleton data holds them.</summary>
        internal Dictionary<string, string[]> m_Events;

        public event TrackEntryDelegate Start, End, Complete, Interrupt, Dispose;
        public event TrackEntryEventDelegate Event;
        public float TimeScale { get; set; } = 1f;

        /// <summary>
        /// Any name is accepted and lasts AnimationLength; the Spine runtime reads the duration
        /// from the skeleton data and throws for a name it lacks.
        /// </summary>
        TrackEntry NewEntry(int track, string name, bool loop) => new TrackEntry { TrackIndex = track, Animation = new Animation(name, AnimationLength), Loop = loop };

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            EndTrack(trackIndex);
            var e = NewEntry(trackIndex, animationName, loop);
            m_Current[trackIndex] = e;
            e.RaiseStart(); Start?.Invoke(e);
            return e;
        }
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop) => SetAnimation(trackIndex, animation.Name, loop);
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (!m_Current.ContainsKey(trackIndex)) { var s = SetAnimation(trackIndex, animationName, loop); s.m_Delay = delay; return s; }
            var e = NewEntry(trackIndex, animationName, loop);
            e.m_Delay = delay;
            if (!m_Queued.TryGetValue(trackIndex, out var q)) m_Queued[trackIndex] = q = new Queue<TrackEntry>();
            q.Enqueue(e);
            return e;
        }
        /// <summary>
        /// Clears the track and returns null here; the Spine runtime returns an entry that mixes
        /// the animation out over mixDuration.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) { ClearTrack(trackIndex); return null; }
        /// <summary>
        /// Queues nothing and returns null here, unlike the Spine runtime, which queues an empty
        /// animation and returns its entry.
        /// </summary>
        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay) => null;
        public TrackEntry GetCurrent(int trackIndex) => m_Current.TryGetValue(trackIndex, out var e) ? e : null;
        public void ClearTrack(int trackIndex) { EndTrack(trackIndex); m_Queued.Remove(trackIndex); }
        public void ClearTracks() { foreach (var t in new List<int>(m_Current.Keys)) ClearTrack(t); }

        void EndTrack(int trackIndex)
        {
            if (!m_Current.TryGetValue(trackIndex, out var old)) return;
            m_Current.Remove(trackIndex);
            old.RaiseEnd(); End?.Invoke(old);
        }

        /// <summary>Fires the animation's events whose time lies in (from, to], while the entry is still playing.</summary>
        void FireEvents(TrackEntry e, float from, float to)
        {
            if (m_Events == null || !m_Events.TryGetValue(e.Animation.Name, out var names)) return;
            for (int i = 0; i < names.Length; i++)
            {
                // With 3 names and a duration of 1, the events fall at 0.25, 0.5 and 0.75; the
                // runtime uses the times keyed in the data.
                float time = e.Animation.Duration * (i + 1) / (names.Length + 1);
                if (time <= from || time > to) continue;
                if (!m_Current.TryGetValue(e.TrackIndex, out var cur) || cur != e) return;
                var ev = new Event(time, new EventData(names[i]));
                e.RaiseEvent(ev); Event?.Invoke(e, ev);
            }
        }

        /// <summary>Advances every track; fires Complete at each end of an animation, and starts what was queued after it.</summary>
        public void Update(float delta)
        {
            // Complete and the named events fire inside Update here, as there is no Apply; in the
            // Spine runtime they fire during Apply.
            foreach (var track in new List<int>(m_Current.Keys))
            {
                if (!m_Current.TryGetValue(track, out var e)) continue;
                // A queued entry's delay counts down only once it is current, and behind a looping
                // entry it becomes current on the next Update; the Spine runtime measures the
                // delay against the previous entry's track time.
                if (e.m_Delay > 0f) { e.m_Delay -= delta; continue; }
                float from = e.TrackTime;
                e.TrackTime += delta * e.TimeScale * TimeScale;
                var duration = e.Animation.Duration;
                if (e.Loop)
                {
                    while (duration > 0f && e.TrackTime >= duration && m_Current.TryGetValue(track, out var cur) && cur == e)
                    {
                        FireEvents(e, from, duration);
                        from = 0f;
                        e.TrackTime -= duration;
                        e.RaiseComplete(); Complete?.Invoke(e);
                    }
                    FireEvents(e, from, e.TrackTime);
                }
                else if (!e.m_Completed)
                {
                    FireEvents(e, from, Math.Min(e.TrackTime, duration));
                    if (e.TrackTime >= duration && m_Current.TryGetValue(track, out var cur) && cur == e)
                    {
                        e.m_Completed = true;
                        e.RaiseComplete(); Complete?.Invoke(e);
                    }
                }
                if (m_Current.TryGetValue(track, out var now) && now == e && (e.m_Completed || e.Loop) && m_Queued.TryGetValue(track, out var q) && q.Count > 0)
                {
                    var next = q.Dequeue();
                    EndTrack(track);
                    m_Current[track] = next;
                    next.RaiseStart(); Start?.Invoke(next);
                }
            }
        }
    }

    public class Slot
    {
        public Slot(string name) { Data = new SlotData(name); }
        public SlotData Data { get; }
        public float R { get; set; } = 1f;
        public float G { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public float A { get; set; } = 1f;
        public Attachment Attachment { get; set; }
        public void SetColor(Color c) { R = c.r; G = c.g; B = c.b; A = c.a; }
        public Color GetColor() => new Color(R, G, B, A);
    }
    public class SlotData { public SlotData(string name) { Name = name; } public string Name { get; } }
    public class Attachment { public Attachment(string name) { Name = name; } public string Name { get; } }
    public class Skin { public Skin(string name) { Name = name; } public string Name { get; } }

    public class Skeleton
    {
        readonly Dictionary<string, Slot> m_Slots = new Dictionary<string, Slot>();
        public Skin Skin { get; private set; }
        public float R { get; set; } = 1f;
        public float G { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public float A { get; set; } = 1f;
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public bool FlipX { get; set; }
        /// <summary>
        /// An unknown slot name makes a new slot here; the Spine runtime returns null.
        /// </summary>
        public Slot FindSlot(string slotName) { if (!m_Slots.TryGetValue(slotName, out var s)) m_Slots[slotName] = s = new Slot(slotName); return s; }
        /// <summary>
        /// Any slot or attachment name is accepted; the Spine runtime throws when either is not
        /// found.
        /// </summary>
        public void SetAttachment(string slotName, string attachmentName) => FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
        /// <summary>
        /// Any name makes a new skin; the Spine runtime throws for a skin the data lacks.
        /// </summary>
        public void SetSkin(string skinName) => Skin = new Skin(skinName);
        public void SetSkin(Skin skin) => Skin = skin;
        public void SetToSetupPose() { }
        public void SetBonesToSetupPose() { }
        public void SetSlotsToSetupPose() { }
        public void UpdateWorldTransform() { }
        public void SetColor(Color c) { R = c.r; G = c.g; B = c.b; A = c.a; }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public float scale = 0.01f;
        public float defaultMix = 0.2f;
        public void Clear() { }
        public object GetSkeletonData(bool quiet) => null;
    }
    /// <summary>
    /// A new Animation on each get, named by the asset object and lasting AnimationLength; the
    /// runtime returns the one in the skeleton data.
    /// </summary>
    public class AnimationReferenceAsset : ScriptableObject { public Animation Animation => new Animation(name, AnimationState.AnimationLength); }

    /// <summary>What a skeleton component of the stand-in does: holds the state, and moves it on the frame loop.</summary>
    internal sealed class SkeletonPlayer
    {
        public AnimationState State;
        public Skeleton Skeleton;
        public readonly Dictionary<string, string[]> Events = new Dictionary<string, string[]>();
        public void Ensure() { State ??= new AnimationState { m_Events = Events }; Skeleton ??= new Skeleton(); }
        /// <summary>One animation of the skeleton data and the events it fires, "name event1 event2 ...".</summary>
        public void AddEvents(string line) { var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries); Events[p[0]] = p.Skip(1).ToArray(); }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        readonly SkeletonPlayer m_Player = new SkeletonPlayer();
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "";
        public string startingAnimation = "";
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        public bool unscaledTime;
        public bool IsValid => true;
        /// <summary>Stand-in: one animation of the skeleton data and the events it fires, "name event1
        /// event2 ..." (a scene value, once per animation).</summary>
        public string animationEvents { set => m_Player.AddEvents(value); }
        public AnimationState AnimationState { get { m_Player.Ensure(); return m_Player.State; } }
        public Skeleton Skeleton { get { m_Player.Ensure(); return m_Player.Skeleton; } }
        public event Action<SkeletonGraphic> UpdateComplete;
        public void Initialize(bool overwrite)
        {
            if (overwrite) { m_Player.State = null; m_Player.Skeleton = null; }
            m_Player.Ensure();
            if (!string.IsNullOrEmpty(startingAnimation)) m_Player.State.SetAnimation(0, startingAnimation, startingLoop);
        }
        public void Clear() { m_Player.State = null; m_Player.Skeleton = null; }
        public void MatchRectTransformWithBounds() { }
        bool m_Begun;
        protected override void Awake() { base.Awake(); if (!string.IsNullOrEmpty(startingAnimation) && m_Player.State == null) { m_Begun = true; Initialize(false); } }
        public virtual void Update()
        {
            // The scene's values come after Awake here: a starting animation that the scene set
            // begins on the first frame when nothing else was set to play.
            if (!m_Begun) { m_Begun = true; if (!string.IsNullOrEmpty(startingAnimation) && AnimationState.GetCurrent(0) == null) AnimationState.SetAnimation(0, startingAnimation, startingLoop); }
            if (freeze || m_Player.State == null) return;
            m_Player.State.Update((unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale);
            UpdateComplete?.Invoke(this);
        }
        public void Update(float deltaTime) { if (!freeze) AnimationState.Update(deltaTime * timeScale); }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        readonly SkeletonPlayer m_Player = new SkeletonPlayer();
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "";
        public Skeleton Skeleton { get { m_Player.Ensure(); return m_Player.Skeleton; } }
        internal SkeletonPlayer Player => m_Player;
        public virtual void Initialize(bool overwrite) { if (overwrite) { m_Player.State = null; m_Player.Skeleton = null; } m_Player.Ensure(); }
        public void ClearState() { m_Player.State = null; }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public string AnimationName = "";
        public bool loop;
        public float timeScale = 1f;
        public AnimationState AnimationState { get { Player.Ensure(); return Player.State; } }
        public AnimationState state => AnimationState;
        /// <summary>Stand-in: as SkeletonGraphic.animationEvents (a scene value).</summary>
        public string animationEvents { set => Player.AddEvents(value); }
        public override void Initialize(bool overwrite)
        {
            base.Initialize(overwrite);
            if (!string.IsNullOrEmpty(AnimationName)) Player.State.SetAnimation(0, AnimationName, loop);
        }
        protected virtual void Update() { if (Player.State != null) Player.State.Update(Time.deltaTime * timeScale); }
    }
}
